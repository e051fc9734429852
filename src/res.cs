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
	public static Dictionary<string, item_loot> items_loot = loadItems("items_loot");
	public static Dictionary<string, miniAchievement> ma_description = new Dictionary<string, miniAchievement>();
	public static Dictionary<string, facebookHeroRes> facebookHero_dict = new Dictionary<string, facebookHeroRes>();

	/// <summary>
	/// The loot table, Assets/Resources/<name>.txt: one item a line, by its name.
	/// </summary>
	static Dictionary<string, item_loot> loadItems(string name) {
		Dictionary<string, item_loot> items = new Dictionary<string, item_loot>();
		foreach (string line in ((TextAsset)Resources.Load(name, typeof(TextAsset))).text.Split('\n')) {
			string[] f = line.Trim().Split('|');
			if (line.StartsWith("#") || f.Length < 11) continue;
			items[f[0]] = new item_loot(f[0], f[1], f[2].Replace("\\n", "\n"), f[3], f[4], bool.Parse(f[5]), int.Parse(f[6]), f[7], f[8], int.Parse(f[9]), int.Parse(f[10]));
		}
		return items;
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
