/*
 * Opens a gate: after the gate sound it dips by an offset of -30, then slides 200 vertically while
 * fading out from 0.35 s in, and is destroyed once the fade ends at about 0.65 s.
 */
using UnityEngine;
using System.Collections;

public class gates : baseObject {

	public IEnumerator openGate() {
	Transform selfTransform = transform;
	tk2dSprite gateSprite = selfTransform.Find("gatesprite").GetComponent<tk2dSprite>();
	dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["Vorota_open"]));
	yield return StartCoroutine(tween.use.SlideOffSet(selfTransform, -30f, 0.15f, tween.SIDE.VERT));
	StartCoroutine(tween.use.SlideOffSet(selfTransform, 200f, 0.5f, tween.SIDE.VERT));
	yield return new WaitForSeconds(0.2f);
	yield return StartCoroutine(tween.use.alpha(gateSprite, 0f, 0.3f));
	
	Destroy(gameObject);
	}
}
