/*
 * Drives the main menu (level 0) through play.start, whose callback writes the saved progress
 * after Host.Reset and before Program.Start, and through play.run, whose tap, wait and show lines
 * return what the screen prints. Each test then checks that output by text and screen position,
 * along with the game's singletons, PlayerPrefs and what the host recorded: sounds played, URLs
 * opened, quit calls and errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class mainMenuTests
{
	/// <summary>
	/// Saves gameCounts together with gameState's current verNum. It is called only from the
	/// callbacks of play.start or play.dungeon, so both values are in place before the game reads
	/// them.
	/// </summary>
	static void saved(int gameCounts)
	{
		PlayerPrefs.SetFloat("verNum", gameState.Instance.verNum);
		PlayerPrefs.SetInt("gameCounts", gameCounts);
	}

	[Fact]
	public void opensWithTheSavedProgress()
	{
		play.start(0, () => {
			saved(0);
			PlayerPrefs.SetString("userID", "ann");
			PlayerPrefs.SetInt("dungeonLevel", 7);
			PlayerPrefs.SetInt("monstersKilledNum", 42);
			PlayerPrefs.SetInt("chestOpenedNum", 3);
		});
		// A tap on the music button's spot one second in leaves the sound on, while the same tap
		// three seconds in (musicButtonMutesAndUnmutes) mutes it.
		play.run("wait 1;tap 80 80");
		Assert.False(soundManager.Instance.mute);
		string shown = play.run("wait 2;show");
		Assert.Contains("text \"^1Welcome back,\\n^0ann\" at 320,880", shown);
		Assert.Contains("text \"7\" at 160,760", shown);
		Assert.Contains("text \"42\" at 320,760", shown);
		Assert.Contains("text \"3/100\" at 480,760", shown);
		Assert.Contains("text \"Free 1.2v\" at 560,40", shown);
		Assert.Equal("sounds/menu", soundManager.Instance._audioSorce.clip.name);
		Assert.Contains("sounds/menu", Host.played);
		// play.start sets the platform to LinuxPlayer, where no exit button is shown; on iPhone
		// the spot 560,880 quits.
		Assert.DoesNotContain("button exit", shown);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void musicButtonMutesAndUnmutes()
	{
		play.start(0);
		tk2dBaseSprite icon = GameObject.Find("buttons/music/border/icon").GetComponent<tk2dBaseSprite>();
		play.run("wait 3;tap 80 80;wait 1");
		Assert.True(soundManager.Instance.mute);
		Assert.Equal("musicOff", icon.spriteName);
		// Clearing the record lets the last assert show that unmuting plays no sound.
		Host.played.Clear();
		play.run("tap 80 80;wait 1");
		Assert.False(soundManager.Instance.mute);
		Assert.Equal("musicOn", icon.spriteName);
		Assert.Empty(Host.played);
	}

	[Fact]
	public void eraseProfileResetsTheProgressAndCloses()
	{
		play.start(0, () => {
			PlayerPrefs.SetInt("dungeonLevel", 9);
			PlayerPrefs.SetInt("coins", 500);
		});
		// The tap at 320,380 opens the erase prompt, and gameState stays paused while it is up.
		play.run("wait 3;tap 320 380;wait 1");
		Assert.True(gameState.Instance.isGamePaused);
		// Confirming at 200,380 resets dungeonLevel to 1 and coins to 0, then closes the prompt
		// and unpauses.
		play.run("tap 200 380;wait 1");
		string shown = play.run("show");
		Assert.Contains("text \"1\" at 160,760", shown);
		Assert.DoesNotContain("Erase your profile", shown);
		Assert.Equal(0, gameState.Instance.coins);
		// The default of 1 lets this pass whether the key was deleted or saved as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("dungeonLevel", 1));
		Assert.False(gameState.Instance.isGamePaused);

		play.run("tap 320 380;wait 1");
		Assert.Contains("Erase your profile", play.run("show"));
		// The other button, at 440,380, only closes the prompt; the test checks just that it is
		// gone and the game is unpaused.
		play.run("tap 440 380;wait 1");
		Assert.DoesNotContain("Erase your profile", play.run("show"));
		Assert.False(gameState.Instance.isGamePaused);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void twitterAndFacebookOpenTheirPages()
	{
		play.start(0);
		play.run("wait 3;tap 200 80;wait 1;tap 320 80;wait 1");
		// The URLs are recorded in tap order: 200,80 first, then 320,80.
		Assert.Equal(2, Host.openedURLs.Count);
		Assert.Contains("twitter.com", Host.openedURLs[0]);
		Assert.Contains("facebook.com", Host.openedURLs[1]);
	}

	[Fact]
	public void onIPhoneExitQuitsAndTheUpgradeFollowsTheStore()
	{
		// play.start sets LinuxPlayer before it calls the callback, so the platform can only be
		// overridden from inside it.
		play.start(0, () => Host.platform = RuntimePlatform.IPhonePlayer);
		string shown = play.run("wait 3;show");
		Assert.Contains("text \"Free 1.2v\"", shown);
		Assert.Contains("button upgrade", shown);
		Assert.DoesNotContain("button facebook ", shown);
		play.run("tap 560 880;wait 1");
		Assert.True(Host.quitCalled);

		// The finally sets the purchase back to false, so tests that run later see no full
		// version.
		Store.SetPurchased("full_version", true);
		try
		{
			play.start(0, () => Host.platform = RuntimePlatform.IPhonePlayer);
			shown = play.run("wait 3;show");
			Assert.Contains("text \"Full 1.2v\"", shown);
			Assert.DoesNotContain("button upgrade", shown);
		}
		finally
		{
			Store.SetPurchased("full_version", false);
		}
	}

	[Fact]
	public void ratePromptsFollowTheGamesPlayedAndTheNetwork()
	{
		play.start(0, () => saved(30));
		Assert.Contains("Please rate it", play.run("wait 3;show"));
		// Declining at 440,280 saves dontAskRate as 1 and hands over to the screen with the hero
		// button.
		play.run("wait 2;tap 440 280;wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("dontAskRate", 0));
		string shown = play.run("show");
		Assert.DoesNotContain("Please rate it", shown);
		Assert.Contains("button hero at 320,520", shown);
		// Host.Reset clears the prefs path, so it is kept and put back, and the game restarts on
		// the same saved file; gameCounts is set to 30 again so that only dontAskRate can explain
		// the missing prompt.
		string prefs = Host.playerPrefsPath;
		Host.Reset();
		Host.playerPrefsPath = prefs;
		PlayerPrefs.SetInt("gameCounts", 30);
		Program.Start(0);
		Assert.DoesNotContain("Please rate it", play.run("wait 3;show"));

		// Even with 30 games played, no rate prompt appears when the host reports no internet.
		play.start(0, () => { saved(30); Host.internetReachable = false; });
		Assert.DoesNotContain("Please rate it", play.run("wait 3;show"));

		// Five games played brings up the Facebook prompt, which the tap at 200,280 closes.
		play.start(0, () => saved(5));
		Assert.Contains("Like us on Facebook", play.run("wait 3;show"));
		shown = play.run("wait 2;tap 200 280;wait 1;show");
		Assert.DoesNotContain("Like us on Facebook", shown);
		Assert.Contains("button hero at 320,520", shown);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void aRunStartedCountsAsAGamePlayed()
	{
		// Starting a run raises gameCounts from 4 to 5, the same count that showed the Facebook
		// prompt above.
		play.dungeon(1, 1, () => saved(4));
		Assert.Equal(5, PlayerPrefs.GetInt("gameCounts", 0));
		Assert.Contains("Like us on Facebook", play.run("show"));
	}
}
