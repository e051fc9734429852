using UnityEngine;
using System.Collections;

/// <summary>
/// The dungeon's pause menu. Its pause button pauses the game and slides in continue, music and
/// end; end blocks the three and opens the exit prompt, whose closeMenu unblocks them.
/// </summary>
public class pauseMenu : MonoBehaviour {
	public baseButton btnEnd;
	public glowButton musicBtn;
	public baseButton continueBtn;
	[SerializeField]
	private GameObject menu;		// waits 960 units above this object while hidden

	void OnEnable(){
		Messenger.CoAddListener("pauseGame", pauseGame);
		Messenger.CoAddListener("continueGame", continueGame);
		Messenger.AddListener("musicHandler", musicHandler);
		Messenger.CoAddListener("endGame", endGame);
	}

	IEnumerator pauseGame(){
		Messenger.Broadcast<bool>("gamePaused", true);
		music_check();
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y, 0.05f, tween.SIDE.VERT));
	}

	/// <summary>
	/// Slides the menu out rather than deactivating it, so the buttons' clicks finish.
	/// </summary>
	IEnumerator continueGame(){
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y+960f, 0.05f, tween.SIDE.VERT));
		Messenger.Broadcast<bool>("gamePaused", false);
	}

	/// <summary>
	/// Toggles mute and swaps the button sprite, as the main menu's music button does.
	/// </summary>
	void musicHandler(){
		soundManager.Instance.mute = !soundManager.Instance.mute;
		music_check();
	}

	void music_check(){
		musicBtn.selfSprite.spriteId = musicBtn.selfSprite.GetSpriteIdByName(soundManager.Instance.mute ? "musicOff" : "musicOn");
	}

	IEnumerator endGame(){
		btnEnd.additionalBlock = true;
		musicBtn.additionalBlock = true;
		continueBtn.additionalBlock = true;
		GameObject tempObj = Instantiate(res.menus["notifyMenu_exitGame"], new Vector3(320, 480, -9), Quaternion.identity) as GameObject;
		tempObj.GetComponent<notifyMenu_exitGame>().pScript = this;
		yield return 0;
	}
}
