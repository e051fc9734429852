using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Base of the objects that lie on the dungeon's tiles (monsters, gold, food, swords, traps, the
/// exit, ...): the tile it lies on, its sprite, and what a click on it does (clicked).
/// </summary>
public class baseObject : MonoBehaviour {
	public cellTile parentTile;
	public tk2dBaseSprite selfSprite;
	public bool isClicked = false;
	public bool isActive = false;

	public virtual void Awake() {
		throw new NotImplementedException();
	}

	public virtual void OnEnable() {
		throw new NotImplementedException();
	}

	public virtual IEnumerator clicked() {
		throw new NotImplementedException();
	}

	public IEnumerator coClick() {
		throw new NotImplementedException();
	}

	// animations

	public IEnumerator animHandle() {
		throw new NotImplementedException();
	}

	public IEnumerator spriteAnimHandle() {
		throw new NotImplementedException();
	}

	public IEnumerator animClickGlow() {
		throw new NotImplementedException();
	}
}
