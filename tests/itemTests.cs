// The action bar (level 2): its cells, buying a slot, loot bags, the use and salvage menus and
// the passive items that mark tiles or restore hearts.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class itemTests
{
	/// <summary>
	/// Reads actionBarCells on every access, so it follows the current run's bar.
	/// </summary>
	static List<InventoryCell> bar { get { return gameState.Instance.actionBarCells; } }

	static item_loot item(string name) { return res.items_loot[name]; }

	/// <summary>Taps bar cell i, waits for its menu, then taps the menu's left (yes) or right (no) button.</summary>
	static string tapCell(int i, bool yes)
	{
		// Cells sit 72 apart in rows of four, starting at 370,120: cell 5 is tapped at 442,48.
		string menu = play.run("tap " + (370 + i % 4 * 72) + " " + (120 - i / 4 * 72) + ";wait 0.3;show");
		// 200,500 is the menu's left button and 440,500 its right, and the one-second wait lets
		// the menu close.
		play.run((yes ? "tap 200 500" : "tap 440 500") + ";wait 1");
		return menu;
	}

	static List<cellTile> freeTiles()
	{
		// Closed, empty tiles that a tap cannot open yet.
		return dungeonManager.use.TileList.FindAll(t => !t.filled && !t.opened && !t.passible);
	}

	static void nextDungeon()
	{
		// Broadcasting menu_dungeonPassed moves the run on to the next dungeon without the key,
		// and three seconds let it load.
		Messenger.CoBroadcast("menu_dungeonPassed");
		play.run("wait 3");
	}

	[Fact]
	public void theBarOpensSlotsForCoinsAndKeepsItsItems()
	{
		play.dungeon(1, 1);
		Assert.Empty(Host.errors);
		Assert.Contains("button barSlot_0 at 370,120", play.run("show"));
		// A new run's bar has one empty cell, one cell for sale and six closed ones.
		Assert.Equal(new[] { "empty", "upgrade", "closed", "closed", "closed", "closed", "closed", "closed" }, bar.ConvertAll(c => c.state.ToString()));
		Assert.Equal("barCellUpgrade", bar[1].cell.GetComponent<tk2dSprite>().spriteName);

		// No first, then yes with too few coins: the cell stays for sale.
		Assert.Contains("text \"Open one more slot\\nfor 50 coins?\" at 320,640", tapCell(1, false));
		tapCell(1, true);
		Assert.Contains("text \"Not enough coins\"", play.run("show"));
		Assert.Equal(InventoryCell.STATE.upgrade, bar[1].state);
		// bought while a gold's popup still counts, then more gold: the popup counts down and ends
		gameState.Instance.coins = 60;
		List<cellTile> free = freeTiles();
		free[0].AddGold();
		free[1].AddGold();
		Vector3 first = free[0].selfObject.transform.position, second = free[1].selfObject.transform.position;
		free[0].Open();
		free[1].Open();
		// Taps the first gold, then buys cell 1 (442,120) while that gold's popup is still
		// counting. 60 − 50 + 3 + 3 leaves 16 coins once the second gold is taken.
		play.run("wait 0.5;tap " + first.x + " " + first.y + ";wait 0.1;tap 442 120;wait 0.4;tap 200 500;wait 0.6");
		Assert.Contains("text \"16\" at 75,880", play.run("tap " + second.x + " " + second.y + ";wait 1.5;show"));
		// Five seconds later the counter at 75,880 is gone.
		Assert.DoesNotContain("at 75,880", play.run("wait 5;show"));
		Assert.Equal(16, gameState.Instance.coins);
		Assert.Equal(InventoryCell.STATE.empty, bar[1].state);
		// Buying cell 1 puts cell 2 up for sale.
		Assert.Equal(InventoryCell.STATE.upgrade, bar[2].state);

		// The Lantern fills cell 0, the two Fireballs stack in cell 1 with a count of 2, and the
		// bar is kept into dungeon 2.
		guiController.use.AddLootToInventory(item("Lantern"));
		guiController.use.AddLootToInventory(item("Fireball"));
		guiController.use.AddLootToInventory(item("Fireball"));
		nextDungeon();
		Assert.Equal(2, gameState.Instance.tempDungeonNum);
		Assert.Equal(new[] { "filled", "filled", "upgrade", "closed" }, bar.GetRange(0, 4).ConvertAll(c => c.state.ToString()));
		Assert.Equal("item_lantern", bar[0].iconSprite.spriteName);
		Assert.Equal("Fireball", bar[1]._item.nameID);
		Assert.Contains("text \"2\" at 462,100", play.run("show"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void aLootBagFillsAFreeCellOrAStackButNotAFullBar()
	{
		play.dungeon(1, 1);
		// The loot table is copied first, so the finally block puts it back whether or not an
		// assertion fails.
		Dictionary<string, item_loot> all = new Dictionary<string, item_loot>(res.items_loot);
		try
		{
			// With Poison the only loot, the second bag stacks onto cell 0 instead of taking a new
			// cell.
			res.items_loot.Clear();
			res.items_loot["Poison"] = all["Poison"];
			List<cellTile> free = freeTiles();
			for (int i = 0; i < 3; i++)
			{
				free[i].AddLootBag();
				free[i].Open();
			}
			play.run("tap " + free[0].container.transform.position.x + " " + free[0].container.transform.position.y + ";wait 0.5");
			Assert.Contains("text \"Poison\"", play.run("show"));
			play.run("tap " + free[1].container.transform.position.x + " " + free[1].container.transform.position.y + ";wait 1");
			Assert.Equal("Poison", bar[0]._item.nameID);
			Assert.Equal(2, bar[0].amount);
			Assert.Equal(InventoryCell.STATE.upgrade, bar[1].state);
			Assert.Equal(2, gameState.Instance.looterNum);
			Assert.Equal(cellTile.CONTAINS.nothing, free[0]._contains);
			Assert.Contains(free[1], playerManager.use.openTilesList);

			// With only the Lantern left, there is neither a free cell nor a matching stack: the
			// bag stays on its tile and looterNum does not change.
			res.items_loot.Clear();
			res.items_loot["Lantern"] = all["Lantern"];
			GameObject bag = free[2].container;
			play.run("tap " + bag.transform.position.x + " " + bag.transform.position.y + ";wait 0.3");
			Assert.Contains("text \"No room\"", play.run("show"));
			Assert.True(bag != null);
			Assert.Equal(cellTile.CONTAINS.lootBag, free[2]._contains);
			Assert.Equal(2, gameState.Instance.looterNum);
		}
		finally
		{
			res.items_loot.Clear();
			foreach (KeyValuePair<string, item_loot> p in all)
				res.items_loot[p.Key] = p.Value;
		}
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void aTappedItemIsUsedOrSalvaged()
	{
		play.dungeon(1, 1);
		// Marking cell 1 empty by hand gives the Sword and First strike a cell each.
		bar[1].state = InventoryCell.STATE.empty;
		guiController.use.AddLootToInventory(item("Sword"));
		guiController.use.AddLootToInventory(item("First strike"));
		// The Sword adds 2 to the base attack of 3.
		Assert.Equal(5, gameState.Instance.str);

		// No keeps the item; yes then uses it, tints the hero and empties the cell.
		Assert.Contains("text \"First strike\\nYour next strike comes first.\" at 320,640", tapCell(1, false));
		Assert.Equal(1, bar[1].amount);
		tapCell(1, true);
		Assert.True(runes.use.usingFirstStrike);
		Assert.Equal(InventoryCell.STATE.empty, bar[1].state);
		Assert.NotEqual(Color.white, gameState.Instance.hScript.GetComponent<tk2dSprite>().color);

		// Cell 0 holds the Sword: salvaging it pays 20 coins and takes its 2 attack back off.
		Assert.Contains("Salvage for 20 coins?\" at 320,640", tapCell(0, true));
		play.run("wait 1");
		Assert.Equal(20, gameState.Instance.coins);
		Assert.Equal(1, gameState.Instance.salvageNum);
		Assert.Equal(3, gameState.Instance.str);
		Assert.Equal(InventoryCell.STATE.empty, bar[0].state);
		Assert.False(bar[0].iconSprite.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void passiveItemsMarkTilesAndRestoreHearts()
	{
		play.dungeon(1, 1);
		// All eight cells are emptied, so the four passive items each get one.
		foreach (InventoryCell c in bar)
			c.state = InventoryCell.STATE.empty;
		List<cellTile> free = freeTiles();
		free[0].AddTrap();
		free[1].AddLootBag();
		guiController.use.AddLootToInventory(item("Lantern"));
		guiController.use.AddLootToInventory(item("Treasure map"));
		guiController.use.AddLootToInventory(item("Compass"));
		guiController.use.AddLootToInventory(item("Health ring"));
		play.run("wait 0.5");
		// Together the items mark the trap, the bag and the key holder's tile, and set
		// haveLantern.
		Assert.NotNull(free[0].iconSpriteObj);
		Assert.NotNull(free[1].iconSpriteObj);
		Assert.NotNull(dungeonManager.use.allMobs.Find(m => m.hasKey).parentTile.iconSpriteObj);
		Assert.True(dungeonManager.use.haveLantern);

		int hp = gameState.Instance.hp;
		nextDungeon();
		// Two hearts are restored at the start of the next dungeon.
		Assert.Equal(hp + 2, gameState.Instance.hp);
		// The marks carry over: each closed trap or bag in the new dungeon, and the new key
		// holder, has an icon.
		List<cellTile> marked = dungeonManager.use.TileList.FindAll(t => !t.opened && (t._contains == cellTile.CONTAINS.trap || t._contains == cellTile.CONTAINS.lootBag));
		Assert.NotEmpty(marked);
		Assert.All(marked, t => Assert.NotNull(t.iconSpriteObj));
		Assert.NotNull(dungeonManager.use.allMobs.Find(m => m.hasKey).parentTile.iconSpriteObj);
		Assert.Empty(Host.errors);
	}

	/// <summary>An item with the table's values but another damageValue (100: a sure chance).</summary>
	static item_loot sure(string name)
	{
		item_loot i = item(name);
		// Each table field is passed back in, with quantity and the enums turned into strings for
		// the constructor; only the last argument changes.
		return new item_loot(i.nameID, i.sprID, i.descriptionID, i.quantity.ToString(), i.type.ToString(), i.isCastable, i.salvageCost, i.salvage_type.ToString(), i.loot_type.ToString(), i.durability, 100);
	}

	[Fact]
	public void swordArmorSpikesShieldCritAndAgilityChangeTheFight()
	{
		runeTests.start();
		monster cow = combatTests.reveal(x => x.monsterName == monster.MONSTERNAME.zombieCow);
		cow.hp = 50;
		int at = cow.attRate, hearts = gameState.Instance.hp;
		guiController.use.AddLootToInventory(item("Sword"));
		guiController.use.AddLootToInventory(item("Armor"));
		guiController.use.AddLootToInventory(item("Spikes"));
		// The Armor lowers the cow's attack by 1 as soon as it is added.
		Assert.Equal(at - 1, cow.attRate);
		combatTests.tap(cow.gameObject);
		Assert.Equal(45, cow.hp);							// attack 3 + 2
		Assert.Equal(hearts - at + 1, gameState.Instance.hp);

		monster gob = combatTests.reveal(x => x.prefixID == "goblin");
		Assert.Equal(gob.cashedHP - 1, gob.hp);				// the spikes, at dungeon 1
		// One spike has been spent, which leaves 9 in cell 2.
		Assert.Equal(9, bar[2].amount);

		hearts = gameState.Instance.hp;
		// A Shield at 100 takes the whole blow, so the hero's hearts stay the same and the
		// shield's cell drops to 9.
		guiController.use.AddLootToInventory(sure("Shield"));
		combatTests.tap(cow.gameObject);
		Assert.Equal(hearts, gameState.Instance.hp);
		Assert.Equal(9, bar[3].amount);
		guiController.use.AddLootToInventory(sure("Lucky charm"));
		guiController.use.AddLootToInventory(sure("Feather"));
		combatTests.tap(cow.gameObject);
		Assert.Equal(30, cow.hp);							// a critical strike, and no blow back
		Assert.Equal(9, bar[3].amount);
		cow.hp = 2;											// berserk: twice the attack, kept as a second armor comes and goes
		guiController.use.AddLootToInventory(item("Armor"));
		// Taps the last filled cell, the second Armor, and uses it.
		tapCell(bar.FindLastIndex(c => c.state == InventoryCell.STATE.filled), true);
		Assert.Equal(2 * (at - 1), cow.attRate);

		nextDungeon();
		// Cells kept into the next dungeon carry over: the sure items give chances of 101, and the
		// swordAmount is 5.
		Assert.Equal(101, dungeonManager.use.critChance);
		Assert.Equal(101, dungeonManager.use.initiativeChance);
		Assert.Equal(5, dungeonManager.use.swordAmount);
		// Every monster in the new dungeon has its attack lowered by 1, but never below 1.
		Assert.All(dungeonManager.use.allMobs, m => Assert.Equal(Mathf.Max(m.cashedAT - 1, 1), m.attRate));
		Assert.Empty(Host.errors);
	}
}
