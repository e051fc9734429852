using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class glass_glow : MonoBehaviour {

	public tk2dSprite[] glowSprites = new tk2dSprite[1];

	void Awake(){
	}

	// Use this for initialization
	IEnumerator Start () {
		glowSprites = GetComponentsInChildren<tk2dSprite>();

		foreach(tk2dSprite spr in glowSprites){
			spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, 0f);
		}

		// lastNum starts at -1 so the first pass lights sprite 0 without rerolling.
		int pieceNum = 0;
		int lastNum = -1;
		float timer = 0f;
		while(true){
			// When the pick repeats the last one, rerolls in a loop without yielding until a
			// different sprite comes up; a single sprite glows again and again.
			if(pieceNum == lastNum && glowSprites.Length > 1){
				pieceNum = Random.Range(0, glowSprites.Length);
			}else{
				lastNum = pieceNum;
				timer = Random.Range(0.5f, 2);
				yield return StartCoroutine(tween.use.alpha(glowSprites[pieceNum], 0.7f, timer));
				// Fades out without waiting, so the next sprite can start glowing while this one
				// fades.
				StartCoroutine(tween.use.alpha(glowSprites[pieceNum], 0f, timer));
			}
		}
	}	
}
