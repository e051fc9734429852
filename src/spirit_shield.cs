using UnityEngine;
using System.Collections;

/// <summary>
/// A spirit found under a tile: it goes to the hero and takes the monsters' blows in the hero's
/// place (monster.Attack takes a life a blow) until its lives run out.
/// </summary>
public class spirit_shield : MonoBehaviour {
	public int lives;

	IEnumerator Start() {
		cellTile tile = GetComponent<baseObject>().parentTile;
		tile.filled = false;
		playerManager.use.openTilesList.Add(tile);
		gameState.Instance.allyFind++;

		Vector3 heroPos = gameState.Instance.hScript.selfTransform.position;
		yield return StartCoroutine(tween.use.moveByTime(transform, new Vector3(heroPos.x, heroPos.y, heroPos.z - 1), 0.3f));
		Messenger.Broadcast<monster.TARGET, GameObject>("switchTarget", monster.TARGET.shield, gameObject);

		while (lives > 0)
			yield return 0;

		// broken: the monsters strike the hero again
		Messenger.Broadcast<monster.TARGET, GameObject>("switchTarget", monster.TARGET.hero, null);
		Destroy(gameObject);
	}
}
