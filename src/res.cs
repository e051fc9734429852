using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's loaded resources by name: sounds, menus, effects, enemies, loot and descriptions.
/// The tables of assets load each entry from Assets/Resources/<folder>/<name> the first time it is
/// asked for; a sound with no file is a blank clip of that name.
/// </summary>
public static class res {
	public static table<AudioClip> music = new table<AudioClip>("sounds/");
	public static table<GameObject> menus = new table<GameObject>("menus/");
	public static table<GameObject> fxs = new table<GameObject>("fxs/");
	public static table<GameObject> enemies = new table<GameObject>("enemies/");
	public static table<GameObject> tempObjects = new table<GameObject>("tempObjects/");
	public static Dictionary<string, item_loot> items_loot = data("items_loot", f => new item_loot(f[0], f[1], f[2].Replace("\\n", "\n"), f[3], f[4], bool.Parse(f[5]), int.Parse(f[6]), f[7], f[8], int.Parse(f[9]), int.Parse(f[10])));
	public static Dictionary<string, miniAchievement> ma_description = data("miniAchievements", f => new miniAchievement { id = f[0], name = f[1], price = int.Parse(f[2]) });
	public static Dictionary<string, facebookHeroRes> facebookHero_dict = data("facebookHeroes", f => new facebookHeroRes { picID = f[1] });
	public static Dictionary<string, string[]> monsterBook = data("monsterBook", f => f);	// by descID: name, description

	/// <summary>
	/// The lines of a data file (Assets/Resources/<name>.txt) by their first field; fields are
	/// separated by "|" and lines starting with # are comments.
	/// </summary>
	static Dictionary<string, T> data<T>(string name, System.Func<string[], T> make) {
		Dictionary<string, T> d = new Dictionary<string, T>();
		foreach (string line in ((TextAsset)Resources.Load(name, typeof(TextAsset))).text.Split('\n')) {
			string[] f = line.Trim().Split('|');
			if (f.Length > 1 && !line.StartsWith("#"))
				d[f[0]] = make(f);
		}
		return d;
	}

	public class table<T> : Dictionary<string, T> where T : Object {
		string folder;

		public table(string folder) {
			this.folder = folder;
		}

		public new T this[string name] {
			get {
				T value;
				if (!TryGetValue(name, out value)) {
					value = Resources.Load(folder + name, typeof(T)) as T;
					if (value == null)
						throw new KeyNotFoundException("no resource " + folder + name);
					Add(name, value);
				}
				return value;
			}
		}
	}
}
