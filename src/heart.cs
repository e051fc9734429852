using UnityEngine;
using System.Collections;

/// <summary>
/// A heart on a tile: a tap gives hearts, more on deeper dungeons.
/// </summary>
public class heart : baseObject {

	public override void OnEnable() {
		base.OnEnable();
		StartCoroutine(animHandle());
	}

	public override IEnumerator clicked() {
		yield return StartCoroutine(animClickGlow());

		// as the slot's heart: dungeon 5 gives 2 * ceil(1.25) = 4 hearts
		int amount = 2 * Mathf.CeilToInt(gameState.Instance.tempDungeonNum * 0.25f);
		dungeonManager.use.heartAmount += amount;
		guiController.use.StartCoroutine(guiController.use.createBubles(guiController.valTYPE.hearts, gameObject.transform.position));
		guiController.use.createLootInfo(amount, "hearts", gameObject.transform.position, "+ ");

		parentTile._contains = cellTile.CONTAINS.nothing;
		parentTile.filled = false;
		parentTile.consumable = false;
		playerManager.use.openTilesList.Add(parentTile);
		Destroy(gameObject);
	}
}
