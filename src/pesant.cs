using UnityEngine;
using System.Collections;

/// <summary>
/// A villager of the rescue quest (cellTile.AddPesant): the first one found tells the quest, and
/// a tap on one saves it.
/// </summary>
public class pesant : baseObject {

	public override void OnEnable() {
		base.OnEnable();
		// findPeopleNotify sets questEnd, so the villagers found later tell nothing
		if (!dungeonManager.use.questEnd) Messenger.Broadcast("QuestNotify_findPeople");
	}

	public override IEnumerator clicked() {
		yield return StartCoroutine(animClickGlow());
		parentTile.filled = false;
		playerManager.use.openTilesList.Add(parentTile);
		dungeonManager.use.pesantSaved++;
		Destroy(gameObject);
	}
}
