using UnityEngine;
using System.Collections;

/// <summary>
/// The arena's reward chest and the door in front of it: once the door is open, a tap on the
/// chest gives its gold and leads back to the dungeon.
/// </summary>
public class rewardChest : chest {
	public door scriptDoor;

	/// <summary>
	/// The door shows in front of the chest (still open: showArena closes it).
	/// </summary>
	public void AddDoors() {
		scriptDoor.gameObject.SetActive(true);
	}

	public override IEnumerator clicked() {
		if (isClicked || scriptDoor.isClosed) yield break;
		isClicked = true;
		yield return StartCoroutine(animClickGlow());
		Vector3 pos = transform.position;
		dungeonManager.use.chestEffectPool.Spawn(new Vector3(pos.x, pos.y, -8), Quaternion.identity);
		int gold = 5 * gameState.Instance.tempDungeonNum;
		guiController.use.createCurrencyInformer(gold, "coins");
		guiController.use.createLootInfo(gold, "coins", pos, "+ ");
		gameState.Instance.chestOpenedNum++;
		gameState.Instance.masterArena++;
		yield return new WaitForSeconds(1f);
		yield return dungeonManager.use.StartCoroutine(dungeonManager.use.quitArena());
	}
}
