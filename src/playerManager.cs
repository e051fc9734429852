using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's side of the dungeon: the tile the hero is on, the opened tiles and the tile clicks.
/// </summary>
public class playerManager : MonoBehaviour {
	public static playerManager use;

	public cellTile currentTile;
	public List<cellTile> openTilesList = new List<cellTile>();

	void Awake() {
		use = this;
	}

	public IEnumerator coTileClick() {
		throw new NotImplementedException();
	}
}
