using UnityEngine;
using System.Collections;

/// <summary>
/// The fishing tip over the mini-game (res.menus["tip_fish"]). Once seen, the tip button no longer
/// flashes; closing it lets the paused mini-game go on.
/// </summary>
public class notifyMenu_fishTip : MonoBehaviour {

	void Start() {
		PlayerPrefs.SetInt("fishTutorFlash", 0);
		Messenger.CoAddListener("closeMenu", closeMenu);
	}

	IEnumerator closeMenu() {
		Messenger.CoRemoveListener("closeMenu", closeMenu);
		fishing_miniGame.use.paused = false;
		fishing_miniGame.use.btn.additionalBlock = false;
		Destroy(gameObject);
		yield return 0;
	}
}
