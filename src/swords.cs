/*
 * Sword pickup on a tile. Enabling starts its idle and sprite animations. A click plays the glow,
 * shows sword bubbles and a "+ 1" label, plays the unsheathe sound and adds one to base attack.
 * The pickup then frees its tile, marks it non-consumable, adds it to the player's open tiles and
 * destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class swords : baseObject{
	// Use this for initialization
	void Start () {
	}

	public override void OnEnable(){
		base.OnEnable();
		StartCoroutine(animHandle());
		StartCoroutine(spriteAnimHandle());
	}
	
	public override IEnumerator clicked () {
		yield return StartCoroutine(animClickGlow());

		guiController.use.StartCoroutine(guiController.use.createBubles(guiController.valTYPE.swords, gameObject.transform.position));
		
		dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["sword-unsheathe"]));
		dungeonManager.use.baseAt ++;
		guiController.use.createLootInfo(1, "swords", gameObject.transform.position, "+ ");

		parentTile._contains = cellTile.CONTAINS.nothing;
		parentTile.filled = false;
		parentTile.consumable = false;
		playerManager.use.openTilesList.Add(parentTile);
		Destroy(gameObject);
		yield return null;
	}
}
