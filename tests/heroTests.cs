/*
 * Drives the game with tap and wait scripts from level 0, then checks the hero screen's numbers,
 * the skill panel's text and upgrades, the map's dungeon label and the two ways into a run. Runs
 * that head for the dungeon stop at the request for level 2, which is caught through
 * Host.levelLoader rather than built, so the tests check gameState and PlayerPrefs at that point.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The hero screen (level 0 at x = 640), the skill panel and its upgrades, the map (level 1) and
// the start of a run.
public class heroTests
{
	/// <summary>
	/// Three seconds on the start screen, a tap at 320,520 that moves the camera over to x 640, and
	/// a second to settle; each test appends its own steps after the last semicolon.
	/// </summary>
	const string toHeroScreen = "wait 3;tap 320 520;wait 1;";

	static notifyMenu_infoSkillMenu panel()
	{
		// GameObject.Find skips inactive objects but Transform.Find does not, so this still
		// returns the panel after it has been hidden, as long as heroScreen itself is active.
		return GameObject.Find("heroScreen").transform.Find("skillInfo").GetComponent<notifyMenu_infoSkillMenu>();
	}

	// Steps until level 2 is asked for (the dungeon's level is not built here); returns the levels asked for.
	static List<int> untilDungeon()
	{
		List<int> asked = new List<int>();
		// Replacing levelLoader records each level asked for. The loop stops at the first request
		// or after 200 steps, so an empty list means no level was asked for.
		Host.levelLoader = n => asked.Add(n);
		for (int i = 0; i < 200 && asked.Count == 0; i++)
			Host.Step();
		return asked;
	}

	[Fact]
	public void heroScreenShowsStatsAndCoins()
	{
		play.start(0);
		gameState.Instance.coins = 90;
		string shown = play.run(toHeroScreen + "show");
		Assert.Equal(640f, Camera.main.transform.position.x);
		Assert.Contains("text \"12\" at 220,760", shown);	// hearts: 10 + Vitality 2
		Assert.Contains("text \"3\" at 420,760", shown);	// attack: 2 + Sharp Blades 1
		Assert.Contains("text \"90\" at 320,880", shown);
		Assert.Contains("text \"1\" at 420,570", shown);	// Dirty Punch's level
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void skillPanelShowsTheSkillAndClosesOnATapElsewhere()
	{
		play.start(0);
		string shown = play.run(toHeroScreen + "tap 390 600;wait 0.5;show");
		Assert.Contains("text \"Dirty Punch [1]\\nEach turn, punch the monsters\\nfor 3% of their hearts,\\nwith 4% chance to stun.\" at 320,420", shown);
		Assert.Contains("text \"50\" at 200,350", shown);
		Assert.Equal("actionBarIconPressed", GameObject.Find("dirtyPunch").GetComponent<gui_menuSkill>().sprBorder.spriteName);
		play.run("tap 600 900;wait 0.5");
		Assert.False(panel().gameObject.activeSelf);
		Assert.Equal("actionBarIcon", GameObject.Find("dirtyPunch").GetComponent<gui_menuSkill>().sprBorder.spriteName);
		// A second tap on the same skill opens the panel again after a tap elsewhere closed it.
		Assert.Contains("text \"Dirty Punch [1]\\nEach turn", play.run("tap 390 600;wait 0.5;show"));	// and it opens again
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void upgradeTakesTheCostAndIsKeptAfterARestart()
	{
		play.start(0);
		gameState.Instance.coins = 100;
		// Taps Evasion, then upgrade: the first level costs 40, so 100 coins leave 60, and the
		// panel moves on to level 2 and the next cost, 80.
		string shown = play.run(toHeroScreen + "tap 110 600;wait 0.5;tap 180 280;wait 1;show");
		Assert.Contains("text \"Evasion [2]\\n10% chance to dodge\\na monster's blow.\" at 320,420", shown);
		Assert.Contains("text \"80\" at 200,350", shown);	// the next level's cost
		Assert.Contains("text \"60\" at 320,880", shown);
		Assert.Contains("text \"2\" at 140,570", shown);

		// without enough coins: the message, and nothing changes
		shown = play.run("tap 180 280;wait 1;show");
		Assert.Contains("text \"Not enougth \\n coins.\"", shown);
		Assert.Equal(60, gameState.Instance.coins);

		// Keeping the prefs path across play.start makes startState read back the file saved
		// before the restart, so level, chance, cost and coins come from storage.
		string prefs = Host.playerPrefsPath;
		play.start(0);
		Host.playerPrefsPath = prefs;
		gameState.Instance.startState();
		skillRes s = gameState.Instance.playerHero.skills["evasion"];
		Assert.Equal(new[] { 2, 10, 80, 60 }, new[] { s.level, s.chance, s.cost, gameState.Instance.coins });

		// the last level: the max-level label instead of the button
		gameState.Instance.coins = 200;
		// Two more upgrades cost 80 and 120, and 200 coins go to exactly 0 at level 4.
		shown = play.run(toHeroScreen + "tap 110 600;wait 0.5;tap 180 280;wait 1;tap 180 280;wait 1;show");
		Assert.Contains("Evasion [4]\\n20% chance", shown);
		Assert.Contains("text \"Max level\"", shown);
		Assert.DoesNotContain("button upgrade", shown);
		Assert.Equal(0, gameState.Instance.coins);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void mapShowsTheDeepestDungeon()
	{
		play.start(1);
		PlayerPrefs.SetInt("dungeonLevel", 7);
		Host.LoadLevel(1);
		Assert.Contains("text \"Dungeon: 7\" at 320,700", play.run("wait 0.1;show"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void firstStartGoesThroughTheTutorial()
	{
		play.start(0);
		string shown = play.run(toHeroScreen + "tap 320 120;wait 1;show");
		Assert.Contains("text \"Tap a tile to open it.", shown);
		// Four taps, each with 0.7 s to move on, step through the tutorial pages. The coins it
		// offers are not given until the last tap.
		shown = play.run("tap 440 480;wait 0.7;tap 440 480;wait 0.7;tap 440 480;wait 0.7;tap 440 480;wait 0.7;show");
		Assert.Contains("text \"Here are 150 coins", shown);
		Assert.Equal(0, gameState.Instance.coins);
		play.run("tap 440 480");
		Assert.Equal(new List<int> { 2 }, untilDungeon());
		gameState g = gameState.Instance;
		// The run starts with the tutorial's 150 coins, firstTime cleared, dungeon 1, and the hero
		// screen's 12 hearts and attack 3.
		Assert.Equal(new[] { 150, 0, 1, 12, 3 }, new[] { g.coins, PlayerPrefs.GetInt("firstTime", 1), g.tempDungeonNum, g.hp, g.str });
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void laterStartsGoStraightToTheDungeon()
	{
		play.start(1);
		// firstTime 0 skips the tutorial. The tap then starts the run at startDungeon, here 10,
		// and resets monstersKilled from 5 to 0.
		PlayerPrefs.SetInt("firstTime", 0);
		PlayerPrefs.SetInt("startDungeon", 10);
		gameState.Instance.monstersKilled = 5;
		Host.LoadLevel(1);
		play.run("wait 0.5;tap 320 300");
		Assert.Equal(new List<int> { 2 }, untilDungeon());
		Assert.Equal(new[] { 10, 0 }, new[] { gameState.Instance.tempDungeonNum, gameState.Instance.monstersKilled });
		Assert.Empty(Host.errors);
	}
}
