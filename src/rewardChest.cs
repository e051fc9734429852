using UnityEngine;
using System;

/// <summary>
/// The arena's reward chest and the door in front of it.
/// </summary>
public class rewardChest : MonoBehaviour {
	public door scriptDoor;

	public void AddDoors() {
		throw new NotImplementedException();
	}
}
