/*
 * Gold pickup on a tile: the first click plays the glow animation, awards coins scaled by dungeon
 * depth, clears the tile and adds it to the player's open tiles before destroying the object.
 */
using UnityEngine;
using System.Collections;

public class gold : baseObject {
	// Use this for initialization
	void Start () {

	}
	
	public override void OnEnable() {
		base.OnEnable();
		StartCoroutine(animHandle());
		StartCoroutine(spriteAnimHandle());
	}
	
	public override IEnumerator clicked() {
		if (isClicked) {yield break;}
		if (isClicked == false) isClicked = true;
		
		yield return StartCoroutine(animClickGlow());
		// make treasure

		
		int coinAmount = 3 + 2 * Mathf.RoundToInt(gameState.Instance.tempDungeonNum*0.3f);
		// The award above is 3 + 2 × round(depth × 0.3); depth 4 gives 3 + 2 × 1 = 5.
		dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["coins_1"]));
		guiController.use.createCurrencyInformer(coinAmount, "coins");
		guiController.use.createLootInfo(coinAmount, "coins", gameObject.transform.position, "+ ");
		parentTile._contains = cellTile.CONTAINS.nothing;
		parentTile.filled = false;
		parentTile.consumable = false;
		playerManager.use.openTilesList.Add(parentTile);
		// remove the mesh
		
		Destroy(gameObject);
	}
}
