/*
 * Fishing pole tile object: while its tile is open it plays its animation at random intervals, and
 * a click pauses the game, opens the fishing mini-game and frees the tile.
 */
using UnityEngine;
using System.Collections;

public class fishPole : baseObject {
	[SerializeField] private tk2dAnimatedSprite spr = null;
	public bool isPressed = false;
	
	public override IEnumerator clicked () {
		// isPressed makes the pole start the mini-game only once, even if clicked again before it
		// is destroyed.
		if (isPressed) yield break;
		isPressed = true;
		StartCoroutine( fishMiniGame() );
	}
		
	public override void OnEnable() {
		if (parentTile != null) {
			if (parentTile.opened)
			StartCoroutine(playAnimation());
		}
	}

	private IEnumerator playAnimation() {
	while (true) {
	yield return new WaitForSeconds(Random.Range(1.5f, 5f));
	spr.Play();
	}
	}
		
	private IEnumerator fishMiniGame() {
		yield return 0;
		Messenger.Broadcast<bool>("gamePaused", true);
		Instantiate(res.menus["miniGame_fish"], new Vector3(0,0,2), Quaternion.identity);
		parentTile.filled = false;
		parentTile._contains = cellTile.CONTAINS.nothing;
		
		playerManager.use.openTilesList.Add(parentTile);
		
		Destroy (gameObject);
	}
}
