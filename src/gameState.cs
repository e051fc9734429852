using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game's state across scenes: the hero, the counters of the current run and of all runs, the
/// action bar, saving and loading, and the level sequence. One instance, created on first use and
/// kept across scene loads.
/// </summary>
public class gameState : MonoBehaviour {

	//###################################################################
	// CLASS MEMBERS
	//###################################################################

	public enum HEROTYPE_ENUM {
		assassin
	}

	public enum GAMESTATE {
		menu
	}

	/// <summary>
	/// What a perished hero leaves in the statue of a later run.
	/// </summary>
	public struct heroStatueStruct {
		public HEROTYPE_ENUM heroType;
		public int hp;
		public int at;
		public int coins;

		public heroStatueStruct(HEROTYPE_ENUM heroType, int hp, int at, int coins) {
			this.heroType = heroType;
			this.hp = hp;
			this.at = at;
			this.coins = coins;
		}
	}

	private static gameState instance;

	/// <summary>
	/// The one gameState; the first use creates it on its own object, kept across scene loads.
	/// </summary>
	public static gameState Instance {
		get {
			if (instance == null) {
				GameObject o = new GameObject("gameState");
				instance = o.AddComponent<gameState>();
				DontDestroyOnLoad(o);
			}
			return instance;
		}
	}

	public GAMESTATE _gameState;
	public bool isGamePaused = false;

	// version and player
	public float verNum = 1.2f;
	public string userID;

	// hero
	public HEROTYPE_ENUM heroType;
	public heroRes playerHero;
	public hero hScript;
	public heroStatueStruct heroStatue;
	public List<InventoryCell> actionBarCells = new List<InventoryCell>();

	// money and stats
	public int coins;
	public int hp;
	public int str;
	public int tempHp;
	public int tempStr;
	public int blueCrystalls;
	public int yellowCrystalls;
	public int tempBlueCrystalls;
	public int tempRedCrystalls;
	public int tempYellowCrystalls;
	public int price_shop;
	public int modifier_buyTax;

	// dungeons
	public int currentDungeonLevel;
	public int tempDungeonNum;
	public int lastDungeon;
	public int startDungeon;
	public int firstTime;

	// counters (run and all time)
	public int questCompleted;
	public int cellsOpened;
	public int trapsFallen;
	public int salvageNum;
	public int looterNum;
	public int allyFind;
	public int masterArena;
	public int scrollsUsed;
	public int monstersKilled;
	public int monstersKilledNum;
	public int chestOpenedNum;

	public bool[] monsterDescriptionCheck;					// by monster numDescID: description already shown (8 kinds)

	public soundPool audioPool = new soundPool();
	public pauseHandeler tempPauseHandler;

	//###################################################################
	// CLASS METHODS
	//###################################################################

	void Awake() {
		Messenger.AddListener<bool>("gamePaused", pauseHandler);
		Messenger.AddListener("startGame", startGame);
	}

	void pauseHandler(bool paused) {
		isGamePaused = paused;
	}

	/// <summary>
	/// Loads the saved progress. A version other than the saved one broadcasts "NewVersion".
	/// </summary>
	public void startState() {
		if (!PlayerPrefs.HasKey("userID"))
			PlayerPrefs.SetString("userID", "player" + UnityEngine.Random.Range(1000, 10000));
		userID = PlayerPrefs.GetString("userID");
		currentDungeonLevel = PlayerPrefs.GetInt("dungeonLevel", 1);
		monstersKilledNum = PlayerPrefs.GetInt("monstersKilledNum", 0);
		chestOpenedNum = PlayerPrefs.GetInt("chestOpenedNum", 0);
		coins = PlayerPrefs.GetInt("coins", 0);
		firstTime = PlayerPrefs.GetInt("firstTime", 1);
		startDungeon = PlayerPrefs.GetInt("startDungeon", 1);
		lastDungeon = PlayerPrefs.GetInt("lastDungeon", 0);
		playerHero = new heroRes(heroType);
		heroStatue = new heroStatueStruct(heroType, PlayerPrefs.GetInt("statueHp", 0), PlayerPrefs.GetInt("statueAt", 0), PlayerPrefs.GetInt("statueCoins", 0));
		// "1" for each monster book page already shown
		string seen = PlayerPrefs.GetString("monsterDescriptionCheck", "");
		monsterDescriptionCheck = new bool[8];
		for (int i = 0; i < seen.Length; i++)
			monsterDescriptionCheck[i] = seen[i] == '1';
		if (mainMenu.use != null) {
			mainMenu.use.SetGreetings();
			mainMenu.use.chestOpenedNum = chestOpenedNum;
		}
		if (PlayerPrefs.GetFloat("verNum", 0) != verNum) {
			PlayerPrefs.SetFloat("verNum", verNum);
			Messenger.Broadcast("NewVersion");
		}
	}

	/// <summary>
	/// The full version is a purchase in the app store.
	/// </summary>
	public bool checkForGameUpgrade() {
		return Store.IsPurchased("full_version");
	}

	public bool checkInternetConnectionForIOS() {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public void SavePrefs() {
		PlayerPrefs.SetInt("dungeonLevel", currentDungeonLevel);
		PlayerPrefs.SetInt("monstersKilledNum", monstersKilledNum);
		PlayerPrefs.SetInt("chestOpenedNum", chestOpenedNum);
		PlayerPrefs.SetInt("coins", coins);
		PlayerPrefs.SetInt("startDungeon", startDungeon);
		PlayerPrefs.SetInt("lastDungeon", lastDungeon);
		PlayerPrefs.SetInt("statueHp", heroStatue.hp);
		PlayerPrefs.SetInt("statueAt", heroStatue.at);
		PlayerPrefs.SetInt("statueCoins", heroStatue.coins);
		string seen = "";
		foreach (bool b in monsterDescriptionCheck)
			seen += b ? "1" : "0";
		PlayerPrefs.SetString("monsterDescriptionCheck", seen);
	}

	/// <summary>
	/// Ends a run: the run's values go back to their start.
	/// </summary>
	public void ClearData() {
		tempDungeonNum = 0;
		tempHp = 0;
		tempStr = 0;
		hp = 0;
		str = 0;
		questCompleted = 0;
		cellsOpened = 0;
		trapsFallen = 0;
		salvageNum = 0;
		looterNum = 0;
		allyFind = 0;
		masterArena = 0;
		scrollsUsed = 0;
		monstersKilled = 0;
		tempBlueCrystalls = 0;
		tempRedCrystalls = 0;
		tempYellowCrystalls = 0;
		price_shop = 10;
		modifier_buyTax = 5;
		actionBarCells.Clear();
	}

	/// <summary>
	/// Erases the saved progress and loads the values of a new player.
	/// </summary>
	public void ErasePrefs() {
		PlayerPrefs.DeleteAll();
		ClearData();
		startState();
	}

	/// <summary>
	/// Loads the dungeon and, once it is loaded, builds the next dungeon of the run and starts it.
	/// </summary>
	public IEnumerator NextLevel() {
		// what the hero comes into this dungeon with (a statue gives part of it back)
		tempHp = hp;
		tempStr = str;
		Application.LoadLevel(2);
		yield return 0;
		dungeonManager manager = dungeonManager.use;
		manager.dGClass.createDungeon();
		yield return manager.StartCoroutine(manager.dGClass.SetExit());
		yield return manager.StartCoroutine(manager.dGClass.generateDungeon());
		yield return manager.StartCoroutine(guiController.use.StartGUI());
		yield return manager.StartCoroutine(manager.GameStartHandler());
	}

	/// <summary>
	/// The start buttons of the hero screen and the map: the tutorial while firstTime is set (it
	/// ends in startGameGromTutorial), else the run.
	/// </summary>
	void startGame() {
		if (firstTime != 0) {
			Vector3 cam = Camera.main.transform.position;
			Instantiate(res.menus["tutorial"], new Vector3(cam.x + 320, cam.y + 480, -5), Quaternion.identity);
		} else
			StartCoroutine(startGameGromTutorial());
	}

	/// <summary>
	/// Starts a run at the start dungeon with the hero's hearts and attack and the run's counters
	/// at 0.
	/// </summary>
	public IEnumerator startGameGromTutorial() {
		ClearData();
		tempDungeonNum = startDungeon;
		hp = playerHero.hearts;
		str = playerHero.attack;
		yield return StartCoroutine(NextLevel());
		rateManager.use.gameCounts++;
	}

	/// <summary>
	/// Shows an item just taken at pos: its picture grows and fades while its name rises.
	/// </summary>
	public IEnumerator showObject(item_loot item, Vector3 pos) {
		GameObject o = Instantiate(Resources.Load("sprObj"), new Vector3(pos.x, pos.y, -9), Quaternion.identity) as GameObject;
		o.layer = dungeonManager.guiLayerId;
		tk2dSprite spr = o.GetComponent<tk2dSprite>();
		spr.spriteId = spr.GetSpriteIdByName(item.sprID);
		guiController.use.StartCoroutine(guiController.use.showTextSplash(pos, item.nameID));
		yield return StartCoroutine(tween.use.ScaleSprite(spr, 2f, 0.3f));
		yield return StartCoroutine(tween.use.alpha(spr, 0f, 0.3f));
		Destroy(o);
	}

	/// <summary>
	/// Opens the monster book at the page of a kind of monster seen for the first time: its name
	/// and description (monsterBook.txt, by descID) and its picture.
	/// </summary>
	public void showDescription(int numDescID, string descID, GameObject descPic) {
		monsterDescriptionCheck[numDescID] = true;
		string[] f;
		if (res.monsterBook.TryGetValue(descID, out f)) {
			Vector3 cam = Camera.main.transform.position;
			GameObject book = Instantiate(res.menus["notifyMenu_monsterBook"], new Vector3(cam.x + 320, cam.y + 480, -5), Quaternion.identity) as GameObject;
			book.GetComponent<notifyMenu_monsterBook>().SetMessageMob(f[2].Replace("\\n", "\n"), f[1], descPic);
		}
	}

	/// <summary>
	/// Counts text from one value to the other (the new value, to, comes first) in half a second;
	/// meanwhile the text's scale goes from scale.x to scale.y.
	/// </summary>
	public IEnumerator counter(int to, tk2dTextMesh text, int from, Vector2 scale) {
		for (float t = 0; t <= 0.5f; t += Time.deltaTime) {
			float k = t / 0.5f;
			text.text = Mathf.RoundToInt(Mathf.Lerp(from, to, k)).ToString();
			text.scale = Vector3.one * Mathf.Lerp(scale.x, scale.y, k);
			text.Commit();
			yield return 0;
		}
		text.text = to.ToString();
		text.scale = Vector3.one * scale.y;
		text.Commit();
	}
}
