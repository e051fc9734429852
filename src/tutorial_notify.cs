/*
 * Runs a paged tutorial popup. Enabling it pauses the game and subscribes to closeMenu and
 * proceedTutorial; Start hides every page, shows the first one and slides the panel in. Each
 * proceedTutorial message shows the next page. Past the last page it grants 150 coins once and
 * closes, which clears the first-time flag, unpauses the game and starts it.
 */
using UnityEngine;
using System.Collections;

public class tutorial_notify : MonoBehaviour {
	
	//##########################################################################################
	// CLASS MEMBERS
	//##########################################################################################	
	
	// inspector parameters
	[SerializeField]
	GameObject menu;
	int part;
	[SerializeField]
	GameObject[] parts = new GameObject[5];
	bool once;
	IEnumerator Start()
	{
		foreach (GameObject obj in parts)
		{
			obj.SetActiveRecursively(false);
		}
		parts[0].SetActiveRecursively(true);
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y + 600, transform.position.y + 100, 0.05f, tween.SIDE.VERT));
		yield return 0;
	}
	
	void OnEnable()
	{
		menu.name = "manual";                                     // for gameState.checkMenus
		Messenger.Broadcast("gamePaused", true);
		
		Messenger.CoAddListener("closeMenu", closeMenu);
		Messenger.AddListener("proceedTutorial", nextPart);
	}
	
	void OnDisable()
	{
		Messenger.CoRemoveListener("closeMenu", closeMenu);
		Messenger.RemoveListener("proceedTutorial", nextPart);
	}
	
	void nextPart()
	{
		// The default array has five pages, so index 4 is the last; the once flag stops repeated
		// proceed messages from granting coins or closing more than once.
		if (part >= 4)
		{
			if (once) return;
			once = true;
			gameState.Instance.coins += 150;
			StartCoroutine(closeMenu());
			return;
		}
		// The current page is hidden before the index advances, so only one page is ever visible.
		parts[part].SetActiveRecursively(false);
		part ++;
		parts[part].SetActiveRecursively(true);
	}

	IEnumerator closeMenu()
	{
		gameState.Instance.firstTime = 0;
		PlayerPrefs.SetInt("firstTime", gameState.Instance.firstTime);

		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y + 100, transform.position.y + 600, 0.05f, tween.SIDE.VERT));
		
		Messenger.Broadcast<bool>("gamePaused", false);
		gameState.Instance.StartCoroutine(gameState.Instance.startGameGromTutorial());
		Destroy(gameObject);
	}
	
	
}
