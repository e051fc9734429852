// The shop, the fallen hero's statue, the slot and the fishing pole on the dungeon's tiles: each is
// reached by taps on tiles and then tapped, as a player does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class specialTilesTests
{
	/// <summary>
	/// Read on each use, so it always reflects the current dungeon's generated tiles.
	/// </summary>
	static List<cellTile> tiles { get { return dungeonGenerator.use.cellTilesList; } }

	/// <summary>
	/// The player's current tile, which reach and placed use as the starting point.
	/// </summary>
	static cellTile exitTile { get { return playerManager.use.currentTile; } }

	static int steps(cellTile a, cellTile b)
	{
		// Row plus column distance, so a value of 1 means the two tiles are side by side or one
		// above the other.
		return Math.Abs(a.row - b.row) + Math.Abs(a.column - b.column);
	}

	static void tap(GameObject o)
	{
		// World coordinates are tapped directly; unlike questTests, this does not subtract the
		// camera.
		Vector3 p = o.transform.position;
		play.run("tap " + p.x + " " + p.y);
	}

	/// <summary>Opens by taps a way of empty tiles from the exit to t, and t.</summary>
	static void reach(cellTile t)
	{
		// Breadth-first search: from maps each reached tile to the tile it was reached from, and
		// the start tile maps to null.
		Dictionary<cellTile, cellTile> from = new Dictionary<cellTile, cellTile> { { exitTile, null } };
		Queue<cellTile> queue = new Queue<cellTile>(from.Keys);
		// If t can't be reached, the queue runs empty and Dequeue throws
		// InvalidOperationException, which fails the test.
		while (!from.ContainsKey(t)) {
			cellTile c = queue.Dequeue();
			// A step goes to a side-by-side tile that hasn't been seen yet. It must be empty,
			// except for t itself, which may hold the placed object.
			foreach (cellTile n in tiles.FindAll(x => steps(x, c) == 1 && !from.ContainsKey(x) && (x == t || !x.filled))) {
				from[n] = c;
				queue.Enqueue(n);
			}
		}
		List<cellTile> way = new List<cellTile>();
		// Walks back through the predecessors, leaving out the start. For a start at (0,0) and t
		// at (0,2) this gives [(0,1), (0,2)].
		for (cellTile c = t; c != exitTile; c = from[c])
			way.Insert(0, c);
		// The taps go in order outward from the start, so each tile is tapped after the one before
		// it on the path.
		foreach (cellTile c in way)
			tap(c.selfObject);
		Assert.True(t.opened);
	}

	/// <summary>Fills the closed free tile nearest the exit through add, reaches it and returns what it shows.</summary>
	static GameObject placed(Action<cellTile> add)
	{
		// Picks the closed free tile fewest steps from the start. OrderBy is stable, so ties go to
		// the earliest in list order.
		cellTile t = tiles.Where(x => !x.filled && !x.opened).OrderBy(x => steps(x, exitTile)).First();
		// The tile is filled before reach runs, which is why reach lets only the target be filled.
		add(t);
		reach(t);
		return t.container;
	}

	[Fact]
	public void theShopSellsHeartsAndAttackForARisingPrice()
	{
		play.dungeon(2, 2);
		gameState g = gameState.Instance;
		GameObject shop = placed(t => t.AddShop());
		// With 25 coins and both prices at 10: buying a heart (190,460) gives hp+5 and leaves 15
		// coins, then attack costs 15 and gives str+1 for 0 coins. A shared price of 20 follows.
		g.coins = 25;
		int hp = g.hp, str = g.str;
		tap(shop);
		string shown = play.run("wait 0.5;show");
		Assert.True(g.isGamePaused);
		Assert.Contains("text \"25\" at 100,880", shown);
		Assert.Contains("text \"10\" at 190,370", shown);
		Assert.Contains("text \"10\" at 450,370", shown);

		play.run("tap 190 460;wait 0.5");
		Assert.Equal(new[] { hp + 5, str, 15, 15 }, new[] { g.hp, g.str, g.coins, g.price_shop });
		play.run("tap 450 460;wait 0.5");
		Assert.Equal(new[] { hp + 5, str + 1, 0, 20 }, new[] { g.hp, g.str, g.coins, g.price_shop });
		// With 0 coins, both buy taps change nothing, and both buttons show their Off sprites.
		shown = play.run("tap 190 460;wait 0.5;tap 450 460;wait 0.5;show");
		Assert.Equal(new[] { hp + 5, str + 1, 0, 20 }, new[] { g.hp, g.str, g.coins, g.price_shop });
		Assert.Contains("text \"20\" at 450,370", shown);
		Assert.Contains("text \"0\" at 100,880", shown);
		Assert.Equal("buyHeartBtnOff", GameObject.Find("buyHP").GetComponent<glowButton>().selfSprite.spriteName);
		Assert.Equal("buySwordBtnOff", GameObject.Find("buyAT").GetComponent<glowButton>().selfSprite.spriteName);

		// The tap at 320,270 closes the shop and clears both pause flags.
		play.run("tap 320 270;wait 0.5");
		Assert.Null(GameObject.Find("menu_weaponUpgrade(Clone)"));
		Assert.False(g.isGamePaused || dungeonManager.isGamePaused);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void theFallenHerosStatueGivesWhatHeLeft()
	{
		// lastDungeon matches the dungeon being started, so the statue with the saved hp, attack
		// and coins is placed and the start message appears.
		play.dungeon(3, 4, () => {
			PlayerPrefs.SetInt("lastDungeon", 3);
			PlayerPrefs.SetInt("statueHp", 4);
			PlayerPrefs.SetInt("statueAt", 2);
			PlayerPrefs.SetInt("statueCoins", 7);
		});
		Assert.Contains("text \"You've died here last time. Find the fallen hero.\" at 320,640", play.run("show"));
		Assert.Equal("rip", Host.FindAll<motifyMenu_messageSprite>().First().transform.Find("anotherMenu/sprite").GetComponent<tk2dSprite>().spriteName);
		play.run("tap 320 500;wait 0.5");
		Assert.False(gameState.Instance.isGamePaused);

		// Single also checks that exactly one statue was placed.
		cellTile tile = tiles.Single(t => t.container != null && t.container.GetComponent<script_statue>() != null);
		GameObject statue = tile.container;
		reach(tile);
		gameState g = gameState.Instance;
		int hp = g.hp, str = g.str, coins = g.coins;
		tap(statue);
		string shown = play.run("wait 0.5;show");
		Assert.Equal("rip", statue.GetComponent<tk2dSprite>().spriteName);
		// Tapping the statue adds exactly the saved 4 hp, 2 attack and 7 coins, and shows those
		// numbers.
		Assert.Equal(new[] { hp + 4, str + 2, coins + 7 }, new[] { g.hp, g.str, g.coins });
		Assert.Contains("text \"7\" at 200,610", shown);
		Assert.Contains("text \"4\" at 320,610", shown);
		Assert.Contains("text \"2\" at 440,610", shown);
		// The statue stays until its message is closed, and only then is destroyed.
		Assert.NotNull(statue);
		play.run("tap 320 500;wait 1");
		Assert.True(statue == null);
		Assert.False(g.isGamePaused);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void theSlotStopsOnATapAndGivesWhatShows()
	{
		play.dungeon(5, 7);
		gameState g = gameState.Instance;
		GameObject slot = placed(t => t.AddSlt());
		slotScript s = slot.GetComponent<slotScript>();
		HashSet<slotScript.OBJECTS> seen = new HashSet<slotScript.OBJECTS>();
		// Over 60 frames the slot cycles through four different symbols.
		for (int i = 0; i < 60; i++) {
			Host.Step();
			seen.Add(s._object);
		}
		Assert.Equal(4, seen.Count);

		int hp = g.hp, str = g.str, coins = g.coins;
		tap(slot);
		// The reward follows the symbol shown at the moment of the tap, so that symbol is recorded
		// before the slot is destroyed.
		slotScript.OBJECTS shown = s._object;
		play.run("wait 1");
		Assert.True(slot == null);
		// dungeon 5: 7 coins, 4 hearts, 1 attack or a trap of 3 hearts
		int[] gain = shown == slotScript.OBJECTS.coin ? new[] { 7, 0, 0 } : shown == slotScript.OBJECTS.heart ? new[] { 0, 4, 0 }
			: shown == slotScript.OBJECTS.sword ? new[] { 0, 0, 1 } : new[] { 0, -3, 0 };
		Assert.Equal(new[] { coins + gain[0], hp + gain[1], str + gain[2] }, new[] { g.coins, g.hp, g.str });
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void fishingPaysEachCatchAndEndsOnAMiss()
	{
		play.dungeon(2, 2);
		gameState g = gameState.Instance;
		// The object AddAnvil places is the fishing pole; tapping it destroys the pole, starts
		// fishing_miniGame and pauses the game.
		GameObject pole = placed(t => t.AddAnvil());
		tap(pole);
		play.run("wait 0.5");
		fishing_miniGame f = fishing_miniGame.use;
		Assert.True(pole == null && f != null && g.isGamePaused);

		// The tap at 570,890 opens the tip and pauses the minigame; closing the tip resumes it and
		// saves fishTutorFlash as 0.
		string tip = play.run("tap 570 890;wait 0.5;show");
		Assert.Contains("text \"Tap when the circle closes on the fish.", tip);
		Assert.True(f.paused);
		play.run("tap 320 400;wait 0.5");
		Assert.False(f.paused);
		Assert.Equal(0, PlayerPrefs.GetInt("fishTutorFlash", 1));

		for (int i = 0; i < 5; i++) {
			// Waits frame by frame for a bite, so each catch lands while the fish is hooked.
			while (!f.fishHooked)
				Host.Step();
			play.run((i == 0 ? "tap 320 480;" : "") + "tap 320 480;wait 0.3");	// a quick second tap counts once
		}
		string shown = play.run("show");
		// Five catches in a row give a chain of 5, level 2 and 15 coins in all.
		Assert.Contains("text \"chain: 5\"", shown);
		Assert.Contains("text \"Level\\n-2-\"", shown);
		Assert.Equal(15, g.coins);

		// Waiting until the fish is off the hook makes the next tap a miss, which ends the game,
		// reports the 15 coins, destroys the minigame and saves a best chain of 5.
		while (f.fishHooked)
			Host.Step();
		shown = play.run("tap 320 480;wait 0.5;show");
		Assert.Contains("text \"You've earned 15 coins\"", shown);
		Assert.True(f == null);
		Assert.Equal(5, PlayerPrefs.GetInt("fish_maxChain", 0));
		play.run("tap 320 500;wait 0.5");
		Assert.False(g.isGamePaused);
		Assert.Empty(Host.errors);
	}
}
