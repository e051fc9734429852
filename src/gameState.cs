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
	public float verNum;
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

	public bool[] monsterDescriptionCheck;					// by monster numDescID: description already shown

	public soundPool audioPool;
	public pauseHandeler tempPauseHandler;

	//###################################################################
	// CLASS METHODS
	//###################################################################

	public void startState() {
		throw new NotImplementedException();
	}

	public bool checkForGameUpgrade() {
		throw new NotImplementedException();
	}

	public bool checkInternetConnectionForIOS() {
		throw new NotImplementedException();
	}

	public void SavePrefs() {
		throw new NotImplementedException();
	}

	public void ClearData() {
		throw new NotImplementedException();
	}

	public void ErasePrefs() {
		throw new NotImplementedException();
	}

	public IEnumerator NextLevel() {
		throw new NotImplementedException();
	}

	public IEnumerator startGameGromTutorial() {
		throw new NotImplementedException();
	}

	public IEnumerator showObject(item_loot item, Vector3 pos) {
		throw new NotImplementedException();
	}

	public void showDescription(int numDescID, string descID, GameObject descPic) {
		throw new NotImplementedException();
	}

	public IEnumerator counter(int from, tk2dTextMesh text, int to, Vector2 scale) {
		throw new NotImplementedException();
	}
}
