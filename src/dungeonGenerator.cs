/*
 * Builds a grid dungeon level and fills it with random content. createDungeon has to run before
 * the other methods. It creates rows×columns cell objects, stores them row-major in cellTilesList
 * and gives that list to dungeonManager; the neighbour helpers and placement loops index into it.
 * SetExit picks a random cell and makes it both the player's current tile and the exit. The
 * coroutine generateDungeon rolls how many of each item to place from the dungeon number, then
 * places each one by random tries on free cells, with neighbour-scanning helpers vetoing some
 * targets. cellsLeft is a budget shared by those loops, and every loop stops once it reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class dungeonGenerator : MonoBehaviour
{
	#region Prefabs
	public GameObject enemyStatsPrefab;
	public GameObject cellPrefab;
	public GameObject cellOpenPrefab;
	public GameObject monsterPrefab;
	public GameObject batPrefab;
	public GameObject skeletonPrefab;
	public GameObject exitPrefab;
	public GameObject heartPrefab;
	public GameObject attackPrefab;
	public GameObject foodPrefab;
	public GameObject goldPrefab;
	public GameObject markPrefab;
	public GameObject trapPrefab;
	public GameObject chestPrefab;
	public GameObject lootBagPrefab;
	public GameObject spritePrefab;
	public GameObject biomStopPrefab;
	public GameObject potPrefab;
	public GameObject leverPrefab;
    public GameObject gatesPrefab;
	public GameObject ashPrefab;
	public GameObject anvilPrefab;
	public GameObject fishPrefab;
	public GameObject rostrumPrefab;
	public GameObject slotPrefab;
	public GameObject rewardChestPrefab;
	public GameObject monsterPitPrefab;
	public GameObject shopPrefab;
	public GameObject statuePrefab;
	#endregion


	/// <summary>
	/// Set by createDungeon to 1 or 2, because Random.Range with int arguments excludes the upper
	/// bound.
	/// </summary>
	public int allowedRangedUnits = 1;
	/// <summary>
	/// Set in Awake to this instance. Other scripts reach the generator through it, and the helpers
	/// read rows and columns through it as well.
	/// </summary>
	public static dungeonGenerator use;
	public int rows;
	public int columns;
	public chest _chest;
	/// <summary>
	/// Main grid cells only, where list index equals cell id (columns*row + column). Arena cells
	/// are kept out of this list.
	/// </summary>
	public List<cellTile> cellTilesList = new List<cellTile>();
	/// <summary>
	/// Arena cells go here and into dungeonManager's TileList, but never into cellTilesList, so
	/// grid lookups by id never reach them.
	/// </summary>
	public List<cellTile> arenaList = new List<cellTile>();
	public List<monster> monsterList = new List<monster>();

	/// <summary>
	/// Placement budget that generateDungeon resets to rows*columns - 1. Some loops subtract on
	/// every item, whether or not it was placed; others subtract only on success. Every loop stops
	/// once the budget is zero.
	/// </summary>
	int cellsLeft;
	/// <summary>
	/// The value passed to generateQuest, chosen at random by casting 0, 1 or 2 in generateDungeon,
	/// so all three values are reachable.
	/// </summary>
	public enum QUESTTYPE{findRelic, killBoss, findPeople};
	
	/// <summary>
	/// Registers the instance before any other script's Start can read `use`.
	/// </summary>
	void Awake(){
		use = this;
	}
	
	/// <summary>
	/// Builds the wall strip and the main grid. Both use 128-unit spacing from x = 62.5, so each
	/// wall sprite sits above its column.
	/// </summary>
	public void createDungeon(){
		allowedRangedUnits = UnityEngine.Random.Range(1, 3);

		GameObject dungeon = new GameObject();
		dungeon.name = "dungeon";
		for (int j = 0; j < columns; j++) {
			// Each wall sprite is placed at y 980, one per column, and switched to the wall sprite
			// of sprite collection 1.
			GameObject wall = Instantiate(spritePrefab, new Vector3(62.5f + 128.0f*j, 980f, 100f), Quaternion.identity)as GameObject;
			tk2dSprite sprite = wall.GetComponent<tk2dSprite>();
			sprite.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[1], 0);
			sprite.spriteId = sprite.GetSpriteIdByName("biom_1_wall");
			wall.name = "biom_wall"+j;
		}
		
		for (int i = 0; i < rows; i++) {
			for (int j = 0; j < columns; j++) {
				// Depth falls by 0.1 per cell id to keep cells in a fixed draw order. For example,
				// with 5 columns the cell at row 1, column 2 has id 7 and z 99.3.
				GameObject cellItem = Instantiate(cellPrefab, new Vector3(62.5f+(128.0f*j), 222.5f+(128.0f*i), 100.0f-((columns*i+j)*0.1f)), Quaternion.identity)as GameObject;
				// The cell's id is its row-major index, which is the same as its position in
				// cellTilesList. Every neighbour helper below depends on that.
				cellTile cell = new cellTile(cellItem, columns*i+j,i,j, cellTile.BIOMTYPE.castle);
				cellTilesList.Add(cell);
				cellItem.transform.parent = dungeon.transform;
			}
		}
		// dungeonManager gets this same list object, so createArena's later additions to TileList
		// also show up when cellTilesList is enumerated.
		dungeonManager.use.TileList = cellTilesList;
	}
	/// <summary>
	/// Adds a 3×3 arena outside the main grid. Its loop indices run from rows and columns up by
	/// three, which sets both the placement and the ids. Called only from generateDungeon, on its
	/// 5-in-101 monster-pit roll.
	/// </summary>
	void createArena(){
		GameObject arena = new GameObject();
		arena.name = "arena";
		for (int i = rows; i < rows+3; i++) {
			for (int j = columns; j < columns+3; j++) {
				GameObject cellItem = Instantiate(cellPrefab, new Vector3(-1240+(128.0f*j), -270+(128.0f*i), 100.0f-((columns*i+j)*0.1f)), Quaternion.identity)as GameObject;
				// Arena ids follow columns + 3*i + j + 2. For example, with 5 columns, i=5 and j=5
				// give id 27. The extra constructor argument 1 is only passed for arena cells.
				cellTile cell = new cellTile(cellItem, columns+(3*i)+j+2,i,j, cellTile.BIOMTYPE.castle, 1);
				arenaList.Add(cell);
				dungeonManager.use.TileList.Add(cell);
				cellItem.transform.parent = arena.transform;

				// The one arena cell whose id equals 34 gets the chest, and every other arena cell
				// gets a monster. If the formula never produces 34, the arena has no chest.
				if (cell.id == 34) {
					cell.AddArenaChest();
				}
				else{
					cell.AddArenaMonster();
				}
			}
		}
		// Each Vector4 packs a wall position in x, y, z and its z rotation in degrees in w. The
		// loop below uses w to turn the four backing sprites by 0, 90, 180 and 270 degrees.
		Vector4[] arenaCorners = new Vector4[4];
		arenaCorners[0] = new Vector4(-470, 835, 100, 000);
		arenaCorners[1] = new Vector4(-675, 625, 100, 090);
		arenaCorners[2] = new Vector4(-470, 420, 100, 180);
		arenaCorners[3] = new Vector4(-265, 625, 100, 270);
		for (int i = 0; i < 4; i++) {
			GameObject wall = Instantiate(spritePrefab, new Vector3(arenaCorners[i].x, arenaCorners[i].y, arenaCorners[i].z), Quaternion.identity)as GameObject;
			tk2dSprite sprite = wall.GetComponent<tk2dSprite>();
			sprite.scale = new Vector3(1.1f, 1f, 1f);
			sprite.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[1], 0);
			sprite.spriteId = sprite.GetSpriteIdByName("biom_1_arenaBack");
			wall.transform.parent = arena.transform;
			wall.transform.eulerAngles = new Vector3(0, 0, arenaCorners[i].w);
			wall.name = "biom_1_arenaBack_" + i;
		}
	}

	/// <summary>
	/// Ignores any target cell. It looks only at neighbours of four fixed ids built from rows and
	/// columns, and returns true if any of them already holds a biomStop.
	/// </summary>
	public bool checkForCorner(){ //how many of Corner node`s neighbours are biomStop nodes  
		int[] cornerPlaceIDs = {0, use.rows - 2, use.rows * use.columns - use.rows + 1, use.rows * use.columns - 1};
		List<cellTile> cornerNodes = new List<cellTile>();
		
		for (int i = 0; i < cornerPlaceIDs.Length; i++)
		{
			cellTile _cellTile = cellTilesList[cornerPlaceIDs[i]];
			// Neighbours are found by index offsets, ±1 and ±(rows - 1), each guarded by the
			// cell's row or column. The same four offsets appear in every neighbour helper below.
			if (_cellTile.column > 0)
				cornerNodes.Add(cellTilesList[cornerPlaceIDs[i] - 1]);
			if (_cellTile.column < use.columns - 1)
				cornerNodes.Add(cellTilesList[cornerPlaceIDs[i] + 1]);
			if (_cellTile.row < use.rows - 1)
				cornerNodes.Add(cellTilesList[cornerPlaceIDs[i] + use.rows - 1]);
			if (_cellTile.row > 0)
				cornerNodes.Add(cellTilesList[cornerPlaceIDs[i] - use.rows + 1]);
		}

		int biomStopCounter = 0;
		foreach (cellTile node in cornerNodes)
		{
			if(node._contains == cellTile.CONTAINS.biomStop)
			{
				biomStopCounter++;
			}
		}
		if(biomStopCounter < 1){
			return false;
		}
		return true;
	}
	/// <summary>
	/// Used by the placement loops to keep items off cells beside the exit. It returns true as soon
	/// as one neighbour (found with the four offsets) holds the exit.
	/// </summary>
	public bool checkForStartNode(int i){ //how many of potential Monster node`s neighbours are exits 
		cellTile tile = cellTilesList[i];
		List<cellTile> neigbours = new List<cellTile>();
		
		if (tile.column > 0)
			neigbours.Add(cellTilesList[i - 1]);
		if (tile.column < use.columns - 1)
			neigbours.Add(cellTilesList[i + 1]);
		if (tile.row < use.rows - 1)
			neigbours.Add(cellTilesList[i + use.rows - 1]);
		if (tile.row > 0)
			neigbours.Add(cellTilesList[i - use.rows + 1]);
		
		foreach (cellTile node in neigbours)
		{
			if (node._contains == cellTile.CONTAINS.exit)
			  return true;
		}
		return false;
		
		
	}
	/// <summary>
	/// Returns a random answer for the same board. With no monster neighbour it is always false;
	/// with one it is true when Random.Range(0, 2) rolls 0, about half the time; with two or more
	/// it is always true.
	/// </summary>
	public bool checkForMonsterNode(int i){ //how many of potential Monster node`s neighbours are monsters 
		cellTile tile = cellTilesList[i]; //list of neighbouring Cells
		List<cellTile> neigbours = new List<cellTile>();

		if (tile.column > 0)
			neigbours.Add(cellTilesList[i - 1]);
		if (tile.column < use.columns - 1)
			neigbours.Add(cellTilesList[i + 1]);
		if (tile.row < use.rows - 1)
			neigbours.Add(cellTilesList[i + use.rows - 1]);
		if (tile.row > 0)
			neigbours.Add(cellTilesList[i - use.rows + 1]);

		int monsterCounter = 0;
		foreach (cellTile node in neigbours)
		{
			if(node._contains == cellTile.CONTAINS.monster)
			{
				monsterCounter++;
			}
		}
		if(monsterCounter > Random.Range(0, 2)){ //is placed or not
			return true;
		}

		return false;
	}
	/// <summary>
	/// Same rule as checkForMonsterNode, but counting loot bags. generateDungeon places a bag only
	/// when this returns false, so bags rarely end up next to each other.
	/// </summary>
	public bool checkForLootBag(int i){ //how many of potential Monster node`s neighbours are LootBags 
		cellTile tile = cellTilesList[i];
		List<cellTile> neigbours = new List<cellTile>();
		
		if (tile.column > 0)
			neigbours.Add(cellTilesList[i - 1]);
		if (tile.column < use.columns - 1)
			neigbours.Add(cellTilesList[i + 1]);
		if (tile.row < use.rows - 1)
			neigbours.Add(cellTilesList[i + use.rows - 1]);
		if (tile.row > 0)
			neigbours.Add(cellTilesList[i - use.rows + 1]);
		
		int lootBagCounter = 0;
		foreach (cellTile node in neigbours)
		{
			if(node._contains == cellTile.CONTAINS.lootBag)
			{
				lootBagCounter++;
			}
		}
		if(lootBagCounter > Random.Range(0, 2)){ //is placed or not
			return true;
		}
		
		return false;
		
		
	}
	/// <summary>
	/// Returns true if any of the four offset neighbours holds a quest object. findPeople uses it
	/// to keep the three peasants from being placed beside one another.
	/// </summary>
	public bool checkForQuestNode(int i){
		cellTile tile = cellTilesList[i];
		List<cellTile> neigbours = new List<cellTile>();
		
		if (tile.column > 0)
			neigbours.Add(cellTilesList[i - 1]);
		if (tile.column < use.columns - 1)
			neigbours.Add(cellTilesList[i + 1]);
		if (tile.row < use.rows - 1)
			neigbours.Add(cellTilesList[i + use.rows - 1]);
		if (tile.row > 0)
			neigbours.Add(cellTilesList[i - use.rows + 1]);
		
		foreach (cellTile node in neigbours)
		{
			if (node._contains == cellTile.CONTAINS.questObject)
				return true;
		}
		return false;
	}
    /// <summary>
    /// Needs _chest to be set. It adds four diagonal offsets (rows - 2, rows, -rows, -rows + 2) to
    /// the usual four, and tells every monster among those cells that the chest was opened.
    /// </summary>
    public void MonsterNearOpenedChest(){
		int i = _chest.parentTile.id;
		cellTile tile = _chest.parentTile;

		List<cellTile> neigbours = new List<cellTile>();
		
		if (tile.column > 0)
			neigbours.Add(cellTilesList[i - 1]);
		if (tile.column < use.columns - 1)
			neigbours.Add(cellTilesList[i + 1]);
		if (tile.row < use.rows - 1)
			neigbours.Add(cellTilesList[i + use.rows - 1]);
		if (tile.row > 0)
			neigbours.Add(cellTilesList[i - use.rows + 1]);

		if (tile.row < use.rows - 1 && tile.column > 0)
			neigbours.Add(cellTilesList[i + use.rows - 2]);
		if (tile.row < use.rows - 1 && tile.column < use.columns - 1)
			neigbours.Add(cellTilesList[i + use.rows ]);
		if (tile.row > 0 && tile.column < use.columns && tile.column > 0)
			neigbours.Add(cellTilesList[i - use.rows]);
		if (tile.row > 0 && tile.column < use.columns-1)
			neigbours.Add(cellTilesList[i - use.rows + 2]);

		foreach (cellTile node in neigbours)
		{
			if (node._contains == cellTile.CONTAINS.monster)
				node.container.GetComponent<monster>().CHECKEXEPTION_CHEST();
		}
	}
	/// <summary>
	/// Scans the same eight offsets around _chest's own tile and returns true if another chest cell
	/// is among them.
	/// </summary>
	public bool checkNearChest(){
		int i = _chest.parentTile.id;
		cellTile tile = _chest.parentTile;
		
		List<cellTile> neigbours = new List<cellTile>();
		
		if (tile.column > 0)
			neigbours.Add(cellTilesList[i - 1]);
		if (tile.column < use.columns - 1)
			neigbours.Add(cellTilesList[i + 1]);
		if (tile.row < use.rows - 1)
			neigbours.Add(cellTilesList[i + use.rows - 1]);
		if (tile.row > 0)
			neigbours.Add(cellTilesList[i - use.rows + 1]);
		
		if (tile.row < use.rows - 1 && tile.column > 0)
			neigbours.Add(cellTilesList[i + use.rows - 2]);
		if (tile.row < use.rows - 1 && tile.column < use.columns - 1)
			neigbours.Add(cellTilesList[i + use.rows ]);
		if (tile.row > 0 && tile.column < use.columns && tile.column > 0)
			neigbours.Add(cellTilesList[i - use.rows]);
		if (tile.row > 0 && tile.column < use.columns-1)
			neigbours.Add(cellTilesList[i - use.rows + 2]);
		
		foreach (cellTile node in neigbours)
		{
			if (node._contains == cellTile.CONTAINS.chest)
				return true;
		}
		return false;
	}
	public bool checkForTraps(int i){
		cellTile tile = cellTilesList[i]; //list of neighbouring Cells
		List<cellTile> neigbours = new List<cellTile>();
		
		if (tile.column > 0)
			neigbours.Add(cellTilesList[i - 1]);
		if (tile.column < use.columns - 1)
			neigbours.Add(cellTilesList[i + 1]);
		if (tile.row < use.rows - 1)
			neigbours.Add(cellTilesList[i + use.rows - 1]);
		if (tile.row > 0)
			neigbours.Add(cellTilesList[i - use.rows + 1]);
		
		int trapsCounter = 0;
		foreach (cellTile node in neigbours)
		{
			if(node._contains == cellTile.CONTAINS.trap)
			{
				trapsCounter++;
			}
		}
		if(trapsCounter > Random.Range(0, 2))
			return true;
		
		return false;
	}
	/// <summary>
	/// The exit cell is also where the player stands, which is why the placement checks keep items
	/// off cells beside the exit. Only the first rows*columns TileList entries can be picked, so
	/// arena cells never are.
	/// </summary>
	public IEnumerator SetExit(){
		int cellPlaceId = UnityEngine.Random.Range(0,use.columns*use.rows);
		playerManager.use.currentTile = dungeonManager.use.TileList[cellPlaceId];
		playerManager.use.currentTile.AddExit();
		yield return 0;
	}
	
	/// <summary>
	/// Places quest content and registers the quest's Messenger listeners. Its retry loops have no
	/// attempt limit: each refused cell sets i back by one and draws again until a cell is
	/// accepted.
	/// </summary>
	public IEnumerator generateQuest(QUESTTYPE questType){
		switch(questType){
		case QUESTTYPE.findRelic:
			//find ancient relic to unlock treasures;
			for(int i = 0; i <1; i++){
				int placeID = UnityEngine.Random.Range(0, rows*columns);
				cellTile _cell = cellTilesList[placeID];
				
				// For findRelic, each refused try also takes one from cellsLeft. The listeners are
				// added only once, when the rostrum is placed.
				if(_cell.filled == false && !checkForStartNode(placeID)){
					_cell.AddRostrum();
					Messenger.AddListener("findRelicQuest", dungeonManager.use.relicFind);
					Messenger.AddListener("QuestNotify_Relic", dungeonManager.use.relicNotify);
				}
				else{
					cellsLeft-=1;
					Mathf.Clamp(cellsLeft,0,999);
					i-=1;
				}
			}
			break;
		case QUESTTYPE.killBoss:
			// Boss quest listeners are registered before the boss is placed, unlike the relic
			// quest. The boss also has to pass checkForMonsterNode, whose random result can refuse
			// a cell where a monster is adjacent.
			Messenger.AddListener("bossQuest", dungeonManager.use.bossQuestEnd);
			Messenger.AddListener("QuestNotify_boss", dungeonManager.use.bossNotify);
			//kill a real boss
			for (int i = 0; i <1; i++)
			{
				// System.Random is seeded from Unity's Random with a value between 0 or 1 and
				// rows*columns - 1. Row and column draws are then shifted by -1..1 and multiplied
				// together into an id.
				System.Random rand1 = new System.Random(Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand1.Next(rows) + Random.Range(-1, 2);
				int y = rand1.Next(columns) + Random.Range(-1, 2);
				// Example with a 5×5 grid: x=2 and y=3 give 3*2 - 1 = 5. If x or y is 0 the result
				// is -1, which clamps to cell 0, and large products clamp to 24. Because of this,
				// low ids come up more often.
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				cellTile _cell = cellTilesList[placeID];
				
				if(_cell.filled == false && !checkForStartNode(placeID) && !checkForMonsterNode(placeID)){
					_cell.AddBoss();
					cellsLeft-=1;
					Mathf.Clamp(cellsLeft, 0, cellsLeft);
				}
				else{
					i-=1;
				}
			}
			break;
		case QUESTTYPE.findPeople:
			//save captured people
			Messenger.AddListener("QuestNotify_findPeople", dungeonManager.use.findPeopleNotify);
			// Three peasants, each on a free cell that is not beside the exit or beside another
			// quest object.
			for (int i = 0; i <3; i++)
			{
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-1, 2);
				int y = rand.Next(columns) + Random.Range(-1, 2);
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				cellTile _cell = cellTilesList[placeID];

				if(_cell.filled == false && !checkForStartNode(placeID) && !checkForQuestNode(placeID)){
					_cell.AddPesant();
					cellsLeft-=1;
					Mathf.Clamp(cellsLeft, 0, cellsLeft);
				}
				else{
					i-=1;
				}
			}
			break;
		}
		yield return 0;
		
	}
	/// <summary>
	/// The order matters. The quest and player statue take cells first, then stops, then monsters,
	/// and AddKey runs right after the monsters so that a key holder exists. Pickups come last, and
	/// the loot-bag spacing check sees only bags placed earlier.
	/// </summary>
	public IEnumerator generateDungeon(){
		//Adding Monsters, Pots, Swords, Slts, Hearts, Golds, MonsterPits, LootBags, Stops
		int playerStatue_amount = 0;
		// A statue is added only in the last dungeon, and never when dungeon 1 is also the last
		// one.
		if(gameState.Instance.tempDungeonNum == gameState.Instance.lastDungeon && gameState.Instance.tempDungeonNum != 1){
			playerStatue_amount = 1;
		}

		int swordRate = 0;
		int swordAmountRate = 0;
		int monsterRate = 0;
		int trapAmount = 0;
		// Tiers by dungeon number: below 5, below 10, then everything else. The third condition
		// compares an int with infinity, so it is always true. In the middle tier swordAmountRate
		// ends up as 1, because the later assignment replaces the random one.
		if(gameState.Instance.tempDungeonNum < 5){
			monsterRate = 9;
			swordRate = 35;
			trapAmount = 0;
			swordAmountRate = 1;
		}
		else if (gameState.Instance.tempDungeonNum < 10)
		{
			monsterRate = 10;
			swordRate = 20;
			swordAmountRate = Random.Range(0, 2);
			trapAmount = Random.Range(0, 3);
			swordAmountRate = 1;
		}
		else if(gameState.Instance.tempDungeonNum < Mathf.Infinity){
			monsterRate = 12;
			swordRate = 15;
			trapAmount = Random.Range(1, 5);
			swordAmountRate = Random.Range(0, 2);
		}

		cellsLeft = rows * columns - 1;
		// Upper bound is exclusive, so monsters number 6–8, 6–9 or 6–11 depending on the tier.
		int monsterAmount = Random.Range(6, monsterRate);  //6+
		int heartsAmount = Random.Range(0, 3);
		
		int swordsAmount = 0;
		// Random.Range(0, 101) yields 0 to 100, so a rate of 35 means 35 out of 101 values.
		if(Random.Range(0,101) < swordRate){
			swordsAmount = swordAmountRate;
		}

		int goldAmount = Random.Range(0, 4);
		int slotAmount = 0;
		if(Random.Range(0,101) < 50){
			slotAmount=Random.Range(0,2);
		}
		int lootBagAmount = Random.Range(1, 5);
		int potAmount = Random.Range(0, 5); //0-4
		int biomStop = Random.Range(0, 3);
		int spirits = Random.Range(0, 2);
		int miniGamesAmount = 0;
		if(Random.Range(0,101) < 5){
			miniGamesAmount = 1;
		}
		int monsterPitNum = 0;
		// Only this roll creates the arena, so arena cells and the monster pit always appear
		// together.
		if(Random.Range(0,101) < 5){
			monsterPitNum = 1;
			createArena();
		}
		int shopNum = 0;
		if(Random.Range(0,101) <= 25){
			shopNum = Random.Range(0,2);
		}

		// A quest appears only when this is not the last dungeon and not dungeon 1, with a
		// 10-in-101 chance. The quest type is drawn uniformly from the three enum values.
		if(gameState.Instance.tempDungeonNum != gameState.Instance.lastDungeon && gameState.Instance.tempDungeonNum != 1 && Random.Range(0, 101) < 10){
			yield return StartCoroutine(generateQuest((QUESTTYPE)Random.Range(0,3)));
		}
		for(int i = 0; i < playerStatue_amount; i++){
			if(cellsLeft == 0){
				break;
			}
			// Loops until a free cell that is not beside the exit is found. There is no attempt
			// cap, and each refused cell takes one from cellsLeft.
			while(true){
				int placeID = Random.Range(0,rows*columns);
				cellTile _cell = cellTilesList[placeID];
				if(_cell.filled == false && !checkForStartNode(placeID)){
					_cell.AddPlayerStatue();
					break;
				}
				cellsLeft-=1;
				Mathf.Clamp(cellsLeft,0,999);
			}
		}

		for(int i = 0; i < biomStop; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			// With checkForCorner true, no try can succeed for the rest of this loop. After 100
			// tries the stop is skipped, but cellsLeft still drops by one.
			while(attemps < 100){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-5, 6);
				int y = rand.Next(columns) + Random.Range(-5, 6);
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				cellTile _cell = cellTilesList[placeID];
				if(_cell.filled == false && !checkForCorner()){
					_cell.AddStop();
					break;
				}
				attemps++;
			}
			cellsLeft-=1;
			Mathf.Clamp(cellsLeft, 0, 999);
		}

		//generate Maintile Monsters(availible most places)
		for(int i = 0; i < monsterAmount; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			// The offsets here are narrower (-3..3) than for items (-5..5). A monster needs a free
			// cell that is not beside the exit and passes the random monster-neighbour check.
			// After 150 failed tries that monster is skipped without touching cellsLeft.
			while(attemps < 150){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-3, 4);
				int y = rand.Next(columns) + Random.Range(-3, 4);

				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				
				cellTile _cell = cellTilesList[placeID];
				if(_cell.filled == false && !checkForStartNode(placeID) && !checkForMonsterNode(placeID)){
					_cell.AddMonster();
					cellsLeft-=1;
					Mathf.Clamp(cellsLeft,0,cellsLeft);
					break;
				}
				attemps++;
			}
		}


		//add key to monster 
		AddKey();

		// This loop and the loops for traps, slots, spirits, swords, hearts, gold, loot bags and
		// anvils share one pattern: up to 100 tries (300 for loot bags) at a free cell, then
		// cellsLeft drops by one whether or not a cell was found.
		for(int i = 0; i < potAmount; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			while(attemps < 100){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-5, 6);
				int y = rand.Next(columns) + Random.Range(-5, 6);
				
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				
				cellTile _cell = cellTilesList[placeID];
				if(_cell.filled == false){
					_cell.AddPot();
					break;
				}
				attemps++;
			}
			cellsLeft-=1;
			Mathf.Clamp(cellsLeft, 0, 999);
		}

		// A shop goes on a rolled-25-or-less chance as 0 or 1 shops, with the same 150-try cap as
		// monsters. cellsLeft drops only when a shop is placed.
		for(int i = 0; i < shopNum; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			while(attemps < 150){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-3, 4);
				int y = rand.Next(columns) + Random.Range(-3, 4);
				
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				
				cellTile _cell = cellTilesList[placeID];
				if(_cell.filled == false ){
					_cell.AddShop();
					cellsLeft-=1;
					Mathf.Clamp(cellsLeft,0,cellsLeft);
					break;
				}
				attemps++;
			}
		}

		for(int i = 0; i < monsterPitNum; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			while(attemps < 150){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-3, 4);
				int y = rand.Next(columns) + Random.Range(-3, 4);
				
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				
				cellTile _cell = cellTilesList[placeID];
				// The monster pit is kept off cells beside the exit, like monsters, but does not
				// take part in the monster-neighbour check.
				if(_cell.filled == false && !checkForStartNode(placeID)){
					_cell.AddMonsterPit();
					cellsLeft-=1;
					Mathf.Clamp(cellsLeft,0,cellsLeft);
					break;
				}
				attemps++;
			}
		}

		for(int i = 0; i < trapAmount; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			// Tries that land on a filled cell also count, so the 25-try switch to any free cell
			// can happen early on a crowded board.
			while(attemps < 100){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-5, 6);
				int y = rand.Next(columns) + Random.Range(-5, 6);
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				cellTile _cell = cellTilesList[placeID];
				
				if(_cell.filled == false){
					// For the first 25 tries a trap needs a cell that checkForTraps lets through
					// (two traps beside it never, one about half the time); later tries take any
					// free cell. A refused cell counts as a try.
					if(attemps >= 25 || !checkForTraps(placeID)){
						_cell.AddTrap();
						break;
					}
				}
				attemps++;
			}
			cellsLeft-=1;
			Mathf.Clamp(cellsLeft, 0, 999);
		}
		
		for(int i = 0; i < slotAmount; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			while(attemps < 100){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-5, 6);
				int y = rand.Next(columns) + Random.Range(-5, 6);
				
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				
				cellTile _cell = cellTilesList[placeID];
				if(_cell.filled == false){
					_cell.AddSlt();
					break;
				}
				attemps++;
			}
			cellsLeft-=1;
			Mathf.Clamp(cellsLeft, 0, 999);
		}

		for(int i = 0; i < spirits; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			while(attemps < 100){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-5, 6);
				int y = rand.Next(columns) + Random.Range(-5, 6);
				
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				
				cellTile _cell = cellTilesList[placeID];
				if(_cell.filled == false){
					_cell.AddSpirit();
					break;
				}
				attemps++;
			}
			cellsLeft-=1;
			Mathf.Clamp(cellsLeft, 0, 999);
		}

		for(int i = 0; i < swordsAmount; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			while(attemps < 100){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-5, 6);
				int y = rand.Next(columns) + Random.Range(-5, 6);
				
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				
				cellTile _cell = cellTilesList[placeID];
				if(_cell.filled == false){
					_cell.AddSword();
					break;
				}
				attemps++;
			}
			cellsLeft-=1;
			Mathf.Clamp(cellsLeft, 0, 999);
		}
		for(int i = 0; i < heartsAmount; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			while(attemps < 100){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-5, 6);
				int y = rand.Next(columns) + Random.Range(-5, 6);
				
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				
				cellTile _cell = cellTilesList[placeID];
				if(_cell.filled == false){
					_cell.AddHeart();
					break;
				}
				attemps++;
			}
			cellsLeft-=1;
			Mathf.Clamp(cellsLeft, 0, 999);
		}
		for(int i = 0; i < goldAmount; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			while(attemps < 100){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-5, 6);
				int y = rand.Next(columns) + Random.Range(-5, 6);
				
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				
				cellTile _cell = cellTilesList[placeID];
				if(_cell.filled == false){
					_cell.AddGold();
					break;
				}
				attemps++;
			}
			cellsLeft-=1;
			Mathf.Clamp(cellsLeft, 0, 999);
		}

		for(int i = 0; i < lootBagAmount; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			// Loot bags get 300 tries, because checkForLootBag can refuse a free cell at random.
			while(attemps < 300){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-5, 6);
				int y = rand.Next(columns) + Random.Range(-5, 6);
				
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				
				cellTile _cell = cellTilesList[placeID];
				if(_cell.filled == false && !checkForLootBag(_cell.id)){
					_cell.AddLootBag();
					break;
				}
				attemps++;
			}
			cellsLeft-=1;
			Mathf.Clamp(cellsLeft, 0, 999);
		}

		// The mini game is an anvil, placed only after a 5-in-101 roll.
		for(int i = 0; i < miniGamesAmount; i++){
			int attemps = 0;
			if(cellsLeft == 0){
				break;
			}
			while(attemps < 100){
				System.Random rand = new System.Random(UnityEngine.Random.Range(Random.Range(0, 2), rows * columns));
				int x = rand.Next(rows) + Random.Range(-5, 6);
				int y = rand.Next(columns) + Random.Range(-5, 6);
				
				int placeID = Mathf.Clamp(Mathf.CeilToInt(y*x-1), 0, rows * columns - 1);
				
				cellTile _cell = cellTilesList[placeID];
				if(_cell.filled == false){
					_cell.AddAnvil();
					break;
				}
				attemps++;
			}
			cellsLeft-=1;
			Mathf.Clamp(cellsLeft, 0, 999);
		}
		yield return 0;

	}
	/// <summary>
	/// Keeps picking random cells from the whole list, arena cells included, until num picks have
	/// landed on a cell with hp 1. There is no attempt limit. A cell picked again counts again if
	/// its hp is still 1.
	/// </summary>
	public void makeToughTiles(int num){
		while(num>0){
			
			cellTile _cellTile = cellTilesList[UnityEngine.Random.Range(0, cellTilesList.Count)];
			if(_cellTile.hp == 1){
				_cellTile.toughBlock();
				num-=1;
			}
		}
	}
	/// <summary>
	/// Sets a grid cell's contents directly by id. The neighbour checks read _contains, so this
	/// changes their later answers.
	/// </summary>
	public void changeCellStatus(int id, cellTile.CONTAINS _contains){
		cellTilesList[id]._contains = _contains;
	}
	/// <summary>
	/// Draws a random entry from allMobs and retries by recursion whenever it is the boss, so
	/// allMobs has to hold at least one non-boss monster. Only the first accepted monster gets
	/// hasKey set.
	/// </summary>
	public void AddKey(){
		int num = UnityEngine.Random.Range(0, dungeonManager.use.allMobs.Count);
		if(dungeonManager.use.allMobs[num].monsterName == monster.MONSTERNAME.boss){
			AddKey();
			return;
		}
		dungeonManager.use.allMobs[num].hasKey = true;
		print("KEY ADDED");
	}
}
