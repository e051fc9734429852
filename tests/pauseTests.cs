// The pause menu of the dungeon (continue, music, end and its exit prompt), the key notice as a
// baseMenu, and the main menu's glowing glass.
using UnityEngine;
using Xunit;

public class pauseTests
{
	[Fact]
	public void pauseStopsTapsOnTilesAndContinueResumesThem()
	{
		play.dungeon(1, 3);
		// Picks a passable, closed, unblocked and empty tile, so that a tap while unpaused opens
		// it.
		cellTile t = dungeonManager.use.TileList.Find(c => c.passible && !c.opened && !c.blocked && !c.filled);
		Vector3 p = t.selfObject.transform.position;
		string tapTile = "tap " + p.x + " " + p.y + ";wait 0.5";
		// The tap at 50,50 pauses the run; the continue button then sits at 320,600.
		Assert.Contains("button continue at 320,600", play.run("tap 50 50;wait 0.5;show"));
		play.run(tapTile);
		Assert.False(t.opened);
		// Once the run resumes, continue moves to 320,1560, and taps reach the tiles again.
		Assert.Contains("button continue at 320,1560", play.run("tap 320 600;wait 0.5;show"));
		play.run(tapTile);
		Assert.True(t.opened);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void musicFromThePauseMenuMutesAndUnmutes()
	{
		play.dungeon(1, 3);
		play.run("tap 50 50;wait 0.5;tap 320 480;wait 0.5");
		tk2dBaseSprite icon = GameObject.Find("pauseMenu").GetComponent<pauseMenu>().musicBtn.selfSprite;
		Assert.True(soundManager.Instance._audioSorce.mute);
		Assert.Equal("musicOff", icon.spriteName);
		Host.played.Clear();
		play.run("wait 0.5;tap 320 480;wait 0.5");
		// Turning the music back on from the pause menu plays no click.
		Assert.DoesNotContain("sounds/clik", Host.played);
		Assert.False(soundManager.Instance._audioSorce.mute);
		Assert.Equal("musicOn", icon.spriteName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void endAsksAndOnlyYesLeavesTheRun()
	{
		play.dungeon(1, 3);
		string prompt = play.run("tap 50 50;wait 0.5;tap 320 360;wait 0.5;show");
		Assert.Contains("button yes at 200,520", prompt);
		Assert.Contains("button no at 440,520", prompt);
		// Tapping continue's spot while the end prompt is open keeps the run paused.
		play.run("tap 320 600;wait 0.5");
		Assert.True(dungeonManager.isGamePaused);
		// "No" closes the prompt but leaves the pause menu, so a second tap on continue is needed
		// to resume.
		play.run("tap 440 520;wait 0.5");
		Assert.Null(GameObject.Find("notifyMenu_messageExitGame"));
		Assert.True(dungeonManager.isGamePaused);
		play.run("tap 320 600;wait 0.5");
		Assert.False(dungeonManager.isGamePaused);

		// "Yes" loads level 0, the main menu.
		play.run("tap 50 50;wait 0.5;tap 320 360;wait 0.5;tap 200 520;wait 0.5");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Contains("button hero at 320,520", play.run("wait 3;show"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void theKeyNoticeSlidesInPausesAndClosesUnpaused()
	{
		play.dungeon(1, 3);
		Vector3 e = dungeonManager.use.exitCellTemp.container.transform.position;
		// Tapping the exit tile brings up the key notice, which is still sliding in at first and
		// rests at y 580 after 0.2 seconds.
		play.run("tap " + e.x + " " + e.y);
		Transform panel = GameObject.Find("keyNoteMenu").transform;
		Assert.InRange(panel.position.y, 600f, 1080f);
		play.run("wait 0.2");
		Assert.Equal(580f, panel.position.y);
		Assert.True(dungeonManager.isGamePaused && gameState.Instance.isGamePaused);
		play.run("tap 320 520");
		float top = 0;
		// Steps one frame at a time, at most 30 frames, and keeps the highest y until the notice
		// is destroyed. Unity's equality makes a destroyed Transform compare equal to null.
		for (int i = 0; i < 30 && panel != null; i++, Host.Step())
			top = Mathf.Max(top, panel.position.y);
		Assert.True(panel == null);
		// Checks that the notice slides back up above 600 before it is removed, and that both
		// pause flags are cleared.
		Assert.InRange(top, 600f, 1080f);
		Assert.False(dungeonManager.isGamePaused || gameState.Instance.isGamePaused);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void theMainMenuGlassGlowsPieceByPiece()
	{
		play.start(0);
		tk2dSprite[] pieces = GameObject.Find("glass").GetComponent<glass_glow>().glowSprites;
		bool[] lit = new bool[2];
		// Runs 300 frames, and each of the two glow sprites must pass an alpha of 0.5 at some
		// point.
		for (int i = 0; i < 300; i++, Host.Step())
			for (int j = 0; j < 2; j++)
				lit[j] |= pieces[j].color.a > 0.5f;
		Assert.True(lit[0] && lit[1]);
		Assert.Empty(Host.errors);
	}
}
