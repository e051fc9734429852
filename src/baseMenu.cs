/*
 * Pop-up menu that slides its panel from 600 to 100 units above this object at start and pauses
 * the game while enabled. A "closeMenu" broadcast slides the panel back up, unpauses the game and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;

public class baseMenu : MonoBehaviour {
	[SerializeField]
	private GameObject menu;

	// Use this for initialization
	IEnumerator Start () {
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y+600f, transform.position.y+100f, 0.05f, tween.SIDE.VERT));
		yield return 0;
	}

	void OnEnable(){
		Messenger.Broadcast<bool>("gamePaused", true);
		// The listener is removed in OnDisable, which Destroy also triggers.
		Messenger.CoAddListener("closeMenu", closeMenu);
	}
	
	void OnDisable(){
		Messenger.CoRemoveListener("closeMenu", closeMenu);
	}

	IEnumerator closeMenu()
	{
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y+100f, transform.position.y+600f, 0.05f, tween.SIDE.VERT));
		Messenger.Broadcast<bool>("gamePaused", false);
		Destroy(gameObject);
	}
}
