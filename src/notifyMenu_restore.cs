/*
 * Drives a slide-in panel. Start slides the menu from 600 units above into place, and while the
 * panel is enabled it listens for two close messages. Both close paths slide the panel back up and
 * destroy it, but only the first one also broadcasts that the game is unpaused.
 */
using UnityEngine;
using System.Collections;

public class notifyMenu_restore : MonoBehaviour {
	
	//##########################################################################################
	// CLASS MEMBERS
	//##########################################################################################	
	
	// inspector parameters
	[SerializeField]
	GameObject menu;
    
	IEnumerator Start()
	{
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y + 600, transform.position.y, 0.05f, tween.SIDE.VERT));
	}

	void OnEnable()
	{
		menu.name = "notifyMenu_transact";                              // for gameState.checkMenus
		Messenger.CoAddListener("notifyMenu_transact_close", closeMenu);
		Messenger.CoAddListener("notifyMenu_transact_close2", closeMenu2);
	}

	/// <summary>
	/// The listeners are removed on disable so that later broadcasts do not reach a panel that is
	/// already gone.
	/// </summary>
	void OnDisable()
	{
		Messenger.CoRemoveListener("notifyMenu_transact_close", closeMenu);
		Messenger.CoRemoveListener("notifyMenu_transact_close2", closeMenu2);
	}
	
	IEnumerator closeMenu()
	{
		
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y, transform.position.y + 600, 0.05f, tween.SIDE.VERT));
	
		Messenger.Broadcast<bool>("gamePaused", false);
		Destroy(gameObject);
	}

	IEnumerator closeMenu2()
	{
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y, transform.position.y + 600, 0.05f, tween.SIDE.VERT));
		Destroy(gameObject);
	}
}
