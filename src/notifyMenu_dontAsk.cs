using UnityEngine;
using System.Collections;

/// <summary>
/// rateManager's prompts (rate the game, like its page). "closeMenu" closes one; "dontAskMeAgain"
/// also keeps rateManager from opening it again, now and after a restart.
/// </summary>
public class notifyMenu_dontAsk : base_messenger {
	[SerializeField]
	private bool facebook;						// the Facebook prompt, not the rate prompt

	public override void OnEnable() {
		base.OnEnable();
		Messenger.CoAddListener("dontAskMeAgain", dontAskMeAgain);
	}

	void OnDisable() {
		Messenger.CoRemoveListener("closeMenu", closeMenu);
		Messenger.CoRemoveListener("dontAskMeAgain", dontAskMeAgain);
	}

	IEnumerator dontAskMeAgain() {
		if (facebook)
			rateManager.use.dontAskMeAgainFacebook = true;
		else
			rateManager.use.dontAskMeAgain = true;
		PlayerPrefs.SetInt(facebook ? "dontAskMeAgainFacebook" : "dontAskRate", 1);
		yield return StartCoroutine(closeMenu());
	}
}
