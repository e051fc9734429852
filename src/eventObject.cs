/*
 * Clickable object that pulses its sprite, then broadcasts its event name through the messenger
 * and optionally destroys itself.
 */
using UnityEngine;
using System.Collections;

public class eventObject : baseObject {
	public string eventName = "";
	public bool isCoroutine = false;
	public bool isDestroy = true;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(coClick());
	}
		
	public override void OnEnable() {
		base.OnEnable();
		isActive = true;
	}
	
	public override IEnumerator clicked () {
		// Scales to 1.2 over 0.1 s and back to 1 over 0.1 s, so the event fires about 0.2 s after
		// the click.
		yield return StartCoroutine(tween.use.ScaleSprite(selfSprite, 1.2f, 0.1f, tween.OBJSTATE.None));
	yield return StartCoroutine(tween.use.ScaleSprite(selfSprite, 1f   , 0.1f, tween.OBJSTATE.None));
		
		if (isCoroutine) {
			Messenger.CoBroadcast(eventName);
		} else {
			Messenger.Broadcast(eventName);
		}
		if (isDestroy) {
			Destroy(gameObject);	
		}
		yield return true;
	}

}
