using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Fights between the hero and a monster.
/// </summary>
public class battleManager : MonoBehaviour {
	public static battleManager use;

	public bool isAttack = false;

	void Awake() {
		use = this;
	}

	public IEnumerator attackPerform(monster m) {
		throw new NotImplementedException();
	}

	public int calculateDamageToHero(int damage) {
		throw new NotImplementedException();
	}
}
