using UnityEngine;

/// <summary>
/// The hero screen: the player's coins and whether skills may be upgraded.
/// </summary>
public class chooseHeroMenu : MonoBehaviour {
	public static chooseHeroMenu use;

	public bool upgradeAvailable = false;
	public tk2dTextMesh text_playerCoins;

	void Awake() {
		use = this;
	}
}
