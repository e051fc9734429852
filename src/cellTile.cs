using UnityEngine;
using System;
using System.Collections;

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
	}

	public void Open() {
		throw new NotImplementedException();
	}

	// filling

	public void AddExit() {
		throw new NotImplementedException();
	}

	public void AddRostrum() {
		throw new NotImplementedException();
	}

	public void AddBoss() {
		throw new NotImplementedException();
	}

	public void AddPesant() {
		throw new NotImplementedException();
	}

	public void AddPlayerStatue() {
		throw new NotImplementedException();
	}

	public void AddStop() {
		throw new NotImplementedException();
	}

	public void AddMonster() {
		throw new NotImplementedException();
	}

	public void AddPot() {
		throw new NotImplementedException();
	}

	public void AddShop() {
		throw new NotImplementedException();
	}

	public void AddMonsterPit() {
		throw new NotImplementedException();
	}

	public void AddTrap() {
		throw new NotImplementedException();
	}

	public void AddSlt() {
		throw new NotImplementedException();
	}

	public void AddSpirit() {
		throw new NotImplementedException();
	}

	public void AddSword() {
		throw new NotImplementedException();
	}

	public void AddHeart() {
		throw new NotImplementedException();
	}

	public void AddGold() {
		throw new NotImplementedException();
	}

	public void AddLootBag() {
		throw new NotImplementedException();
	}

	public void AddAnvil() {
		throw new NotImplementedException();
	}

	public void AddArenaChest() {
		throw new NotImplementedException();
	}

	public void AddArenaMonster() {
		throw new NotImplementedException();
	}

	public void toughBlock() {
		throw new NotImplementedException();
	}

	// blocking by monsters

	public void blockedFunc(monster m) {
		throw new NotImplementedException();
	}

	public void deblockedFunc() {
		throw new NotImplementedException();
	}

	public void monsterBlock() {
		throw new NotImplementedException();
	}

	public void passibleHandler() {
		throw new NotImplementedException();
	}

	public void passibleHandlerArcherException() {
		throw new NotImplementedException();
	}
}
