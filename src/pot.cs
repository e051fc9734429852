using UnityEngine;
using System.Collections;

/// <summary>
/// A pot on a tile: a tap breaks it in a puff of dust and frees the tile.
/// </summary>
public class pot : baseObject {

	public override IEnumerator clicked() {
		yield return 0;
		dungeonManager.use.dustEffectPool.Spawn(new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -8), Quaternion.identity);
		parentTile.filled = false;
		playerManager.use.openTilesList.Add(parentTile);
		Destroy(gameObject);
	}
}
