using UnityEngine;

/// <summary>
/// A skill button of the hero screen: its border, its level text and the hero it belongs to.
/// </summary>
public class gui_menuSkill : MonoBehaviour {
	public tk2dBaseSprite sprBorder;
	public tk2dTextMesh levelText;
	public heroRes currentHero;
}
