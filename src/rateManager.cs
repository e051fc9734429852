using UnityEngine;

/// <summary>
/// This script is responsibly for counting game plays & open rate popup 
/// for rate in the AppStore
/// 
/// </summary>
public class rateManager : MonoBehaviour {

	//##########################################################################################
	// CLASS MEMBERS
	//##########################################################################################	

	private const int GAME_PLAYED = 30;  									// count of games after which we should appeal "Rate It"
	/// <summary>
	/// Both thresholds are compared with gameCounts, which is -1 after a reset.
	/// </summary>
	private const int GAME_PLAYED_FACEBOOK = 5;								// count of games after which we should appeal "Like Me"

	public bool dontAskMeAgain = false;										// if user tapped'never ask me again' button 
	public bool dontAskMeAgainFacebook = false;								// if user tapped'never ask me again/like me' button 
	private int _gameCounts = -1;											// count game plays
	public static rateManager use;

	/// <summary>
	/// With dontAskMeAgain set, any assigned value becomes -1. The Facebook check and the save run
	/// on every assignment.
	/// </summary>
	public int gameCounts{
		get{return _gameCounts;}
		set{
			if (dontAskMeAgain)                                              // if user tapped 'never ask me again' button
				_gameCounts = -1;											 // don't count level
			else{															 // else save count
				_gameCounts = value;
				// At 30 or more games, checkRateHandler assigns -1 through this setter. That
				// reenters it, saves -1, and the outer save then writes -1 again.
				checkRateHandler();
			}
			// While dontAskMeAgain is set the count stays -1, so the Facebook prompt is never
			// reached either.
			checkFacebookHandler();											 // don't forget check facebook login
			PlayerPrefs.SetInt("gameCounts", _gameCounts);					 // and save at all
		}
	}

	//##########################################################################################
	// CLASS METHODS
	//##########################################################################################	

	void Awake(){

		// Persists across scene loads, and use always points to the last instance that woke.
		name = this.GetType().ToString();
		DontDestroyOnLoad(this);
		use = this;
		Messenger.AddListener("NewVersion", NewVersion);
	}


	void Start () {
		GetData();
	}

	void checkFacebookHandler()
	{

		// if no internet connection
		if (!gameState.Instance.checkInternetConnectionForIOS())
			return;
		
		// if count of games is less than 5
		if (gameCounts < GAME_PLAYED_FACEBOOK)
			return;

		// if user tapped 'Already logged'
		if (dontAskMeAgainFacebook)
			return;

		// show popup
		Instantiate(res.menus["notify_loginFacebook"], new Vector3(320, 480, 0), Quaternion.identity);
	
	}

	void checkRateHandler()
	{
		
		// if no internet connection
		if (!gameState.Instance.checkInternetConnectionForIOS())
			return;

		// if user tapped 'never ask me again' button
		if (dontAskMeAgain)
			return;

		// if count of games is less than 30
		if (gameCounts < GAME_PLAYED)
			return;

		// else - if count of games reached 30
		gameCounts = -1;
		Instantiate(res.menus["notify_rate_app"], new Vector3(320, 480, 0), Quaternion.identity);

	}

	public void NewVersion()
	{
		// Runs the setter while the old dontAskMeAgain value still applies, then clears the flag.
		gameCounts = -1;
		dontAskMeAgain = false;
		PlayerPrefs.SetInt("dontAskRate", 0);
		PlayerPrefs.SetInt("gameCounts", -1);
	}

	void GetData()
	{
		
		// parse checkboxes status (don't ask me again)
		dontAskMeAgainFacebook = System.Convert.ToBoolean(PlayerPrefs.GetInt("dontAskMeAgainFacebook", 0));
		// Flags are loaded before gameCounts, so the setter sees the saved dontAskMeAgain value.
		dontAskMeAgain = System.Convert.ToBoolean(PlayerPrefs.GetInt("dontAskRate", 0));
		
		// parse count of game
		gameCounts = PlayerPrefs.GetInt("gameCounts", -1);
	
	}
	
}
