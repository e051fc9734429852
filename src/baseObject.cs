using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the objects that lie on the dungeon's tiles (monsters, gold, food, swords, traps, the
/// exit, ...): the tile it lies on, its sprite, and what a click on it does (clicked).
/// </summary>
public class baseObject : MonoBehaviour {
	public cellTile parentTile;
	public tk2dBaseSprite selfSprite;
	public bool isClicked = false;
	public bool isActive = false;

	/// <summary>
	/// The object's own sprite, unless one is given.
	/// </summary>
	public virtual void Awake() {
		if (selfSprite == null)
			selfSprite = GetComponent<tk2dBaseSprite>();
	}

	public virtual void OnEnable() {
	}

	public virtual IEnumerator clicked() {
		yield return 0;
	}

	/// <summary>
	/// Waits for taps on the object's own collider while the game is not paused; each one runs
	/// clicked to its end before the next tap counts.
	/// </summary>
	public IEnumerator coClick() {
		while (true) {
			if (Input.GetMouseButtonDown(0) && !dungeonManager.isGamePaused) {
				RaycastHit hit;
				if (collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
					yield return StartCoroutine(clicked());
			}
			yield return 0;
		}
	}

	// animations

	/// <summary>
	/// The object springs up when it shows.
	/// </summary>
	public IEnumerator animHandle() {
		selfSprite.scale = new Vector3(0.5f, 0.5f, 0.5f);
		yield return StartCoroutine(tween.use.ScaleSprite(selfSprite, 1.1f, 0.15f, tween.OBJSTATE.None));
		yield return StartCoroutine(tween.use.ScaleSprite(selfSprite, 1f, 0.1f, tween.OBJSTATE.None));
	}

	/// <summary>
	/// A treasure glints now and then.
	/// </summary>
	public IEnumerator spriteAnimHandle() {
		while (true) {
			yield return new WaitForSeconds(Random.Range(1.5f, 4f));
			yield return StartCoroutine(tween.use.colorChange(selfSprite, new Color(1f, 1f, 0.7f, 1f), 0.1f));
			yield return StartCoroutine(tween.use.colorChange(selfSprite, new Color(1f, 1f, 1f, 1f), 0.2f));
		}
	}

	/// <summary>
	/// The flash of a tapped object, before it gives what it holds.
	/// </summary>
	public IEnumerator animClickGlow() {
		StartCoroutine(tween.use.colorChange(selfSprite, new Color(1f, 1f, 0.7f, 1f), 0.1f));
		yield return StartCoroutine(tween.use.ScaleSprite(selfSprite, 1.3f, 0.1f, tween.OBJSTATE.None));
		yield return StartCoroutine(tween.use.ScaleSprite(selfSprite, 1f, 0.1f, tween.OBJSTATE.None));
	}
}
