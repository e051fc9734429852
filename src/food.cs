/*
 * Food pickup on a tile: a click plays the glow animation, shows a food gain of 3 to 6, clears the
 * tile's contents and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class food : baseObject {
	
	// Use this for initialization
	
	void Start () {
	}
	
	public override void OnEnable() {
		base.OnEnable();
		StartCoroutine(animHandle());
	}
	
	public override IEnumerator clicked() {
		// isClicked lets only the first click through while the glow plays.
		if (isClicked) yield break;
		isClicked = true;
		
		yield return StartCoroutine(animClickGlow());

		int amount = Random.Range(3,7);
		guiController.use.StartCoroutine(guiController.use.createBubles(guiController.valTYPE.food, gameObject.transform.position));
		guiController.use.createLootInfo(amount, "food", gameObject.transform.position, "+ ");
		parentTile._contains = cellTile.CONTAINS.nothing;
		parentTile.filled = false;
		parentTile.consumable = false;
		Destroy(gameObject);
	}
}
