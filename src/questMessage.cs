using UnityEngine;
using System;

/// <summary>
/// The menu that tells a new quest, its reward and its picture.
/// </summary>
public class questMessage : MonoBehaviour {

	public void INI(int hp, int money, int swords, string text, string spriteID) {
		throw new NotImplementedException();
	}
}
