/*
 * Runs the fishing mini-game: a circle sprite keeps scaling to random sizes, and the fish is
 * hooked only while the circle sits below 0.9. handleGame watches taps and starts hook, which on a
 * hooked fish extends the chain, pays a reward and restarts the wave loop, and on a miss saves the
 * best chain, reports the coins and destroys the game. coWave and hook share the pressed and
 * fishHooked flags, and all tuning comes from the per-level rows filled in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class fishing_miniGame : MonoBehaviour {
	private const int MAXLEVEL_CONSTANT = 10;
	[SerializeField] private tk2dBaseSprite circle = null;
	[SerializeField] private tk2dSprite fishSprite = null;
	
	[SerializeField] private tk2dTextMesh chainText = null;
	[SerializeField] private tk2dTextMesh maxChainText = null;
	[SerializeField] private tk2dTextMesh LevelText = null;
	
	public baseButton btn = null;
	/// <summary>
	/// Set when a tap is accepted; handleGame ignores taps while it is set, and coWave ends its
	/// hook window when it sees it.
	/// </summary>
	private bool pressed = false;
	private int _levelNum = 1;
	public static fishing_miniGame use = null;
	public bool paused = false;
	
	private int levelNum {
	get {
	return _levelNum;
	}
	
	set {
	_levelNum = value;
	LevelText.text = "Level\n-" + _levelNum + "-";
	LevelText.Commit();
	}
	}
	private int chainNum {
	get {
	return _chainNum;
	}
	set {
	_chainNum = value;
	chainText.text = "chain: " + _chainNum.ToString();
	chainText.Commit();
	}
	}
	/// <summary>
	/// True only while coWave holds the circle at its hook size; hook reads it to decide between a
	/// catch and a miss.
	/// </summary>
	public bool fishHooked = false;
	
	/// <summary>
	/// Rows per level: 0 is the upper bound for random circle sizes, 1 the seconds the fish stays
	/// hooked, 2 the scaling duration, 3 the coins per catch, 4 the catches needed to level up, 5
	/// the percent chance of a forced hook.
	/// </summary>
	Dictionary<int, float[]> levels = new Dictionary<int, float[]>();
	float halfDimensionVal;
	// {border, speed, scaleRec, coinsRew, attempsNum, badChance}
	private int _chainNum = 0;
	private int maxChain = 0;
	private int cash = 0;
	public bool tutorEnabled = false;
	private int attemps = 0;
	void Awake() {
	use = this;
		levels.Add(1, new float[6]{3.5f, 0.9f, 1.2f, 3f, 5f, 30f});	
		levels.Add(2, new float[6]{3.6f, 0.9f, 1.1f, 3f, 7f, 25f});
		levels.Add(3, new float[6]{3.7f, 0.8f, 1.0f, 5f, 10f, 25f});
		levels.Add(4, new float[6]{3.8f, 0.8f, 1.0f, 5f, 10f, 20f});
		levels.Add(5, new float[6]{3.9f, 0.6f, 0.8f, 6f, 10f, 20f});
		levels.Add(6, new float[6]{4f, 0.5f, 0.8f, 8f, 12f, 15f});
		levels.Add(7, new float[6]{4.1f, 0.4f, 0.7f, 10f, 12f, 15f});
		levels.Add(8, new float[6]{4.2f, 0.3f, 0.6f, 11f, 14f, 12f});
		levels.Add(9, new float[6]{4.5f, 0.3f, 0.5f, 12f, 15f, 10f});
		levels.Add(10,new float[6]{4.8f, 0.3f, 0.4f, 13f, 15f, 10f});
		
		// The stored flag defaults to 1, so the tip stays enabled until the preference is set to
		// 0.
		tutorEnabled = System.Convert.ToBoolean(PlayerPrefs.GetInt("fishTutorFlash", 1));
	}
	// Use this for initialization
	void Start () {
		Messenger.CoAddListener("showFishTip", showFishTip);
		StartCoroutine( handleGame() );
		
		maxChain = PlayerPrefs.GetInt("fish_maxChain", 0);
		maxChainText.text = "best: " + maxChain.ToString();
		maxChainText.Commit();
		
		btn.isTipActive = tutorEnabled;
	}
	IEnumerator showFishTip() {
		paused = true;
		btn.additionalBlock = true;
		Instantiate(res.menus["tip_fish"], new Vector3(0f,0,-8f), Quaternion.identity);
		yield return true;
	}
	
	IEnumerator hook () {
		
		if (fishHooked) {
			chainNum += 1;
			yield return StartCoroutine(tween.use.colorChange(fishSprite, new Color(0.5882353f, 0.5882353f, 0.5882353f, 1f), 0.1f));
			yield return StartCoroutine(tween.use.colorChange(fishSprite, new Color(0f, 0f, 0f, 1f), 0.1f));
			// make a cash award
			pressed = false;
			attemps += 1;
			
			// Level rises after levels[level][4] catches at that level, e.g. 5 at level 1. The
			// check runs before the reward, so the catch that levels up pays the new level's
			// coins.
			if (attemps >= levels[levelNum][4] && levelNum < MAXLEVEL_CONSTANT) {
				attemps = 0;
				levelNum += 1;
			}
			
			// Random.Range(0f, 101f) makes coins the usual outcome; only draws at or below 2.5
			// give two hearts instead.
			if (Random.Range(0f, 101f) > 2.5f) {
				int val = (int)levels[levelNum][3];
				cash += val;
				guiController.use.createCurrencyInformer(val, "coins");
				guiController.use.createLootInfo(val, "coins", new Vector3(320, 525, -5), "+ ");
				dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["fishing"]));
				dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["coins_1"]));
			} else {
				dungeonManager.use.heartAmount += 2;
				guiController.use.createLootInfo(2, "hearts", new Vector3(320, 525, -5), "+ ");
			}
			
			fishHooked = false;
			fishSprite.spriteId = fishSprite.GetSpriteIdByName("fishInActive");
			StartCoroutine( coWave() );
		} else {
			// Only a miss reaches this branch, so the chain is recorded as the best when the run
			// ends.
			if (chainNum > maxChain) {
				PlayerPrefs.SetInt("fish_maxChain", chainNum);
			}
			
			GameObject o = Instantiate(res.menus["noteMenu_message"],new Vector3(320f, 480f, -5f), Quaternion.identity) as GameObject;
			notifyMenu_message menu = o.GetComponent<notifyMenu_message>();
			menu.SetMessage("You've earned " + cash + " coins");
			
			Destroy(gameObject);
		}
		yield return 0;
	}

	IEnumerator handleGame () {
		StartCoroutine( coWave() );
		while (true) {
			if (Input.GetMouseButtonDown(0)) {
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);  
				RaycastHit hit;
				if (Physics.Raycast(ray,out hit, Mathf.Infinity)) {
					if (hit.collider.name == "button") { }
					else {
						if (!paused && !pressed) {
							yield return new WaitForSeconds(0.01f);
							StartCoroutine( hook() );
							pressed = true;
						}
					}
				} else {
					if (!paused && !pressed) {
						yield return new WaitForSeconds(0.01f);
						StartCoroutine( hook() );
						pressed = true;
					}
				}
			}
			yield return 0;
		}	
	}
	
	IEnumerator coWave() {
		float size = Random.Range(1.1f, levels[levelNum][0]);
		float lastSize = -1f;
		bool badAttemp = false;
		while (true) {
			if (pressed) yield return 0;
			
			// Forces a hook round when the integer draw from 0 to 100 is below levels[level][5],
			// e.g. 30 of 101 values at level 1; badAttemp blocks a second forced hook right after
			// a missed window.
			if (Random.Range(0,101) < levels[levelNum][5] && !badAttemp) {
				size = 0.8f;
			} else {
				// The new size must differ from the last one by at least 1. Example: after 2.0,
				// only 3.0 up to the border qualifies. On the first pass lastSize is -1, so any
				// size is accepted.
				while ((size < lastSize+1f) && (lastSize-1f < size)) {
					size = Random.Range(1.10f, levels[levelNum][0]);
					badAttemp = false;
				}
			}
			yield return StartCoroutine(ScaleSprite(circle, size, levels[levelNum][2]));
			lastSize = size;
			// Only the forced 0.8 can pass this test, since random sizes start at 1.1.
			if (size < 0.9f) {
				fishSprite.spriteId = fishSprite.GetSpriteIdByName("fishActive");
				fishHooked = true;
				float t = levels[levelNum][1]; // time to fall down;
				// A tap during the window ends this coroutine; hook starts a fresh coWave after a
				// catch.
				while (t > 0f) {
					if (pressed) yield break;
					t -= Time.deltaTime*1f;
					yield return 0;
				}
				badAttemp = true;
			}
			fishSprite.spriteId = fishSprite.GetSpriteIdByName("fishInActive");
			fishHooked = false;
		}
	}
	
	public IEnumerator ScaleSprite(tk2dBaseSprite obSprite, float end, float timer) {
		Vector3 startScale = obSprite.scale;
		float t = 0.0f;
		float xMod = end;
		float yMod = end;
		if (startScale.x < 0f) {
			xMod = xMod * (-1f);
		}
		if (startScale.y < 0f) {
			yMod = yMod * (-1f);
		}
		while (t < 1.0f) {
			t += Time.deltaTime * (1/timer);
			// Cosine ease-in over timer seconds: halfway through, 1 - cos(pi/4) is about 0.29, so
			// the scale has covered about 29% of the change.
			obSprite.scale = new Vector3(Mathf.Lerp(startScale.x, xMod, 1f-Mathf.Cos(t * Mathf.PI * 0.5f)),
		            						  Mathf.Lerp(startScale.y, yMod, 1f-Mathf.Cos(t * Mathf.PI * 0.5f)),
		                    				  Mathf.Lerp(startScale.z, end,    1f-Mathf.Cos(t * Mathf.PI * 0.5f)) );
			yield return 0;
		}
	}
}
