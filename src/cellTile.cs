using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One tile of the dungeon grid: its cell object, what it holds, and whether it is opened,
/// blocked by a monster or passable. dungeonGenerator makes them and fills them with the Add*
/// methods; dungeonManager opens them.
/// </summary>
public class cellTile {

	//###################################################################
	// CLASS MEMBERS
	//###################################################################

	public enum CONTAINS {
		nothing,
		monster,
		chest,
		lootBag,
		trap,
		exit,
		biomStop,
		questObject
	}

	public enum BIOMTYPE {
		castle
	}

	public int id;									// index in dungeonManager.TileList
	public int row;
	public int column;
	public BIOMTYPE biomType;
	public int arena;								// 1 for the arena's tiles
	public int hp;									// 1: a tough block

	public CONTAINS _contains = CONTAINS.nothing;
	public bool filled = false;
	public bool opened = false;
	public bool blocked = false;
	public bool passible = false;
	public bool canPass = false;
	public bool consumable = false;
	public bool openedFromAmbush = false;

	public GameObject selfObject;					// the cell
	public GameObject container;					// the object on the tile
	public GameObject iconSpriteObj;				// a rune's marker on the closed tile
	public baseObject bsObjScript;
	public tk2dSprite selfSprite;
	public string sprOpenedTileID;

	//###################################################################
	// CLASS METHODS
	//###################################################################

	public cellTile(GameObject cellObj, int id, int row, int column, BIOMTYPE biom, int arena = 0) {
		this.selfObject = cellObj;
		this.id = id;
		this.row = row;
		this.column = column;
		this.biomType = biom;
		this.arena = arena;
		hp = 1;
		// taps and runes read the tile's index back from the cell's name
		cellObj.name = "cell_" + id;
		selfSprite = cellObj.GetComponent<tk2dSprite>();
		sprOpenedTileID = "biom_1_cellOpened";
	}

	/// <summary>
	/// Opens the tile as the player's move: shows what it holds (an empty tile joins the player's
	/// open tiles) and makes its neighbours passable (an archer's once it dies). A tough block only
	/// gives way on the next tap.
	/// </summary>
	public void Open() {
		if (hp > 1) {
			hp--;
			return;
		}
		opened = true;
		selfSprite.spriteId = selfSprite.GetSpriteIdByName(sprOpenedTileID);
		gameState.Instance.cellsOpened++;
		if (container != null) {
			container.SetActive(true);
			bsObjScript.StartCoroutine(bsObjScript.coClick());
		}
		if (!filled)
			playerManager.use.openTilesList.Add(this);
		monster m = _contains == CONTAINS.monster ? container.GetComponent<monster>() : null;
		// an archer keeps the way around it shut until it dies
		if (m == null || m.weaponType != monster.WEAPONTYPE.ranged)
			passibleHandler();
		if (m != null)
			showMonster(m);
		Messenger.Broadcast("makeMove_en");
	}

	/// <summary>
	/// The monster found on this tile joins the fight: a melee one blocks the tiles around it.
	/// </summary>
	void showMonster(monster m) {
		dungeonManager.use.activeMobs.Add(id, m);
		m.ShadowHandler(id);
		monsterBlock();
		m._monsterEvents();
		if (m.isBoss)
			Messenger.Broadcast("QuestNotify_boss");
	}

	/// <summary>
	/// The tiles beside this one (not across corners), found by row and column.
	/// </summary>
	List<cellTile> neighbours() {
		return dungeonManager.use.TileList.FindAll(t => Math.Abs(t.row - row) + Math.Abs(t.column - column) == 1);
	}

	/// <summary>
	/// Puts an instance of prefab on the tile and joins it to the tile. The prefabs of things that
	/// wait under a closed tile are inactive, so the object shows when Open activates it.
	/// </summary>
	void place(GameObject prefab, CONTAINS contains) {
		Vector3 pos = selfObject.transform.position;
		// in front of the tiles, the lower rows nearer
		container = UnityEngine.Object.Instantiate(prefab, new Vector3(pos.x, pos.y, 50 + row * 2), Quaternion.identity) as GameObject;
		bsObjScript = container.GetComponent<baseObject>();
		bsObjScript.parentTile = this;
		_contains = contains;
		filled = true;
	}

	// filling

	public void AddExit() {
		place(dungeonGenerator.use.exitPrefab, CONTAINS.exit);
		dungeonManager.use.exitCellTemp = this;
	}

	public void AddRostrum() {
		place(dungeonGenerator.use.rostrumPrefab, CONTAINS.questObject);
	}

	/// <summary>
	/// The boss of the boss quest: one of the dungeon's monsters, that never carries the key.
	/// </summary>
	public void AddBoss() {
		dungeonManager.use.allMobs.Add(placeMonster(res.enemies["boss"], false));
	}

	public void AddPesant() {
		place(res.enemies["pesant"], CONTAINS.questObject);
	}

	public void AddPlayerStatue() {
		place(dungeonGenerator.use.statuePrefab, CONTAINS.nothing);
	}

	/// <summary>
	/// A stone: shown at once, and its tile never becomes passable.
	/// </summary>
	public void AddStop() {
		place(dungeonGenerator.use.biomStopPrefab, CONTAINS.biomStop);
	}

	/// <summary>
	/// One of the dungeon's monsters, ready to fight when its tile opens; only allowedRangedUnits of
	/// them are archers.
	/// </summary>
	public void AddMonster() {
		dungeonGenerator g = dungeonGenerator.use;
		GameObject prefab = anyMonster();
		if (prefab.GetComponent<monster>().weaponType == monster.WEAPONTYPE.ranged) {
			if (g.allowedRangedUnits > 0)
				g.allowedRangedUnits--;
			else
				prefab = g.monsterPrefab;
		}
		dungeonManager.use.allMobs.Add(placeMonster(prefab, false));
	}

	/// <summary>
	/// One of the dungeon's three kinds of monster, at random.
	/// </summary>
	GameObject anyMonster() {
		dungeonGenerator g = dungeonGenerator.use;
		GameObject[] kinds = { g.monsterPrefab, g.batPrefab, g.skeletonPrefab };
		return kinds[UnityEngine.Random.Range(0, kinds.Length)];
	}

	/// <summary>
	/// Puts a monster on the tile, named for the taps that find it, and sets it up for this tile.
	/// </summary>
	monster placeMonster(GameObject prefab, bool isArena) {
		place(prefab, CONTAINS.monster);
		container.name = "mMan_ " + id;
		monster m = container.GetComponent<monster>();
		m.isArena = isArena;
		m.ini(id);
		return m;
	}

	public void AddPot() {
		place(dungeonGenerator.use.potPrefab, CONTAINS.nothing);
	}

	public void AddShop() {
		place(dungeonGenerator.use.shopPrefab, CONTAINS.nothing);
	}

	public void AddMonsterPit() {
		place(dungeonGenerator.use.monsterPitPrefab, CONTAINS.nothing);
	}

	public void AddTrap() {
		place(dungeonGenerator.use.trapPrefab, CONTAINS.trap);
	}

	public void AddSlt() {
		place(dungeonGenerator.use.slotPrefab, CONTAINS.nothing);
	}

	/// <summary>
	/// A spirit: found when its tile opens, it shields the hero (spirit_shield).
	/// </summary>
	public void AddSpirit() {
		place(res.enemies["spirit"], CONTAINS.nothing);
	}

	public void AddSword() {
		place(dungeonGenerator.use.attackPrefab, CONTAINS.nothing);
		consumable = true;
	}

	public void AddHeart() {
		place(dungeonGenerator.use.heartPrefab, CONTAINS.nothing);
		consumable = true;
	}

	public void AddGold() {
		place(dungeonGenerator.use.goldPrefab, CONTAINS.nothing);
		consumable = true;
	}

	public void AddLootBag() {
		place(dungeonGenerator.use.lootBagPrefab, CONTAINS.lootBag);
	}

	/// <summary>
	/// The dungeon's mini-game: the fishing pole.
	/// </summary>
	public void AddAnvil() {
		place(dungeonGenerator.use.fishPrefab, CONTAINS.nothing);
	}

	public void AddArenaChest() {
		place(dungeonGenerator.use.rewardChestPrefab, CONTAINS.chest);
		showInArena();
	}

	/// <summary>
	/// One of the arena's monsters: it fights only in the arena (dungeonManager.arenaMobs) and
	/// counts toward none of the dungeon's kills.
	/// </summary>
	public void AddArenaMonster() {
		dungeonManager.use.arenaMobs.Add(id, placeMonster(anyMonster(), true));
		showInArena();
	}

	/// <summary>
	/// An arena tile is open from the start and shows what it holds; it is seen only once
	/// showArena has moved the camera to the arena.
	/// </summary>
	void showInArena() {
		opened = true;
		selfSprite.spriteId = selfSprite.GetSpriteIdByName(sprOpenedTileID);
		container.SetActive(true);
		bsObjScript.StartCoroutine(bsObjScript.coClick());
	}

	/// <summary>
	/// A tough block takes one more tap to open.
	/// </summary>
	public void toughBlock() {
		hp = 2;
	}

	// blocking by monsters

	/// <summary>
	/// A monster beside a closed tile keeps it from opening and marks it. The monster keeps the
	/// tile and its mark in step, in blockedArea and markPrefabs.
	/// </summary>
	public void blockedFunc(monster m) {
		if (opened)
			return;
		blocked = true;
		m.blockedArea.Add(this);
		Vector3 pos = selfObject.transform.position;
		m.markPrefabs.Add(UnityEngine.Object.Instantiate(dungeonGenerator.use.markPrefab, new Vector3(pos.x, pos.y, 5), Quaternion.identity) as GameObject);
	}

	public void deblockedFunc() {
		blocked = false;
	}

	/// <summary>
	/// The melee monster on this tile blocks the tiles around it.
	/// </summary>
	public void monsterBlock() {
		monster m = container.GetComponent<monster>();
		if (m.weaponType != monster.WEAPONTYPE.ranged)
			m.CheckCells();
	}

	/// <summary>
	/// The tiles beside this one become passable; stones never do.
	/// </summary>
	public void passibleHandler() {
		foreach (cellTile t in neighbours())
			if (t._contains != CONTAINS.biomStop)
				t.passible = true;
	}

	/// <summary>
	/// The tile an archer left from an ambush opens the way around it.
	/// </summary>
	public void passibleHandlerArcherException() {
		if (openedFromAmbush)
			passibleHandler();
	}
}
