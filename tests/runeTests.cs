// The runes (level 2): each used from its cell of the action bar through the use menu, the
// targeted ones cast on the monster tapped next.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class runeTests
{
	static dungeonManager dm { get { return dungeonManager.use; } }
	static List<InventoryCell> bar { get { return gameState.Instance.actionBarCells; } }

	/// <summary>A run on dungeon 1 (see combatTests.startRun; Dirty Punch hurts nobody) with every cell open and these runes in the bar, in order.</summary>
	internal static void start(params string[] runes)
	{
		// Each test that doesn't name a dungeon runs on dungeon 1.
		start(1, runes);
	}

	/// <summary>The same on dungeon n.</summary>
	internal static void start(int n, params string[] runes)
	{
		combatTests.startRun(n, 7);
		// Dirty Punch's value is set to 0 and stored back in the hero's skills, so the heart
		// counts below come only from runes and plain strikes.
		skillRes s = gameState.Instance.playerHero.skills["dirtyPunch"];
		s.val = 0;
		gameState.Instance.playerHero.skills["dirtyPunch"] = s;
		// Every bar cell is emptied first, so the runes added next fill the bar from cell 0. Two
		// of the same rune stack in one cell, which is why the first test's two Fireballs share
		// cell 0 with amount 2.
		foreach (InventoryCell c in bar)
			c.state = InventoryCell.STATE.empty;
		foreach (string r in runes)
			guiController.use.AddLootToInventory(res.items_loot[r]);
	}

	/// <summary>Taps cell i and the use menu's use button.</summary>
	static void use(int i)
	{
		// Cells sit in rows of four, 72 apart, each row lower on screen. For example, i = 5 taps x
		// = 370 + 72 = 442 and y = 120 - 72 = 48. The tap at 200 500 presses the use menu's use
		// button.
		play.run("tap " + (370 + i % 4 * 72) + " " + (120 - i / 4 * 72) + ";wait 0.3;tap 200 500;wait 0.5");
	}

	static monster reveal(System.Predicate<monster> kind)
	{
		return combatTests.reveal(kind);
	}

	[Fact]
	public void targetedRunesHitTheMonsterTappedNextAndKeepTheRuneOnAMiss()
	{
		start("Fireball", "Fireball", "Thunder", "Ice prison", "Curse", "Poison");
		monster cow = reveal(x => x.monsterName == monster.MONSTERNAME.zombieCow);
		monster gob = reveal(x => x.prefixID == "goblin");
		// Both monsters get 40 hearts, so the rune damage asserted below is exact.
		cow.hp = gob.hp = 40;
		int hearts = gameState.Instance.hp;

		// a miss onto nothing, and a magic-resistant monster: the rune ends and is kept
		use(0);
		play.run("tap 320 950;wait 1");
		gob.abilities = monster.ABILITIES.magicResistance;
		use(0);
		Vector3 p = gob.transform.position;
		// The resisted Fireball shows the "resistance" text, leaves the goblin's 40 hearts alone
		// and keeps both runes in cell 0.
		Assert.Contains("text \"resistance\"", play.run("tap " + p.x + " " + p.y + ";wait 0.3;show"));
		Assert.Equal(40, gob.hp);
		Assert.Equal(2, bar[0].amount);
		gob.abilities = monster.ABILITIES.none;

		use(0);
		combatTests.tap(cow.gameObject);
		// Fireball took 3 of the cow's 40 hearts.
		Assert.Equal(37, cow.hp);
		Assert.Equal(1, bar[0].amount);
		Assert.Equal(hearts, gameState.Instance.hp);	// the tap cast the rune, the monster struck nobody
		Assert.False(runes.use.isUsingRune);

		// A third monster on an unblocked tile stands in for the magic-resistant bystander that
		// Thunder must spare.
		monster resistant = reveal(x => x != cow && x != gob && !x.parentTile.blocked);
		resistant.abilities = monster.ABILITIES.magicResistance;
		int resistantHp = resistant.hp;
		use(1);				// thunder: half the target's hearts, then 0.4 of what it has left to the other, none to the resistant one
		combatTests.tap(cow.gameObject);
		Assert.Equal(18, cow.hp);
		Assert.Equal(32, gob.hp);
		Assert.Equal(resistantHp, resistant.hp);
		use(2);
		combatTests.tap(cow.gameObject);
		Assert.True(cow.isFreezed);
		Assert.Equal(3, cow.freezeSteps);
		int at = gob.attRate;
		use(3);
		combatTests.tap(gob.gameObject);
		// Curse lowers the target's attack by exactly 1.
		Assert.Equal(at - 1, gob.attRate);
		use(4);
		combatTests.tap(gob.gameObject);
		Assert.True(gob.poisoned);
		Assert.Equal(3, gob.poisonSteps);
		// One enemy turn makes poison take a heart: 32 becomes 31.
		Messenger.Broadcast("makeMove_en");
		Assert.Equal(31, gob.hp);

		Assert.Equal(1, bar[0].amount);
		Assert.All(bar.GetRange(1, 7), c => Assert.Equal(InventoryCell.STATE.empty, c.state));
		Assert.Equal(hearts, gameState.Instance.hp);
		// Seven uses were counted: three of Fireball (a miss, a resisted cast, a hit) and one each
		// of Thunder, Ice prison, Curse and Poison. The two kept Fireballs count as well.
		Assert.Equal(7, gameState.Instance.scrollsUsed);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void polymorphMakesATappableSheepThatMoveEnemySendsToAFreeTile()
	{
		start(30, "Polymorph", "Move enemy");
		monster cow = reveal(x => x.monsterName == monster.MONSTERNAME.zombieCow);
		cellTile tile = cow.parentTile;
		List<cellTile> blocked = cow.blockedArea;
		Assert.NotEmpty(blocked);
		int hp = cow.hp, at = cow.attRate;
		use(0);
		combatTests.tap(cow.gameObject);
		play.run("tap 320 460;wait 0.5");	// the sheep's page of the monster book
		monster sheep = dm.activeMobs[tile.id];
		// A destroyed Unity object compares equal to null, so this asserts that the cow's object
		// was destroyed.
		Assert.True(cow == null);
		Assert.Equal(monster.MONSTERNAME.sheep, sheep.monsterName);
		// Hearts are halved with integer division but never drop below 1. For example, 9 hearts
		// give 4, and 1 heart gives 1.
		Assert.Equal(Mathf.Max(hp / 2, 1), sheep.hp);
		Assert.Equal(Mathf.Max(at / 2, 1), sheep.attRate);	// not the sheep's own roll (7 here)
		Assert.Same(sheep.gameObject, tile.container);
		Assert.All(blocked, t => Assert.False(t.blocked));

		// An untouched tile is made passable and tapped open, so that openTilesList has somewhere
		// for Move enemy to send the sheep.
		cellTile empty = dm.TileList.Find(t => !t.filled && !t.opened && !t.blocked);
		empty.passible = true;
		combatTests.tap(empty.selfObject);
		List<cellTile> free = new List<cellTile>(playerManager.use.openTilesList);
		Assert.NotEmpty(free);
		use(1);
		combatTests.tap(sheep.gameObject);
		cellTile to = sheep.parentTile;
		Assert.Contains(to, free);
		Assert.DoesNotContain(to, playerManager.use.openTilesList);
		Assert.Same(sheep, dm.activeMobs[to.id]);
		Assert.False(dm.activeMobs.ContainsKey(tile.id));
		Assert.True(tile._contains == cellTile.CONTAINS.nothing && to._contains == cellTile.CONTAINS.monster);
		Assert.Equal(to.selfObject.transform.position.x, sheep.transform.position.x);
		// The depth follows the tile's row. For example, row 3 puts the sheep at z = 56.
		Assert.Equal(50 + 2 * to.row, sheep.transform.position.z);

		sheep.hp = 20;
		combatTests.tap(sheep.gameObject);
		// A plain strike of 3 shows that the moved sheep can still be tapped and hit.
		Assert.Equal(17, sheep.hp);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void invisibilityStopsAllBlockingAndAngelBootsPassTheDungeon()
	{
		start("Invisibility", "Angel boots");
		monster gob = reveal(x => x.prefixID == "goblin");
		List<cellTile> blocked = new List<cellTile>(gob.blockedArea);
		Assert.NotEmpty(blocked);
		use(0);
		Assert.All(blocked, t => Assert.False(t.blocked));
		Assert.All(dm.allMobs, m => Assert.True(m.heroInvisible));
		// A goblin revealed after Invisibility was used blocks no tiles at all.
		monster other = reveal(x => x.prefixID == "goblin" && x != gob);
		Assert.Empty(other.blockedArea);
		Assert.Equal(InventoryCell.STATE.empty, bar[0].state);

		use(1);
		// Angel boots take the run from dungeon 1 to dungeon 2 within the wait.
		play.run("wait 3");
		Assert.Equal(2, gameState.Instance.tempDungeonNum);
		Assert.DoesNotContain(bar, c => c.state == InventoryCell.STATE.filled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void powerAndFirstStrikeBoostTheNextStrikeOnly()
	{
		start("Power", "First strike");
		monster cow = reveal(x => x.monsterName == monster.MONSTERNAME.zombieCow);
		cow.hp = 50;
		tk2dBaseSprite heroSprite = gameState.Instance.hScript.GetComponent<tk2dBaseSprite>();
		int hearts = gameState.Instance.hp;

		use(0);
		// The hero's sprite stays tinted while Power waits for the next strike.
		Assert.NotEqual(Color.white, heroSprite.color);
		combatTests.tap(cow.gameObject);
		Assert.Equal(44, cow.hp);						// twice the attack of 3
		// With Power, the cow still strikes back once with its full attack.
		Assert.Equal(hearts - cow.attRate, gameState.Instance.hp);
		Assert.False(runes.use.usingPowerBoost);
		Assert.Equal(Color.white, heroSprite.color);

		hearts = gameState.Instance.hp;
		use(1);
		combatTests.tap(cow.gameObject);
		Assert.Equal(41, cow.hp);
		Assert.Equal(hearts, gameState.Instance.hp);	// struck first: no blow back
		Assert.False(runes.use.usingFirstStrike);
		Assert.Equal(Color.white, heroSprite.color);
		// A strike without a rune gets the normal blow back again, so First strike lasted one
		// strike only.
		combatTests.tap(cow.gameObject);
		Assert.Equal(hearts - cow.attRate, gameState.Instance.hp);
		Assert.Empty(Host.errors);
	}
}
