using UnityEngine;
using System.Collections;

/// <summary>
/// The rostrum of the relic quest (cellTile.AddRostrum): the quest is told when its tile opens,
/// and a tap on it finds the relic.
/// </summary>
public class rostrum : baseObject {

	public override void OnEnable() {
		base.OnEnable();
		Messenger.Broadcast("QuestNotify_Relic");
	}

	public override IEnumerator clicked() {
		yield return StartCoroutine(animClickGlow());
		parentTile.filled = false;
		playerManager.use.openTilesList.Add(parentTile);
		Messenger.Broadcast("findRelicQuest");
		Destroy(gameObject);
	}
}
