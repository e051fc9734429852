/*
 * Drives the game-over screen. A calculateOver broadcast fills the statistics, places up to three
 * highest-priced mini achievements in the medal slots and starts endHandler, which switches the
 * view, awards coins and counts up the totals. Other broadcasts post the score or store progress
 * and a hero statue before loading the map scene. Medals are built in Start, so calculate must run
 * after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class gameOver : MonoBehaviour {
	
	private int score = 0;
	[SerializeField] private tk2dTextMesh congText = null;
	[SerializeField] private tk2dTextMesh levelReachedText = null;
	
	[SerializeField] private tk2dTextMesh monstersKilledText = null;
	[SerializeField] private tk2dTextMesh trapsText = null;
	[SerializeField] private tk2dTextMesh openedCellsText = null;
	
	[SerializeField] private tk2dTextMesh pointText = null;
	[SerializeField] private tk2dTextMesh coinsText = null;
	
	[SerializeField] private glowButton btn = null;
	
	private int moneyCash	= 0;
	
	[SerializeField] 
	GameObject facebookButton = null;
	
	private int extraCash = 0;
	[SerializeField] tk2dTextMesh extraGoldtxt = null;
	
	/// <summary>
	/// Wraps one medal object with its text and price labels, found as children named text and
	/// price.
	/// </summary>
	public struct medal {
	public GameObject medalObj;
	
	public tk2dTextMesh textDisc;
	public tk2dTextMesh price;
	
	
	public medal(GameObject medalObj) {
	this.medalObj = medalObj;
	
	textDisc = medalObj.transform.Find("text").GetComponent<tk2dTextMesh>();
	price = medalObj.transform.Find("price").GetComponent<tk2dTextMesh>();
	}
	
	public void description(string text, int priceNum) {
	textDisc.text = text;
	textDisc.Commit();
	price.text = priceNum.ToString();
	price.Commit();
	}
	}
	
	/// <summary>
	/// Index 0 is bronze, 1 silver, 2 gold, as assigned in Start.
	/// </summary>
	medal[] medals = new medal[3];
	public List<miniAchievement> achieveList = new List<miniAchievement>();
	// Use this for initialization
	void Awake () {
	Messenger.CoAddListener("returnToMainMenu", returnToMenu);
	Messenger.AddListener("calculateOver", calculate);
	Messenger.CoAddListener("sendScoreToFacebook", sendScoreToFacebook);
	}
	
	void Start() {
	medals[2] = new medal(transform.Find("cupGold").gameObject);
	medals[1] = new medal(transform.Find("cupSilver").gameObject);
	medals[0] = new medal(transform.Find("cupBronze").gameObject);
	}
	
	/// <summary>
	/// Receives the posting result; a non-null error shows a failure message, otherwise a success
	/// message and the extra coins informer.
	/// </summary>
	void completionHandler(string error, object result) {
	if (error != null) {
	StartCoroutine(gameState.Instance.tempPauseHandler.prepareToClose("An error occured!"));
		} else {
	StartCoroutine(gameState.Instance.tempPauseHandler.prepareToClose("Successfully posted!"));
	guiController.use.createCurrencyInformer(extraCash, "coins");
	}
	}
	
	private IEnumerator sendScoreToFacebook() {
	string hID = gameState.Instance.heroType.ToString();
	// The load-handler menu is placed in front of the camera at z -9 and kept on gameState so
	// completionHandler can close it.
	gameState.Instance.tempPauseHandler = new pauseHandeler(Instantiate(res.menus["loadHandler"],
	 new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -9f), 
	 Quaternion.identity) as GameObject, "Uploading score...", "uploadScoreToFacebook");
	Messenger.Broadcast<bool>("gamePaused", true);
	
	string message = "My score in Dungelot: " + score  + "\n I have survived " + gameState.Instance.tempDungeonNum + " dungeons!";
	Facebook.instance.postMessageWithLinkAndLinkToImage(message, "http://www.game-site.example", "Dungelot", "http://www.game-site.example/img/" + res.facebookHero_dict[hID].picID,
		"Dungelot is a fun casual roguelike that plays almost like a strategic Advent Calendar. Flip over tiles to reveal amazing treasures or deadly monsters in your search for the key to exit the level. While your eventual demise is all but guaranteed, you can use your loot from previous runs to build up your characters and ensure each run can be at least a little deeper.", completionHandler);
	
		yield return 0;
	}
	
	void calculate() {
		levelReachedText.text = "Level reached: " + gameState.Instance.tempDungeonNum.ToString();
		monstersKilledText.text = "Monsters killed: " + gameState.Instance.monstersKilled;
		trapsText.text = "Fell in trap: " + gameState.Instance.trapsFallen + " times";
		openedCellsText.text = "Cells opened: " + gameState.Instance.cellsOpened;
		
		dungeonManager.use.checkMiniAchievements();
		
		levelReachedText.Commit();
		monstersKilledText.Commit();
		trapsText.Commit();
		openedCellsText.Commit();
		
		for (int i = 0; i < 3; i++) {medals[i].medalObj.SetActiveRecursively(false);}
		
		// get 3 best achievments
		if (dungeonManager.use.miniAchievementList.Count >= 3) {
		achieveList.Add(getBest());
		achieveList.Add(getBest());
		achieveList.Add(getBest());
		} else if (dungeonManager.use.miniAchievementList.Count == 2) {
		achieveList.Add(getBest());
		achieveList.Add(getBest());
		} else if (dungeonManager.use.miniAchievementList.Count == 1) {
			achieveList.Add(getBest());
		} 
		
		if (achieveList.Count > 0) {
			// achieveList holds descending prices and c walks it from the end, so the cheapest
			// pick lands in bronze: prices 50, 30, 10 give bronze 10, silver 30, gold 50, and with
			// only two picks gold stays hidden.
			int c = achieveList.Count-1;

			for (int i = 0; i <  achieveList.Count; i++) {
				medals[i].medalObj.SetActiveRecursively(true);
				
				medals[i].description(achieveList[c].name, achieveList[c].price);
				
				// moneyCash totals the medal prices, e.g. 90 for the example above, and feeds both
				// the coin award and the score.
				moneyCash += achieveList[c].price;
				c--;
			}
		}
		
		StartCoroutine(endHandler());
	}
	
	/// <summary>
	/// Counts the shown number up from 0 to amount over about one second, with CeilToInt so it
	/// reaches the exact value, then holds it 0.5 s and returns the looping coin sound to the audio
	/// pool.
	/// </summary>
	IEnumerator coShow(int amount, tk2dTextMesh txt, string text) {
		float t = 0.0f;
		float timer = 0.0f;
		int shown = 0;
		GameObject o = soundManager.Instance.playSound(res.music["coins_1"],true);
		while(timer < 0.5f) {
			if (pointText != null) {
				if (shown < amount) {
					t += Time.deltaTime * 1f;
					shown = Mathf.CeilToInt(Mathf.Lerp(0, amount, t));
					txt.text = text + "\n^0" + shown;
					txt.Commit();
				} else if (shown == amount) {
					timer += Time.deltaTime * 1f;
					t = 0f;
				}
			}
			yield return 0;
		}
		if (o != null) {gameState.Instance.audioPool.Unspawn(o); }
	}
	
	IEnumerator endHandler() {
	foreach (monster m in dungeonManager.use.activeMobs.Values) {
	m.mStats.position = 
	new Vector3(m.mStats.position.x, m.mStats.position.y, 6f);	
	}
	
	dungeonManager.use.checkMiniAchievements();
	
	Messenger.Broadcast<bool>("gamePaused", true);
	
		Transform cam = GameObject.Find("mainCamera").transform;
		GameObject gui = cam.transform.Find("!gui").gameObject;
		GameObject bgGlow = cam.Find("bgGlow").gameObject;
		// set up view
		cam.transform.position = new Vector3(680f, 0f, -10f);
		gui.transform.position = new Vector3(9999f, 0f, 10f);
		bgGlow.active = false;
		dungeonManager.use.blackBg.transform.position -= new Vector3(0,0,10);
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine(tween.use.alpha(dungeonManager.use.blackBg, 0f, 0.4f));
		// Coins earned are 10 per dungeon plus medal money, e.g. dungeon 7 and 90 medal coins give
		// 160.
		int val = 10*gameState.Instance.tempDungeonNum + moneyCash;
		guiController.use.createCurrencyInformer(val, "coins");
		Messenger.Broadcast<bool>("gamePaused", false);
		// all values to scoreboard
		StartCoroutine(btn.waitForClick());
		// Score is dungeons × 1000 + medal money × 10 + held coins × 10; e.g. 7, 90 and 200 give
		// 7000 + 900 + 2000 = 9900.
		score = gameState.Instance.tempDungeonNum * 1000 + moneyCash * 10 + gameState.Instance.coins*10;
		StartCoroutine(coShow(score, pointText, "-Total score-"));
		StartCoroutine(coShow(val, coinsText, "-Coins earned-"));
		dungeonManager.use.blackBg.transform.position -= new Vector3(0,0,5);
		yield return 0;
	}
	
	/// <summary>
	/// Linear scan for the highest price; strict &gt; keeps the first of equal prices. The winner
	/// is removed by id, and null is returned on an empty list.
	/// </summary>
	private miniAchievement getBest() {
		int bestPrice = -1;
		miniAchievement ach = null;
		string key	= null;
		foreach (miniAchievement ma in dungeonManager.use.miniAchievementList.Values) {
			if (ma.price > bestPrice) {
			bestPrice = ma.price;
			ach = ma;
			key = ma.id;
			}
		}
		if (key != null) dungeonManager.use.miniAchievementList.Remove(key);
		return ach;
	}
	
	void OnDisable() {
	
	}
	
	private IEnumerator returnToMenu() {
	
	congText.transform.position += new Vector3(0,0,3);
	yield return StartCoroutine(tween.use.alpha(dungeonManager.use.blackBg, 1f, 0.6f));
	
	if (gameState.Instance.tempDungeonNum > gameState.Instance.currentDungeonLevel) 
		gameState.Instance.currentDungeonLevel = gameState.Instance.tempDungeonNum;
	
	gameState.Instance.lastDungeon = gameState.Instance.tempDungeonNum;
	
	// Next start is the last multiple of 10 reached, at least 1: dungeon 27 gives 20, dungeon 7
	// gives 0, clamped to 1.
	int val = Mathf.FloorToInt(gameState.Instance.tempDungeonNum / 10f);
	gameState.Instance.startDungeon = (int)Mathf.Clamp(val*10, 1f, Mathf.Infinity);
	print (gameState.Instance.startDungeon);
	// выкидываем героя и сохраняем все
	// он будет актирововаться после загрузки уровня
	gameState.Instance.heroStatue = new gameState.heroStatueStruct(gameState.Instance.heroType, 
	Mathf.CeilToInt(gameState.Instance.tempHp*0.5f + 0.65f*gameState.Instance.tempDungeonNum), Mathf.CeilToInt(gameState.Instance.tempStr*0.25f), 5*gameState.Instance.tempDungeonNum);
	
	// The statue set above stores hp ceil(tempHp × 0.5 + 0.65 × dungeon), strength ceil(tempStr ×
	// 0.25) and 5 × dungeon; e.g. hp 20 at dungeon 10 gives ceil(16.5) = 17.
	gameState.Instance.SavePrefs();
	gameState.Instance.ClearData();
	
	// loading stage
	Messenger.Broadcast<bool>("gamePaused", true);
	Application.LoadLevel(1); // load map scene
	}
}
