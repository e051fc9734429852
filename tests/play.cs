// Drives the game through the example host, as a player would: each test starts a level with its
// own saved progress and feeds the host's input lines.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class play
{
	/// <summary>Starts level n afresh with a saved progress of its own, empty but for what before saves.</summary>
	public static void start(int level, Action before = null)
	{
		Host.Reset();
		Host.playerPrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		Host.platform = RuntimePlatform.LinuxPlayer;
		Host.internetReachable = true;
		if (before != null)
			before();
		Program.Start(level);
	}

	/// <summary>
	/// Starts a run as a returning player does: the main menu, the hero screen and its start
	/// button, with Random seeded; the first dungeon is number dungeon. Returns once the dungeon
	/// has started.
	/// </summary>
	public static void dungeon(int dungeon, int seed, Action before = null)
	{
		start(0, () => {
			PlayerPrefs.SetInt("firstTime", 0);
			PlayerPrefs.SetInt("startDungeon", dungeon);
			if (before != null)
				before();
		});
		run("wait 3;tap 320 520;wait 1");
		UnityEngine.Random.seed = seed;
		run("tap 320 120;wait 2.5");
	}

	/// <summary>Carries out the host's input lines and returns what they printed.</summary>
	public static string run(string lines)
	{
		StringWriter w = new StringWriter();
		Program.Run(new StringReader(lines.Replace(';', '\n')), w);
		return w.ToString();
	}
}
