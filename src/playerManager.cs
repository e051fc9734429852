using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's side of the dungeon: the tile the hero is on and the opened tiles that hold nothing.
/// </summary>
public class playerManager : MonoBehaviour {
	public static playerManager use;

	public cellTile currentTile;
	public List<cellTile> openTilesList = new List<cellTile>();

	void Awake() {
		use = this;
	}
}
