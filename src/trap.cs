/*
 * Trap that fires on its own when enabled. After 0.1 s it frees its tile, pauses, plays the shade
 * sound and spawns a skull effect. It then takes hearts scaled by depth, counts the fall and
 * unpauses. Clicking does nothing.
 */
using UnityEngine;
using System.Collections;

public class trap : baseObject{



	public void activatedFunc(){
	
	}
	
	// Use this for initialization
	void Start () {
	
	}

	public override void OnEnable(){
		StartCoroutine(coEnable());
	}

	IEnumerator coEnable()
	{
		yield return new WaitForSeconds(0.1f);
		parentTile._contains = cellTile.CONTAINS.nothing;
		parentTile.filled = false;

		Messenger.Broadcast<bool>("gamePaused", true);


		dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["shade"]));
		Instantiate(res.fxs["skull"], new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -9), Quaternion.identity);
		// Example: depth 7 gives 1 + floor(1.75) = 2 hearts lost.
		int val = 1 + Mathf.FloorToInt(gameState.Instance.tempDungeonNum * 0.25f);
		dungeonManager.use.heartAmount -= val;
		gameState.Instance.trapsFallen += 1;

		Messenger.Broadcast<bool>("gamePaused", false);
	}	
	
	public override IEnumerator clicked () {
		yield return 0;
	}
}
