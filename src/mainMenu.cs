/*
 * Runs the title screen and registers itself as mainMenu.use for other dialogs. At start it shows
 * the greeting, pauses, and holds a black cover for 1.5 s before fading it over 1 s. It then wires
 * button broadcasts, picks platform-specific buttons, starts menu music and fills the profile
 * labels, and unpauses one second later.
 */
using UnityEngine;
using System.Collections;

public class mainMenu : MonoBehaviour {
    /// <summary>
    /// Null until Start runs, since it is assigned there and not in Awake.
    /// </summary>
    public static mainMenu use;
	public glowButton musicBtn;
	public tk2dTextMesh welcomText;
	[SerializeField]
	private GameObject exitGameButton;
	[SerializeField]
	private tk2dTextMesh dungeonNumText;
	[SerializeField]
	private tk2dTextMesh monstersKilledText;
	[SerializeField]
	private tk2dTextMesh chestOpenedText;
	[SerializeField]
	private tk2dTextMesh versionText;
	public GameObject upgradeButton;
	[SerializeField]
	private GameObject buttonFacebook;
	[SerializeField]
	private GameObject loginFacebook;
	[SerializeField]
	private glowButton btnCup;
	public tk2dBaseSprite bgBlack;

    /// <summary>
    /// Assigning any value refreshes the label from gameState.Instance.currentDungeonLevel, and the
    /// assigned number is not used. The two setters below work the same way with their own
    /// gameState counters; chests show as a count out of 100.
    /// </summary>
    public int dungeonNum{
        set{
            dungeonNumText.text = gameState.Instance.currentDungeonLevel.ToString();
            dungeonNumText.Commit();
        }
    }

    public int monstersKilledNum{
        set{
            monstersKilledText.text = gameState.Instance.monstersKilledNum.ToString();
            monstersKilledText.Commit();           
        }
    }

    public int chestOpenedNum{
        set{
            chestOpenedText.text = gameState.Instance.chestOpenedNum.ToString()+"/100";
            chestOpenedText.Commit();          
        }
    }

	/// <summary>
	/// Runs on the "musicHandler" broadcast, flipping the mute flag and swapping the button sprite
	/// to match.
	/// </summary>
	void musicHandler(){
		bool isMute = soundManager.Instance.mute;
		if(isMute){
			soundManager.Instance.mute = false;
			musicBtn.selfSprite.spriteId = musicBtn.selfSprite.GetSpriteIdByName("musicOn");
		}else{
			soundManager.Instance.mute = true;
			musicBtn.selfSprite.spriteId = musicBtn.selfSprite.GetSpriteIdByName("musicOff");
		}
	}

	/// <summary>
	/// Only syncs the sprite to the current mute flag, without changing it.
	/// </summary>
	void music_check(){
		bool isMute = soundManager.Instance.mute;
		if(isMute){
			musicBtn.selfSprite.spriteId = musicBtn.selfSprite.GetSpriteIdByName("musicOff");			
		}else if(!isMute){
			musicBtn.selfSprite.spriteId = musicBtn.selfSprite.GetSpriteIdByName("musicOn");
		}
	}
	
	public void SetGreetings()
	{
		welcomText.text = "^1Welcome back,\n^0"+gameState.Instance.userID;
		welcomText.Commit();
	}

	/// <summary>
	/// Runs before Start, so "gameIsLoaded" goes out and the menu state is set before the intro
	/// fade.
	/// </summary>
	void Awake(){
		Messenger.Broadcast("gameIsLoaded");
		gameState.Instance._gameState = gameState.GAMESTATE.menu;
	}

	/// <summary>
	/// With the upgrade present the label reads "Full" and the upgrade button is hidden; otherwise
	/// it reads "Free" and the button is shown.
	/// </summary>
	public void MakeUpdate()
	{
		if(gameState.Instance.checkForGameUpgrade()){
			versionText.text = "Full "+gameState.Instance.verNum.ToString()+"v";
			versionText.Commit();
			upgradeButton.gameObject.SetActiveRecursively(false);
		}else{
			versionText.text = "Free "+gameState.Instance.verNum.ToString()+"v";
			versionText.Commit();
			upgradeButton.gameObject.SetActiveRecursively(true);
		}
	}

	public void CheckVersion()
	{
		versionText.text = "Free "+gameState.Instance.verNum.ToString()+"v";
		versionText.Commit();
	}

	IEnumerator exitGame()
	{
		yield return 0;
		Application.Quit();
	}

	IEnumerator Start(){
        use = this;
		bgBlack.color = new Color(0, 0, 0, 1);
		welcomText.text = "^1Welcome back,\n^0"+gameState.Instance.userID;
		welcomText.Commit();
		gameState.Instance.startState();
		Messenger.Broadcast<bool>("gamePaused", true);
		yield return new WaitForSeconds(1.5f);
		StartCoroutine(tween.use.alpha(bgBlack, 1, 0, 1f));
		Messenger.CoAddListener("toChooseHeroMenu", toChooseHeroMenu);
		Messenger.CoAddListener("eraseProfileNotifier", eraseProfileNotifier);
		Messenger.AddListener("toTwitter", toTwitter);
		Messenger.AddListener("musicHandler", musicHandler);

		// Off iPhone, the cup, upgrade and Facebook login objects are hidden, the page link is
		// wired, and the version always reads Free. On iPhone, the exit button and its listener
		// are added and the upgrade state decides the label.
		if(Application.platform != RuntimePlatform.IPhonePlayer){
			btnCup.gameObject.SetActiveRecursively(false);
			upgradeButton.gameObject.SetActiveRecursively(false);
			loginFacebook.gameObject.SetActiveRecursively(false);
			Messenger.AddListener("toFacebook", toFacebook);
			CheckVersion();
		}else{
			Messenger.CoAddListener("exitGame", exitGame);
			exitGameButton.SetActiveRecursively(true);
			buttonFacebook.gameObject.SetActiveRecursively(false);
			MakeUpdate();
		}

		soundManager.Instance.playMusic(soundManager.MUSICROOM.menu);
		music_check();
		loadProfile();
		yield return new WaitForSeconds(1f);
		Messenger.Broadcast<bool>("gamePaused", false);
		yield return 0;
	}

	public void toTwitter(){
		Application.OpenURL("https://twitter.com/exampleDeveloper");
	}

	public void toFacebook(){
		Application.OpenURL("http://facebook.com/exampleGamePage");
	}

	public void loadProfile(){
		dungeonNum = PlayerPrefs.GetInt("dungeonLevel", 1);
		monstersKilledNum = PlayerPrefs.GetInt("monstersKilledNum", 0);
	}

	/// <summary>
	/// The camera is found by the name "mainCamera" and slides horizontally to 640 over 0.2 s while
	/// the game is paused.
	/// </summary>
	IEnumerator toChooseHeroMenu(){
		Transform camTransform = GameObject.Find("mainCamera").transform;
		Messenger.Broadcast<bool>("gamePaused", true);
		heroContainer.use.showHero();

		yield return StartCoroutine(tween.use.Slide(camTransform, 640, 0.2f, tween.SIDE.HOR));
		Messenger.Broadcast<bool>("gamePaused", false);
		yield return true;
	}

	/// <summary>
	/// Leaves the game paused; the erase dialog unpauses when it confirms or closes.
	/// </summary>
	IEnumerator eraseProfileNotifier()
	{
		Messenger.Broadcast<bool>("gamePaused", true);
		Instantiate(res.menus["noteMenu_eraseProfile"], new Vector3(320, 480, 0), Quaternion.identity);
		yield return true;
	}
}
