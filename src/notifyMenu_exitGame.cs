/*
 * Exit-game dialog that slides in from 600 to 100 units above, pauses the game on enable and
 * closes on a "closeMenu" broadcast. Closing slides it out, unblocks the end, music and continue
 * buttons of the linked pauseMenu, and then destroys the dialog.
 */
using UnityEngine;
using System.Collections;

public class notifyMenu_exitGame : MonoBehaviour {
	[SerializeField]
	private GameObject menu;
	[SerializeField]
	private tk2dTextMesh messageTextMesh;
	public pauseMenu pScript;


	// Use this for initialization
	IEnumerator Start () {
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y+600f, transform.position.y+100f, 0.05f, tween.SIDE.VERT));
		yield return 0;
	}

	void OnEnable(){
		menu.name = "notifyMenu_messageExitGame";
		Messenger.Broadcast<bool>("gamePaused", true);
		Messenger.CoAddListener("closeMenu", closeMenu);
	}
	
	void OnDisable(){
		Messenger.CoRemoveListener("closeMenu", closeMenu);
	}

	IEnumerator closeMenu()
	{
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y+100f, transform.position.y+600f, 0.05f, tween.SIDE.VERT));
		// pScript must be assigned before the dialog closes.
		pScript.btnEnd.additionalBlock = false;
		pScript.musicBtn.additionalBlock = false;
		pScript.continueBtn.additionalBlock = false;
		Destroy(gameObject);
	}
}
