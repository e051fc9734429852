// Monsters and the end of a run (level 2): revealing, fighting and killing monsters, the spirit's
// shield, the game-over screen and the score post.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class combatTests
{
	/// <summary>
	/// Reads dungeonManager.use on every access, so it always follows the manager of the run set up
	/// last.
	/// </summary>
	static dungeonManager dm { get { return dungeonManager.use; } }

	/// <summary>A run on dungeon n; no dodges, stuns, critical hits or initiative, so each blow lands as dealt.</summary>
	internal static void startRun(int n, int seed)
	{
		play.dungeon(n, seed);
		// A chance of -1 on evasion and dirtyPunch, with zero crit and initiative chances, takes
		// the dice out of a fight. One tap then always costs the monster exactly the hero's
		// attack, 3.
		foreach (string id in new[] { "evasion", "dirtyPunch" }) {
			skillRes s = gameState.Instance.playerHero.skills[id];
			s.chance = -1;
			// The changed skillRes is stored back into skills, so the change holds whether
			// skillRes is a value type or a reference type.
			gameState.Instance.playerHero.skills[id] = s;
		}
		dm.critChance = dm.initiativeChance = 0;
	}

	internal static void tap(GameObject o)
	{
		// The tap command takes an offset from the main camera, not a world position: a tile at x
		// 700 with the camera at 640 is tapped at 60. The one-second wait lets the tap play out.
		Vector3 p = o.transform.position - Camera.main.transform.position;
		play.run("tap " + p.x + " " + p.y + ";wait 1");
	}

	/// <summary>Opens the tile of the first monster of that kind (as if a tile beside it were open), closing the monster book.</summary>
	internal static monster reveal(System.Predicate<monster> kind)
	{
		monster m = dm.allMobs.Find(kind);
		// Making the tile passible stands in for an opened neighbour, so the tap opens it wherever
		// it lies. If no monster matches, Find gives null and this line throws.
		m.parentTile.passible = true;
		tap(m.parentTile.selfObject);
		// The monster book appears only for the first monster of a kind, as the first test checks,
		// so it is closed only when it is there.
		if (GameObject.Find("notifyMenu_monsterBook(Clone)") != null)
			play.run("tap 320 460;wait 0.5");
		return m;
	}

	static List<cellTile> around(cellTile t)
	{
		// The up to eight tiles whose row and column each differ by at most one, the tile itself
		// left out. For example, row 2 column 3 gives rows 1 to 3 by columns 2 to 4, minus itself.
		return dm.TileList.FindAll(n => n != t && System.Math.Abs(n.row - t.row) <= 1 && System.Math.Abs(n.column - t.column) <= 1);
	}

	internal static List<string> damages()
	{
		// Reads shownText rather than text, so only committed numbers count. Several blows within
		// one wait give several entries.
		return Host.FindAll<tk2dTextMesh>().Where(t => t.name == "damageNumText").Select(t => t.shownText).ToList();
	}

	static void clean()
	{
		// Logged errors whose stack trace mentions InventoryCell are left out; any other error
		// fails the test.
		Assert.Empty(Host.errors.FindAll(e => !e.StackTrace.Contains("InventoryCell")));
	}

	[Fact]
	public void aRevealedMonsterShowsItsStatsBlocksAroundItAndOpensTheBookOnce()
	{
		startRun(1, 7);
		monster m = dm.allMobs.Find(x => x.prefixID == "goblin");
		m.parentTile.passible = true;
		tap(m.parentTile.selfObject);
		string shown = play.run("show");
		// A revealed monster is registered in activeMobs under its tile's id.
		Assert.Same(m, dm.activeMobs[m.parentTile.id]);
		Assert.Contains(m.hpT, Host.FindAll<tk2dTextMesh>());
		Assert.Equal(m.hp.ToString(), m.hpT.shownText);
		Assert.Equal(m.attRate.ToString(), m.aT.shownText);
		Assert.Contains("text \"Goblin\" at 320,780", shown);
		Assert.Contains("text \"It guards the tiles around it:\\nnone of them opens while it lives.\" at 320,580", shown);
		Assert.Equal(15, GameObject.Find("picture").transform.GetChild(0).gameObject.layer);
		play.run("tap 320 460;wait 0.5");
		Assert.Null(GameObject.Find("notifyMenu_monsterBook(Clone)"));

		// Every still-closed neighbour must be blocked, and the monster keeps one mark prefab for
		// each of them.
		List<cellTile> closed = around(m.parentTile).FindAll(t => !t.opened);
		Assert.All(closed, t => Assert.True(t.blocked));
		Assert.Equal(closed.Count, m.markPrefabs.Count);
		// Even when made passible, a blocked neighbour does not open on a tap while the monster
		// lives.
		closed[0].passible = true;
		tap(closed[0].selfObject);
		Assert.False(closed[0].opened);

		// A second goblin opens no book, because the book shows once per kind.
		reveal(x => x.prefixID == "goblin" && x != m);
		Assert.Null(GameObject.Find("notifyMenu_monsterBook(Clone)"));
		// A save followed by a reload checks that the seen flag for this description persists.
		gameState.Instance.SavePrefs();
		gameState.Instance.startState();
		Assert.True(gameState.Instance.monsterDescriptionCheck[m.numDescID]);
		clean();
	}

	[Fact]
	public void aTapStrikesTheMonsterAndItStrikesBack()
	{
		startRun(1, 7);
		monster m = reveal(x => x.monsterName == monster.MONSTERNAME.zombieCow);
		int hp = m.hp, hearts = gameState.Instance.hp, moves = 0;
		// moves counts makeMove_en broadcasts, so the test can check that one exchange of blows
		// takes exactly one move.
		Messenger.AddListener("makeMove_en", () => moves++);
		Vector3 p = m.transform.position;
		string shown = play.run("tap " + p.x + " " + p.y + ";wait 0.5;show");
		Assert.Equal(hp - 3, m.hp);
		Assert.Equal(hearts - m.attRate, gameState.Instance.hp);
		Assert.Contains("3", damages());
		Assert.Contains(m.attRate.ToString(), damages());
		Assert.Contains("text \"" + m.hp + "\" at ", shown);
		Assert.Contains("text \"" + gameState.Instance.hp + "\" at 310,160", shown);
		// After another second the exchange is over: one move was counted, and neither the monster
		// nor battleManager is still flagged as attacking.
		play.run("wait 1");
		Assert.Equal(1, moves);
		Assert.False(m.isAttacking || battleManager.use.isAttack);
		clean();
	}

	[Fact]
	public void killingTheLastMonsterDropsTheKeyAndClearsTheDungeon()
	{
		startRun(1, 7);
		// The key holder is a melee monster, so it blocks its neighbours; ranged monsters block
		// nothing, as the archer test shows.
		monster m = reveal(x => x.hasKey && x.weaponType == monster.WEAPONTYPE.melee);
		cellTile tile = m.parentTile;
		List<cellTile> blocked = around(tile).FindAll(t => t.blocked);
		// Removing every other monster from allMobs makes this kill the last one, which clears the
		// dungeon.
		dm.allMobs.RemoveAll(x => x != m);
		// A swordAmount of 99 makes a single tap kill the monster.
		dm.swordAmount = 99;
		int killed = gameState.Instance.monstersKilledNum, hearts = gameState.Instance.hp, coins = gameState.Instance.coins;
		tap(m.gameObject);
		string shown = play.run("wait 0.5;show");
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null, comparing
		// the reference, would not see.
		Assert.True(m == null);
		Assert.NotNull(GameObject.Find("ash(Clone)"));
		Assert.NotEmpty(blocked);
		Assert.All(blocked, t => Assert.False(t.blocked));
		Assert.True(tile._contains == cellTile.CONTAINS.nothing && !tile.filled);
		Assert.Contains(tile, playerManager.use.openTilesList);
		Assert.Equal(1, gameState.Instance.monstersKilled);
		Assert.Equal(killed + 1, gameState.Instance.monstersKilledNum);
		Vector3 at = tile.selfObject.transform.position, key = dm.key.selfTransform.position;
		// The key appears straight above the tile: same x, and less than 50 units higher.
		Assert.True(key.x == at.x && key.y > at.y && key.y < at.y + 50);
		Assert.Contains("text \"Dungeon cleared!\" at 320,700", shown);
		// Tapping the cleared notice closes quest_end and grants either 2 coins or 6 hearts; the
		// assertion accepts either one.
		play.run("tap 320 480;wait 1");
		Assert.Null(GameObject.Find("quest_end(Clone)"));
		Assert.True(gameState.Instance.coins == coins + 2 || gameState.Instance.hp == hearts + 6);
		clean();
	}

	[Fact]
	public void anArcherBlocksNothingAndOpensTheWayWhenItDies()
	{
		startRun(1, 7);
		monster m = reveal(x => x.weaponType == monster.WEAPONTYPE.ranged);
		// The closed tiles that share an edge with the archer, that is, one step away in row or
		// column but not both.
		List<cellTile> side = dm.TileList.FindAll(t => !t.opened && System.Math.Abs(t.row - m.parentTile.row) + System.Math.Abs(t.column - m.parentTile.column) == 1);
		Assert.All(side, t => Assert.False(t.blocked));
		// Before the kill at least one of them cannot be opened by a tap.
		Assert.Contains(side, t => !t.passible);
		dm.swordAmount = 99;
		tap(m.gameObject);
		// After the kill each edge neighbour is passible, unless it holds a biomStop.
		Assert.All(side, t => Assert.True(t.passible || t._contains == cellTile.CONTAINS.biomStop));
		clean();
	}

	[Fact]
	public void monstersHitTheSpiritsShieldUntilItBreaks()
	{
		startRun(1, 7);
		cellTile t = dm.TileList.Find(x => !x.filled && !x.opened);
		// Adding a spirit to an empty closed tile and tapping that tile finds it: allyFind becomes
		// 1, and the spirit lines up at the hero's x.
		t.AddSpirit();
		GameObject spirit = t.container;
		t.passible = true;
		tap(t.selfObject);
		Assert.Equal(1, gameState.Instance.allyFind);
		Assert.Equal(gameState.Instance.hScript.transform.position.x, spirit.transform.position.x);
		monster m = reveal(x => x.monsterName == monster.MONSTERNAME.zombieCow);
		// With 50 hearts the cow lives through four blows of 3.
		m.hp = 50;
		int hearts = gameState.Instance.hp;
		// The three blows back all land on the shield: the hero's hearts do not change, and the
		// spirit is destroyed by the third.
		for (int i = 0; i < 3; i++)
			tap(m.gameObject);
		Assert.Equal(hearts, gameState.Instance.hp);
		Assert.True(spirit == null);
		// Once the shield is broken the cow targets the hero, so the fourth blow costs attRate
		// hearts.
		Assert.Equal(monster.TARGET.hero, m.target);
		tap(m.gameObject);
		Assert.Equal(hearts - m.attRate, gameState.Instance.hp);
		clean();
	}

	/// <summary>A run that ends on dungeon 3 with 5 kills and no trap: the medals Peasant (10) and Lucky (5).</summary>
	static string fallen()
	{
		startRun(3, 7);
		gameState.Instance.monstersKilled = 5;
		// With heartAmount at 0 the run ends, and the three-second wait lets the game-over screen
		// build before show.
		dm.heartAmount = 0;
		return play.run("wait 3;show");
	}

	[Fact]
	public void gameOverShowsTheRunAndReturnSavesIt()
	{
		string shown = fallen();
		int cells = gameState.Instance.cellsOpened, coins = gameState.Instance.coins;
		Assert.Contains("text \"Level reached: 3\" at 320,810", shown);
		Assert.Contains("text \"Monsters killed: 5\" at 320,760", shown);
		Assert.Contains("text \"Fell in trap: 0 times\" at 320,710", shown);
		Assert.Contains("text \"Cells opened: " + cells + "\" at 320,660", shown);
		Assert.Contains("text \"Lucky\" at 140,470", shown);
		Assert.Contains("text \"5\" at 140,440", shown);
		Assert.Contains("text \"Peasant\" at 500,470", shown);
		Assert.False(GameObject.Find("gameOver").transform.Find("cupGold").gameObject.activeSelf);
		Assert.Contains("text \"-Coins earned-\\n^045\" at 470,310", shown);
		// With 12 coins, for example, the total is 3000 + 150 + 120 = 3270.
		Assert.Contains("text \"-Total score-\\n^0" + (3000 + 150 + coins * 10) + "\" at 170,310", shown);

		// Return, tapped at 180,150, goes to the map and writes the run into PlayerPrefs.
		play.run("tap 180 150;wait 2");
		Assert.NotNull(GameObject.Find("map"));
		Assert.Equal(3, PlayerPrefs.GetInt("dungeonLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("startDungeon"));
		Assert.Equal(3, PlayerPrefs.GetInt("lastDungeon"));
		Assert.Equal(coins, PlayerPrefs.GetInt("coins"));
		Assert.Equal(8, PlayerPrefs.GetInt("statueHp"));	// 12 hearts / 2 + 0.65 * 3, up
		Assert.Equal(1, PlayerPrefs.GetInt("statueAt"));	// 3 attack / 4, up
		Assert.Equal(15, PlayerPrefs.GetInt("statueCoins"));
		clean();
	}

	[Fact]
	public void theFacebookButtonPostsTheScore()
	{
		fallen();
		// The same score that the game-over screen shows.
		int score = 3000 + 150 + gameState.Instance.coins * 10;
		string shown = play.run("tap 460 150;wait 0.5;show");
		Assert.Contains("text \"Uploading score...\" at ", shown);
		// The last post holds the score and the number of dungeons survived, with the hero's
		// picture as its image.
		Facebook.Post post = Facebook.instance.posts.Last();
		Assert.Contains(": " + score + "\n I have survived 3 dungeons!", post.message);
		Assert.EndsWith("/assassin.png", post.linkToImage);
		Assert.Contains("text \"Successfully posted!\" at ", play.run("wait 1;show"));
		// Two seconds after the success message the upload menu is gone and the game is no longer
		// paused.
		play.run("wait 2");
		Assert.Null(GameObject.Find("uploadScoreToFacebook"));
		Assert.False(gameState.Instance.isGamePaused);
		clean();
	}
}
