/*
 * Despawns a visual effect after a delay: each enable restarts a timer of t seconds, after which
 * the object is destroyed outright or returned to the dungeon manager pool matching its type.
 */
using UnityEngine;
using System.Collections;

public class effectHandler : MonoBehaviour {
	public bool rawDelete = false;
	
	public enum TYPE {
		none,
		dustEffect,
		bloodSplatEffect,
		poofEffect,
		chestEffect,
		levelUp,
		crusaderStrike
	}
	
	public TYPE _type = TYPE.none;
	
	public float t = 1.0f;
	
	void OnEnable() {
		// fix for unexpected bug
		gameObject.layer = 13;
		StartCoroutine(act());
	}
	
	void OnDisable() {
	}
	
	private IEnumerator act() {
		yield return new WaitForSeconds(t);
		// rawDelete overrides _type, so a pooled effect flagged here is destroyed instead of
		// reused.
		if (rawDelete) { Destroy(gameObject); yield break; }
		
		switch (_type) {
			case TYPE.dustEffect: 	dungeonManager.use.dustEffectPool.Destroy(gameObject); break;
			case TYPE.poofEffect:   dungeonManager.use.poofEffectPool.Destroy(gameObject); break;
			case TYPE.bloodSplatEffect: Destroy(this); dungeonManager.use.bloodSplatEffectPool.Destroy(gameObject); break;
			case TYPE.chestEffect:  dungeonManager.use.chestEffectPool.Destroy(gameObject); break;
			case TYPE.levelUp:		Destroy(gameObject); break;
		}
	}
}
