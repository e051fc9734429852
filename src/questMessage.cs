using UnityEngine;

/// <summary>
/// The menu that tells a new quest, its reward and its picture.
/// </summary>
public class questMessage : base_messenger {
	[SerializeField] tk2dTextMesh goalText;
	[SerializeField] tk2dSprite questSprite;
	[SerializeField] tk2dTextMesh hpText;
	[SerializeField] tk2dTextMesh moneyText;
	[SerializeField] tk2dTextMesh swordsText;

	/// <summary>
	/// The goal's words with the picture of what it is about, and the reward the quest gives when
	/// it is done.
	/// </summary>
	public void INI(int hp, int money, int swords, string text, string spriteID) {
		show(goalText, text);
		questSprite.spriteId = questSprite.GetSpriteIdByName(spriteID);
		show(hpText, "+ " + hp);
		show(moneyText, "+ " + money);
		show(swordsText, "+ " + swords);
	}

	void show(tk2dTextMesh t, string text) {
		t.text = text;
		t.Commit();
	}
}
