using UnityEngine;

/// <summary>
/// The hero on the hero screen: its skill buttons and its stats.
/// </summary>
public class heroContainer : MonoBehaviour {
	public static heroContainer use;

	public gui_menuSkill[] skillButtons;
	public tk2dTextMesh heartsText;
	public tk2dTextMesh attackText;

	void Awake() {
		use = this;
	}

	/// <summary>
	/// Binds the skill buttons to the current hero and shows their levels, the hero's stats and
	/// the player's coins.
	/// </summary>
	public void showHero() {
		foreach (gui_menuSkill btn in skillButtons) {
			btn.currentHero = gameState.Instance.playerHero;
			btn.levelText.text = btn.currentHero.skills[btn.skillID].level.ToString();
			btn.levelText.Commit();
		}
		chooseHeroMenu.use.text_playerCoins.text = gameState.Instance.coins.ToString();
		chooseHeroMenu.use.text_playerCoins.Commit();
		updateHeroStats();
	}

	/// <summary>
	/// Shows the hearts and attack the hero starts a run with.
	/// </summary>
	public void updateHeroStats() {
		heartsText.text = gameState.Instance.playerHero.hearts.ToString();
		heartsText.Commit();
		attackText.text = gameState.Instance.playerHero.attack.ToString();
		attackText.Commit();
	}
}
