using UnityEngine;
using System;

/// <summary>
/// The small "+ amount" sign that rises from picked-up loot.
/// </summary>
public class lootInformerController : MonoBehaviour {

	public void INI(string spriteID, int amount, tk2dSpriteCollectionData collection, string prefix) {
		throw new NotImplementedException();
	}
}
