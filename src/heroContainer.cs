using UnityEngine;
using System;

/// <summary>
/// The hero on the hero screen and its stats.
/// </summary>
public class heroContainer : MonoBehaviour {
	public static heroContainer use;

	void Awake() {
		use = this;
	}

	public void showHero() {
		throw new NotImplementedException();
	}

	public void updateHeroStats() {
		throw new NotImplementedException();
	}
}
