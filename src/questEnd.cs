using UnityEngine;
using System.Collections;

/// <summary>
/// The menu that shows a quest's (or the dungeon's) reward; the reward is given when it is closed.
/// </summary>
public class questEnd : base_messenger {
	[SerializeField] tk2dTextMesh titleText;
	[SerializeField] tk2dTextMesh hpText;
	[SerializeField] tk2dTextMesh moneyText;
	[SerializeField] tk2dTextMesh swordsText;

	int hp, money, swords;

	public void INI(int hp, int money, int swords, string title) {
		this.hp = hp;
		this.money = money;
		this.swords = swords;
		titleText.text = title;
		titleText.Commit();
		showReward(hpText, hp);
		showReward(moneyText, money);
		showReward(swordsText, swords);
	}

	/// <summary>
	/// A reward shows only when there is some of it.
	/// </summary>
	void showReward(tk2dTextMesh text, int amount) {
		text.text = "+ " + amount;
		text.Commit();
		text.gameObject.SetActive(amount > 0);
	}

	public override IEnumerator closeMenu() {
		if (hp > 0) dungeonManager.use.heartAmount += hp;
		if (money > 0) guiController.use.createCurrencyInformer(money, "coins");
		if (swords > 0) dungeonManager.use.baseAt += swords;
		yield return StartCoroutine(base.closeMenu());
	}
}
