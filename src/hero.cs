using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The hero in the dungeon: animations, hit sounds and the ids of its skills.
/// </summary>
public class hero : MonoBehaviour {

	public enum ANIMTYPE {
		_Idle,
		_Attack,
		_Hurt,
		_Parish
	}

	public Transform selfTransform;
	public bool perished = false;
	public string[] hitSoundIDS;								// res.music keys
	public string skill1ID;										// playerHero.skills keys
	public string skill3ID;

	public IEnumerator PlayAnim(ANIMTYPE type) {
		throw new NotImplementedException();
	}

	public IEnumerator blink(Color color, float time) {
		throw new NotImplementedException();
	}

	public IEnumerator firstStrikeBoost() {
		throw new NotImplementedException();
	}

	public IEnumerator powerBoost() {
		throw new NotImplementedException();
	}
}
