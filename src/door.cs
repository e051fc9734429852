using UnityEngine;
using System.Collections;

/// <summary>
/// The door of the arena's reward chest: its wings fade in to close it and fade out to open it.
/// </summary>
public class door : MonoBehaviour {
	[SerializeField] tk2dBaseSprite[] wings;
	public bool isClosed;

	public IEnumerator closeDoor() {
		isClosed = true;
		foreach (tk2dBaseSprite s in wings)
			StartCoroutine(tween.use.alpha(s, 0f, 1f, 0.45f));
		yield return new WaitForSeconds(0.45f);
		StartCoroutine(soundManager.Instance.playSound(res.music["closeDoor"]));
	}

	public IEnumerator openDoor() {
		StartCoroutine(soundManager.Instance.playSound(res.music["Vorota_open"]));
		foreach (tk2dBaseSprite s in wings)
			StartCoroutine(tween.use.alpha(s, 0f, 0.45f));
		yield return new WaitForSeconds(0.45f);
		isClosed = false;
	}
}
