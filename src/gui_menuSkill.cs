using UnityEngine;
using System.Collections;

/// <summary>
/// A skill button of the hero screen: its border, its level text and the hero it belongs to. A tap
/// shows the skill in the skill panel.
/// </summary>
public class gui_menuSkill : baseButton {
	public tk2dBaseSprite sprBorder;
	public tk2dTextMesh levelText;
	public heroRes currentHero;
	public string skillID;								// key in currentHero.skills
	public notifyMenu_infoSkillMenu infoMenu;			// the skill panel

	public override IEnumerator coClick()
	{
		infoMenu.gameObject.SetActiveRecursively(true);
		infoMenu.INI_showSkill(skillID, this);
		yield return 0;
		isPressed = false;
	}
}
