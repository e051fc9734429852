using UnityEngine;
using System.Collections;

/// <summary>
/// The monster pit (cellTile.AddMonsterPit): a tap on it leads once into the arena.
/// </summary>
public class monsterPit : baseObject {

	public override IEnumerator clicked() {
		yield return 0;
		if (isClicked) yield break;
		isClicked = true;
		// showArena unpauses once the arena is shown
		Messenger.Broadcast<bool>("gamePaused", true);
		dungeonManager.use.StartCoroutine(dungeonManager.use.showArena());
	}
}
