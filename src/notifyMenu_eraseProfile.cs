/*
 * Confirmation dialog for erasing the profile. It slides in from 600 units above and listens for
 * erase and close broadcasts while enabled. Erasing waits one frame, clears saved prefs, unpauses,
 * refreshes the main menu labels and destroys the dialog without a slide. Closing slides out
 * first.
 */
using UnityEngine;
using System.Collections;

public class notifyMenu_eraseProfile : MonoBehaviour {
	[SerializeField]
	private GameObject menu;
	
	// Use this for initialization
	IEnumerator Start () {
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y+600f, transform.position.y, 0.05f, tween.SIDE.VERT));
	}
	
	void OnEnable(){
		menu.name = "notifyMenu_eraseProfile";
		Messenger.CoAddListener("eraseProfileNotifier_erase", eraseProfile);
		Messenger.CoAddListener("eraseProfileNotifier_close", closeMenu);
	}
	
	void OnDisable(){
		Messenger.CoRemoveListener("eraseProfileNotifier_erase", eraseProfile);
		Messenger.CoRemoveListener("eraseProfileNotifier_close", closeMenu);
	}
	
	IEnumerator eraseProfile(){
		yield return 0;
		
		gameState.Instance.ErasePrefs();
		Messenger.Broadcast<bool>("gamePaused", false);
		// Depends on mainMenu.use, which the main menu sets in its Start.
		mainMenu.use.loadProfile();
		Destroy(gameObject);
	}
	
	IEnumerator closeMenu()
	{
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y, transform.position.y+600f, 0.05f, tween.SIDE.VERT));
		Messenger.Broadcast<bool>("gamePaused", false);
		Destroy(gameObject);
	}
}
