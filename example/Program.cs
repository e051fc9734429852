// The host's part: builds level n from levels/<n>.txt when the game loads it, starts at level 0 (or
// the level given as the first argument), steps frames, takes taps from standard input and prints
// what is on screen.
//   tap X Y   a tap at screen pixel X,Y (origin bottom-left, screen 640 x 960)
//   wait S    S seconds of game time
//   seed N    seeds Random
//   show      one line per active text mesh and per active collider, at its screen position
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Start(args.Length > 0 ? int.Parse(args[0]) : 0);
		Run(Console.In, Console.Out);
		return 0;
	}

	/// <summary>Hooks the level files to the engine and loads the first level.</summary>
	public static void Start(int level)
	{
		Host.levelLoader = n => Host.BuildLevel(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "levels", n + ".txt")));
		Host.LoadLevel(level);
		Host.Step();
	}

	/// <summary>Carries out the input lines until their end.</summary>
	public static void Run(TextReader input, TextWriter output)
	{
		string line;
		while ((line = input.ReadLine()) != null)
			Do(line, output);
	}

	public static void Do(string line, TextWriter output)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
			return;
		float x, y;
		int n;
		if (w[0] == "tap" && w.Length == 3 && number(w[1], out x) && number(w[2], out y))
			Host.Tap(x, y);
		else if (w[0] == "wait" && w.Length == 2 && number(w[1], out x))
			Host.Wait(x);
		else if (w[0] == "seed" && w.Length == 2 && int.TryParse(w[1], out n))
			UnityEngine.Random.seed = n;
		else if (w[0] == "show" && w.Length == 1)
			output.Write(Show());
		else
			output.WriteLine("cannot read: " + line);
	}

	/// <summary>What is on screen: active text meshes, then active colliders, at their screen positions under Camera.main.</summary>
	public static string Show()
	{
		var s = new StringWriter();
		Vector3 cam = Camera.main != null ? Camera.main.transform.position : Vector3.zero;
		foreach (tk2dTextMesh t in Host.FindAll<tk2dTextMesh>())
			s.WriteLine("text \"" + (t.shownText ?? "").Replace("\n", "\\n") + "\" at " + at(t.transform.position - cam));
		foreach (Collider c in Host.FindAll<Collider>())
		{
			Vector3 p = c.transform.position - cam;
			BoxCollider box = c as BoxCollider;
			if (box != null)
				p += box.center;
			s.WriteLine("button " + c.name + " at " + at(p));
		}
		return s.ToString();
	}

	static string at(Vector3 p)
	{
		return Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y);
	}

	static bool number(string s, out float v)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
	}
}
