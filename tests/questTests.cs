// Quests and the arena (level 2): a quest's first object tells the quest, finishing it gives the
// reward when quest_end closes; the monster pit leads to the arena and its reward chest.
using UnityEngine;
using Xunit;

public class questTests
{
	static dungeonManager dm { get { return dungeonManager.use; } }

	/// <summary>A run on dungeon 2 with that seed; no dodges, stuns or critical hits.</summary>
	static void startRun(int seed)
	{
		play.dungeon(2, seed);
		// A chance of -1 turns off evasion and dirtyPunch. Each entry is read, changed and written
		// back, which also works if skillRes is a value type.
		foreach (string id in new[] { "evasion", "dirtyPunch" }) {
			skillRes s = gameState.Instance.playerHero.skills[id];
			s.chance = -1;
			gameState.Instance.playerHero.skills[id] = s;
		}
		// No critical hits or initiative, so each fight depends only on the seed and the taps.
		dm.critChance = dm.initiativeChance = 0;
	}

	static string tap(GameObject o)
	{
		// The tap point is taken relative to the camera, because the arena moves the camera (to x
		// -794 in the arena test).
		Vector3 p = o.transform.position - Camera.main.transform.position;
		return play.run("tap " + p.x + " " + p.y + ";wait 1;show");
	}

	/// <summary>Opens the tile of the first object with a T (as if a tile beside it were open) and returns what shows.</summary>
	static string reveal<T>(out T o) where T : Component
	{
		// Takes the first closed tile whose container holds a T. Marking it passible makes a
		// single tap open it, as if a neighbour were already open.
		cellTile t = dm.TileList.Find(x => x.container != null && !x.opened && x.container.GetComponent<T>() != null);
		o = t.container.GetComponent<T>();
		t.passible = true;
		return tap(t.selfObject);
	}

	[Fact]
	public void findingTheRelicCompletesItsQuest()
	{
		startRun(8);
		rostrum r;
		string shown = reveal(out r);
		// Revealing the relic shows the quest message with rewards of 2, 6 and 1, and the game
		// pauses until the tap at 320,480 closes it.
		Assert.Contains("text \"Find\" at 320,700", shown);
		Assert.Equal("rostrum1", GameObject.Find("picture").GetComponent<tk2dSprite>().spriteName);
		Assert.Contains("text \"+ 2\" at 170,600", shown);
		Assert.Contains("text \"+ 6\" at 320,600", shown);
		Assert.Contains("text \"+ 1\" at 470,600", shown);
		Assert.True(gameState.Instance.isGamePaused);
		play.run("tap 320 480;wait 1");
		Assert.Null(GameObject.Find("quest_message(Clone)"));
		int hp = gameState.Instance.hp, coins = gameState.Instance.coins;
		// Tapping the relic completes the quest, but hp and coins change only after the message
		// closes: +2 and +6, matching the numbers shown.
		Assert.Contains("text \"Quest completed!\" at 320,700", tap(r.gameObject));
		Assert.Equal(1, gameState.Instance.questCompleted);
		play.run("tap 320 480;wait 1");
		Assert.Equal(hp + 2, gameState.Instance.hp);
		Assert.Equal(coins + 6, gameState.Instance.coins);
		Assert.Equal(4, dm.swordAmount);
		// Unity's equality reports the destroyed relic as null.
		Assert.True(r == null);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void killingTheBossCompletesItsQuest()
	{
		startRun(33);
		monster boss;
		string shown = reveal(out boss);
		Assert.True(boss.isBoss && boss.monsterName == monster.MONSTERNAME.boss);
		Assert.Contains("text \"Kill\" at 320,700", shown);
		Assert.Contains("text \"+ 12\" at 320,600", shown);
		// The boss opens the quest message, not the monster book.
		Assert.Null(GameObject.Find("notifyMenu_monsterBook(Clone)"));
		play.run("tap 320 480;wait 1");
		// A sword amount of 99 lets the single tap kill the boss, which the null check after it
		// relies on.
		dm.swordAmount = 99;
		Assert.Contains("text \"Quest completed!\" at 320,700", tap(boss.gameObject));
		Assert.True(boss == null);
		Assert.Equal(1, gameState.Instance.questCompleted);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void theThirdVillagerSavedCompletesTheRescue()
	{
		startRun(157);
		for (int i = 1; i <= 3; i++) {
			pesant p;
			string shown = reveal(out p);
			// Only the first villager brings up the rescue quest message, so the message is closed
			// in that round alone.
			Assert.Equal(i == 1, shown.Contains("text \"Rescue       x3\""));
			if (i == 1)
				play.run("tap 320 480;wait 1");
			// The villager is tapped at its own position, and the count is shown after each
			// rescue: 1/3, 2/3, 3/3.
			Assert.Contains("text \"Villagers saved :" + i + "/3\" at 320,600", play.run("tap " + p.transform.position.x + " " + p.transform.position.y + ";wait 0.5;show"));
			play.run("wait 1");
		}
		Assert.Equal(3, dm.pesantSaved);
		Assert.Equal(1, gameState.Instance.questCompleted);
		int hp = gameState.Instance.hp;
		Assert.Contains("text \"Quest completed!\" at 320,700", play.run("show"));
		play.run("tap 320 480;wait 1");
		// Closing the completion message after the third rescue adds 4 hp.
		Assert.Equal(hp + 4, gameState.Instance.hp);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void eightArenaKillsOpenTheRewardChest()
	{
		startRun(2);
		monsterPit pit;
		reveal(out pit);
		// A melee monster is fought first, and a monster book that may open for it is closed at
		// 320,460.
		monster m = dm.allMobs.Find(x => x.weaponType == monster.WEAPONTYPE.melee);
		m.parentTile.passible = true;
		tap(m.parentTile.selfObject);
		if (GameObject.Find("notifyMenu_monsterBook(Clone)") != null)
			play.run("tap 320 460;wait 0.5");
		// The pit moves the camera to the arena, closes the reward chest's door and brings the 8
		// arena monsters into activeMobs.
		tap(pit.gameObject);
		Assert.Equal(-794f, Camera.main.transform.position.x);
		rewardChest chest = GameObject.Find("rewardChest(Clone)").GetComponent<rewardChest>();
		Assert.True(chest.scriptDoor.isClosed);
		Assert.Contains("sounds/closeDoor", Host.played);
		Assert.Equal(8, dm.activeMobs.Count);
		int coins = gameState.Instance.coins, killed = gameState.Instance.monstersKilled;
		// Tapping the chest while its door is closed gives no coins.
		tap(chest.gameObject);
		Assert.Equal(coins, gameState.Instance.coins);
		dm.swordAmount = 99;
		// Iterates over a copy, since the kills may change arenaMobs while the loop runs.
		foreach (monster a in new System.Collections.Generic.List<monster>(dm.arenaMobs.Values))
			tap(a.gameObject);
		Assert.Equal(8, dm.arenaKilled);
		Assert.False(chest.scriptDoor.isClosed);
		// Opening the chest after 8 kills gives 10 coins and sets masterArena to 1. The camera
		// returns to x 0, activeMobs again holds only the melee monster, and all 8 kills count
		// toward monstersKilled.
		tap(chest.gameObject);
		play.run("wait 2");
		Assert.Equal(coins + 10, gameState.Instance.coins);
		Assert.Equal(1, gameState.Instance.masterArena);
		Assert.Equal(0f, Camera.main.transform.position.x);
		Assert.Same(m, dm.activeMobs[m.parentTile.id]);
		Assert.Single(dm.activeMobs);
		Assert.Equal(0, dm.killedEnemies);
		Assert.Equal(killed + 8, gameState.Instance.monstersKilled);
		Assert.False(gameState.Instance.isGamePaused);
		// A second tap on the pit leaves the camera at x 0.
		tap(pit.gameObject);
		Assert.Equal(0f, Camera.main.transform.position.x);
		Assert.Empty(Host.errors);
	}
}
