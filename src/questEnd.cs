using UnityEngine;
using System;

/// <summary>
/// The menu that shows a quest's (or the dungeon's) reward.
/// </summary>
public class questEnd : MonoBehaviour {

	public void INI(int hp, int money, int swords, string title) {
		throw new NotImplementedException();
	}
}
