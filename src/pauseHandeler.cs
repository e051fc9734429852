using UnityEngine;
using System.Collections;

/// <summary>
/// A wait sign with a message (e.g. while a score is posted), named id; prepareToClose shows the
/// outcome and closes it.
/// </summary>
public class pauseHandeler {
	public GameObject loadHandler;
	public string message;
	public string id;

	tk2dTextMesh text;

	public pauseHandeler(GameObject loadHandlerInstance, string message, string id) {
		this.loadHandler = loadHandlerInstance;
		this.message = message;
		this.id = id;
		loadHandler.name = id;
		text = loadHandler.GetComponentInChildren<tk2dTextMesh>();
		show(message);
	}

	void show(string message) {
		text.text = message;
		text.Commit();
	}

	/// <summary>
	/// The sign stays a second at least, then shows the outcome for a while, closes and lets the
	/// game go on.
	/// </summary>
	public IEnumerator prepareToClose(string message) {
		yield return new WaitForSeconds(1f);
		show(message);
		yield return new WaitForSeconds(1.5f);
		Object.Destroy(loadHandler);
		Messenger.Broadcast<bool>("gamePaused", false);
	}
}
