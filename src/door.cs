using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The door of the arena's reward chest.
/// </summary>
public class door : MonoBehaviour {

	public IEnumerator closeDoor() {
		throw new NotImplementedException();
	}

	public IEnumerator openDoor() {
		throw new NotImplementedException();
	}
}
