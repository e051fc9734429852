// The dungeon (level 2): a run's dungeon is built, tiles open on taps, pick-ups pay out, the key
// opens the door to the next dungeon, and a hero without hearts ends the run.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class dungeonTests
{
	/// <summary>Starts a run on dungeon n with the run's values as the hero screen sets them.</summary>
	static void startRun(int n, int hp = 10, int str = 3)
	{
		// Unity's random seed is fixed at 5 after level 0 starts, so each run builds the same
		// dungeon.
		play.start(0);
		UnityEngine.Random.seed = 5;
		gameState g = gameState.Instance;
		g.tempDungeonNum = n;
		g.hp = hp;
		g.str = str;
		// NextLevel runs as a coroutine on gameState, as a real start would run it, and the
		// two-second wait lets the dungeon load.
		g.StartCoroutine(nextLevel());
		play.run("wait 2");
	}

	static IEnumerator nextLevel()
	{
		// The first yield puts off NextLevel until the frame after startRun has set the run's
		// values.
		yield return 0;
		yield return gameState.Instance.StartCoroutine(gameState.Instance.NextLevel());
	}

	static void tap(GameObject o)
	{
		// Unlike combatTests.tap, this sends the world position itself and adds no wait, so
		// callers wait when they need to.
		Vector3 p = o.transform.position;
		play.run("tap " + p.x + " " + p.y);
	}

	static List<cellTile> tiles { get { return dungeonManager.use.TileList; } }

	/// <summary>
	/// During a run the player's current tile is the exit, as startingARunBuildsTheDungeon checks.
	/// </summary>
	static cellTile exitTile { get { return playerManager.use.currentTile; } }

	/// <summary>Closed tiles holding nothing, farthest from the exit first.</summary>
	static List<cellTile> freeTiles()
	{
		List<cellTile> l = tiles.FindAll(t => !t.filled && !t.opened);
		// Sorted from far to near by subtracting a's distance from b's, so a tile 5 steps from the
		// exit comes before one 2 steps away.
		l.Sort((a, b) => steps(b, exitTile) - steps(a, exitTile));
		return l;
	}

	static int steps(cellTile a, cellTile b)
	{
		// Steps along rows and columns, with no diagonals: from row 1 column 1 to row 3 column 2
		// is 3 steps.
		return System.Math.Abs(a.row - b.row) + System.Math.Abs(a.column - b.column);
	}

	[Fact]
	public void startingARunBuildsTheDungeon()
	{
		startRun(1);
		string shown = play.run("show");
		// Seed 5 on dungeon 1 gives 30 tiles, between 6 and 8 monsters, exactly one key holder and
		// no traps.
		Assert.Equal(30, dungeonGenerator.use.cellTilesList.Count);
		Assert.Contains("button cell_29 at 574,862", shown);
		Assert.Equal(cellTile.CONTAINS.exit, exitTile._contains);
		Assert.Same(exitTile, dungeonManager.use.exitCellTemp);
		Assert.True(exitTile.opened);
		Assert.Contains("button exit(Clone) at ", shown);
		int monsters = tiles.FindAll(t => t._contains == cellTile.CONTAINS.monster).Count;
		Assert.InRange(monsters, 6, 8);
		Assert.Equal(monsters, dungeonManager.use.allMobs.Count);
		Assert.Single(dungeonManager.use.allMobs.FindAll(m => m.hasKey));
		Assert.Empty(tiles.FindAll(t => t._contains == cellTile.CONTAINS.trap));
		Assert.Contains("text \"Dungeon 1\" at 320,480", shown);
		Assert.Contains("text \"Dungeon\\n-1-\" at 190,110", shown);
		Assert.Contains("text \"10\" at 310,160", shown);
		Assert.Contains("text \"3\" at 310,95", shown);
		play.run("wait 1");
		// After a second the exit's door sprite is fully opaque, which means the door has closed.
		Assert.Equal(1f, exitTile.container.transform.Find("door1").GetComponent<tk2dSprite>().color.a);
		Assert.Contains("sounds/closeDoor", Host.played);
		Assert.Empty(Host.errors);

		// traps keep apart: on this dungeon the rule once put a trap between two others
		play.dungeon(10, 163);
		List<cellTile> traps = tiles.FindAll(t => t._contains == cellTile.CONTAINS.trap);
		Assert.NotEmpty(traps);
		// A trap may have one other trap one step away, but never two.
		Assert.All(traps, t => Assert.True(traps.FindAll(n => steps(n, t) == 1).Count < 2, "trap " + t.id));
	}

	[Fact]
	public void aTapOpensAClosedTileBesideAnOpenedOne()
	{
		startRun(1);
		// stone is an empty tile two steps from the exit, reached through next, a passible
		// neighbour of the exit. far is another tile two steps out, and blocked is a third
		// passible neighbour of the exit.
		cellTile stone = tiles.Find(t => !t.filled && steps(t, exitTile) == 2 && tiles.Exists(n => steps(n, t) == 1 && steps(n, exitTile) == 1 && n.passible));
		cellTile next = tiles.Find(t => steps(t, exitTile) == 1 && steps(t, stone) == 1 && t.passible);
		cellTile far = tiles.Find(t => steps(t, exitTile) == 2 && t != stone);
		cellTile blocked = tiles.Find(t => steps(t, exitTile) == 1 && t != next && t.passible);
		// blocked is tied to the first monster, so a tap on it must fail even though it is
		// passible.
		blocked.blockedFunc(dungeonManager.use.allMobs[0]);
		stone.AddStop();
		int moves = 0;
		Messenger.AddListener("makeMove_en", () => moves++);

		// Neither a tile two steps from any open tile nor a blocked neighbour opens on a tap.
		tap(far.selfObject);
		tap(blocked.selfObject);
		Assert.False(far.opened);
		Assert.False(blocked.opened);
		tap(next.selfObject);
		Assert.True(next.opened);
		Assert.Equal("biom_1_cellOpened", next.selfSprite.spriteName);
		// Two cells are opened: the exit and next.
		Assert.Equal(2, gameState.Instance.cellsOpened);
		Assert.Equal(1, moves);
		// next goes into openTilesList only when it holds nothing.
		Assert.Equal(!next.filled, playerManager.use.openTilesList.Contains(next));
		// Opening next makes its edge neighbours passible, except stone, whose stop keeps it
		// closed to taps.
		Assert.All(tiles.FindAll(t => steps(t, next) == 1 && t != stone), t => Assert.True(t.passible));
		tap(stone.selfObject);
		Assert.False(stone.passible || stone.opened);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void pickUpsPayOut()
	{
		startRun(1);
		List<cellTile> free = freeTiles();
		// The five farthest free tiles get gold, a sword, a heart, a pot and a trap. The
		// containers are kept before Open so the test can later check that they are destroyed.
		free[0].AddGold();
		free[1].AddSword();
		free[2].AddHeart();
		free[3].AddPot();
		free[4].AddTrap();
		GameObject gold = free[0].container, sword = free[1].container, heart = free[2].container, pot = free[3].container;
		for (int i = 0; i < 5; i++)
			free[i].Open();
		play.run("wait 0.5");
		// Opening the trap costs one of the 10 hearts.
		Assert.Equal(9, gameState.Instance.hp);
		Assert.Equal(1, gameState.Instance.trapsFallen);

		tap(gold);
		// Partway through the count the counter at 75,880 shows 0 to 2 while the popup reads + 3.
		// After another 0.8 s the counter settles on 3.
		string counting = play.run("wait 0.6;show");
		Assert.Equal(3, gameState.Instance.coins);
		Assert.Matches("text \"[0-2]\" at 75,880", counting);
		Assert.Contains("text \"+ 3\"", counting);
		Assert.Contains("text \"3\" at 75,880", play.run("wait 0.8;show"));

		tap(sword);
		tap(heart);
		tap(pot);
		string shown = play.run("wait 0.3;show");
		// The sword raises attack from 3 to 4, and the heart and pot together take hearts from 9
		// to 11.
		Assert.Equal(4, dungeonManager.use.swordAmount);
		Assert.Equal(11, gameState.Instance.hp);
		Assert.Contains("text \"4\" at 310,95", shown);
		Assert.Contains("text \"11\" at 310,160", shown);
		Assert.True(gold == null && sword == null && heart == null && pot == null);
		Assert.All(free.GetRange(0, 4), t => Assert.Contains(t, playerManager.use.openTilesList));

		// The food pick-up is built by hand from the prefab: it is tied to free[0], activated, and
		// its click coroutine started, and only then tapped. Its popup shows a gain from 3 to 6.
		food f = (Object.Instantiate(dungeonGenerator.use.foodPrefab, free[0].selfObject.transform.position, Quaternion.identity) as GameObject).GetComponent<food>();
		f.parentTile = free[0];
		f.gameObject.SetActive(true);
		f.StartCoroutine(f.coClick());
		tap(f.gameObject);
		Assert.Matches("text \"\\+ [3-6]\"", play.run("wait 0.3;show"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void theKeyOpensTheDoorToTheNextDungeon()
	{
		startRun(1);
		GameObject exitObject = exitTile.container;
		// Without the key the exit shows the locked notice, and a tap at 320,520 closes it.
		tap(exitObject);
		string notice = play.run("wait 0.5;show");
		Assert.NotNull(GameObject.Find("keyNoteMenu"));
		Assert.Contains("text \"The door is locked.\\nFind the monster with the key.\" at 320,620", notice);
		play.run("tap 320 520;wait 0.5");
		Assert.Null(GameObject.Find("keyNoteMenu"));

		monster keeper = dungeonManager.use.allMobs.Find(m => m.hasKey);
		// The key is made at the holder's position, as it would be after that monster dies.
		dungeonManager.use.createKey(keeper.transform.position);
		dungeonManager.keyStruct key = dungeonManager.use.key;
		play.run("wait 0.5");
		tap(key.keyObj);
		// Steps one frame at a time, up to 20 frames, until the key registers the tap.
		for (int i = 0; i < 20 && !key.clicked; i++)
			Host.Step();
		float y = key.selfTransform.position.y;
		play.run("wait 0.06");
		Assert.Equal(y, key.selfTransform.position.y);		// once clicked, it stops bobbing before it flies
		play.run("wait 2");
		// Once the key has flown to the door it is destroyed, and the door sprite's alpha of 0
		// shows the door open.
		Assert.True(dungeonManager.use.key.keyObj == null);
		Assert.Equal(0f, exitObject.transform.Find("door1").GetComponent<tk2dSprite>().color.a);
		Assert.Contains("sounds/Vorota_open", Host.played);

		// A tap on the open door leads into dungeon 2, and its exit tile starts opened.
		tap(exitObject);
		play.run("wait 3");
		Assert.Equal(2, gameState.Instance.tempDungeonNum);
		Assert.Contains("text \"Dungeon\\n-2-\" at 190,110", play.run("show"));
		Assert.True(exitTile.opened);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void theHeroWithoutHeartsEndsTheRunOnce()
	{
		// One heart on dungeon 3, so the first trap ends the run.
		startRun(3, 1);
		int overs = 0;
		Messenger.AddListener("calculateOver", () => overs++);
		List<cellTile> free = freeTiles();
		// The second trap opens after the hero has died, and must not broadcast calculateOver a
		// second time.
		free[0].AddTrap();
		free[1].AddTrap();
		free[0].Open();
		play.run("wait 0.5");
		Assert.Equal(0, gameState.Instance.hp);
		Assert.True(gameState.Instance.hScript.perished);
		Assert.Equal(1, overs);
		// The run ends on the dungeon it reached, 3.
		Assert.Equal(3, gameState.Instance.currentDungeonLevel);
		free[1].Open();
		play.run("wait 0.5");
		Assert.Equal(1, overs);
		Assert.Empty(Host.errors);
	}
}
