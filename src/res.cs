using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's loaded resources by name: sounds, menus, effects, enemies, loot and descriptions.
/// </summary>
public static class res {
	public static Dictionary<string, AudioClip> music = new Dictionary<string, AudioClip>();
	public static Dictionary<string, GameObject> menus = new Dictionary<string, GameObject>();
	public static Dictionary<string, GameObject> fxs = new Dictionary<string, GameObject>();
	public static Dictionary<string, GameObject> enemies = new Dictionary<string, GameObject>();
	public static Dictionary<string, GameObject> tempObjects = new Dictionary<string, GameObject>();
	public static Dictionary<string, item_loot> items_loot = new Dictionary<string, item_loot>();
	public static Dictionary<string, miniAchievement> ma_description = new Dictionary<string, miniAchievement>();
	public static Dictionary<string, facebookHeroRes> facebookHero_dict = new Dictionary<string, facebookHeroRes>();
}
