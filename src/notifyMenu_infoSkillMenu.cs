using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// Info panel for one skill of the hero bound to a gui_menuSkill button. It shows the text and
/// cost, and upgrades the skill when "upgrade" is broadcast.
/// </summary>
public class notifyMenu_infoSkillMenu : MonoBehaviour {

	//##########################################################################################
	// CLASS MEMBERS
	//##########################################################################################

	// inspector parameter

	[SerializeField]
	tk2dTextMesh text_info;
	[SerializeField]
	tk2dTextMesh text_coins;					// amount of coins for upgrade this skill
	[SerializeField]
	tk2dSlicedSprite bg;						// self background on which info will appear
	[SerializeField]
	tk2dTextMesh maxLevel_leib;
	[SerializeField]
	button_skillUpgrade upgradeButton;			// master button

	// trash

	gui_menuSkill btn;							// master button transform link
	string skillName;							// string skill name
	skillRes skill;								// skillParser file
	string textInfo;							// parsed string to show
	
	//##########################################################################################
	// CLASS METHODS
	//##########################################################################################	
	
	void Awake()
	{
		// Registered in Awake rather than OnEnable, so this is added once per instance, not on
		// every show.
		Messenger.AddListener("upgrade", upgrade);
	}
	
	public void INI_showSkill(string skill, gui_menuSkill btn)
	{
		// Restores the border of the previously selected button before highlighting the new one.
		// On the first call there is no previous button.
		if (this.btn != null)
			this.btn.sprBorder.spriteId = this.btn.sprBorder.GetSpriteIdByName("actionBarIcon");

		this.btn = btn;
		btn.sprBorder.spriteId = btn.sprBorder.GetSpriteIdByName("actionBarIconPressed");
		this.skill = btn.currentHero.skills[skill];
		this.skillName = skill;
		
		showInfoText();
		StartCoroutine(checkClick()); // wait for any mouse click
		
		// Level 4 is the top level: the upgrade button and cost are hidden and the max-level label
		// is shown.
		if (this.skill.level == 4) // if skill has MAX level
		{
			maxLevel_leib.gameObject.active = true;
			upgradeButton.gameObject.SetActiveRecursively(false);
			text_coins.gameObject.SetActiveRecursively(false);
		}
		else
		{
			maxLevel_leib.gameObject.active = false;
			upgradeButton.gameObject.SetActiveRecursively(true);
			text_coins.gameObject.SetActiveRecursively(true);
			text_coins.transform.parent.gameObject.active = true;
		}
		// Overrides the branch above: with upgrades unavailable, the button and cost stay hidden
		// at any level.
		if (!chooseHeroMenu.use.upgradeAvailable)
		{
			upgradeButton.gameObject.SetActiveRecursively(false);
			text_coins.gameObject.SetActiveRecursively(false);
		}

	}
	
	/// <summary>
	/// Polls every frame while the panel is active. A click on nothing, or on a collider not tagged
	/// "skillButton", closes the panel. Taps on other skill buttons keep it open so INI_showSkill
	/// can switch skills.
	/// </summary>
	IEnumerator checkClick()
	{
		while(true)
		{
			if (Input.GetMouseButtonDown(0)) // any click
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				
				if (Physics.Raycast(ray, out hit, Mathf.Infinity))
				{
					if(!hit.collider.CompareTag("skillButton")) // if not skill button
						selfDeactivate();					    // then disabled
				}
				else
					selfDeactivate();                           // if not skill button
				
			}
			yield return true;
		}
	}

	void selfDeactivate()
	{
		btn.sprBorder.spriteId = btn.sprBorder.GetSpriteIdByName("actionBarIcon");
		this.gameObject.SetActiveRecursively(false);
	}

	void showInfoText()
	{
		text_info.text = rewriteText(skill.description);
		text_info.Commit();

		text_coins.text = skill.cost.ToString();
		text_coins.Commit();
	}

	// parse info text for skill (embedded method)

	string rewriteText(string description)
	{

		// Height is 35 units per line of the raw description, before placeholders are replaced,
		// e.g. 3 lines gives 105.
		int lines = CountLinesInString(description);                               // lines for resize sprite background
		bg.dimensions = new Vector2(bg.dimensions.x, lines * 35);            // resize sprite background

		StringBuilder sb = new StringBuilder(description);
		sb.Replace("$Name", skill.skillName);                               // skill name
		sb.Replace("$level", "[" + skill.level + "]");                      // skill level
		sb.Replace("$value", skill.val + "%");                              // skill val
		sb.Replace("$perVal_1", skill.val.ToString());                      // skill val for X character
		sb.Replace("$perVal_2", skill.val2.ToString());                     // skill val for Y character
		sb.Replace("$perVal_3", skill.val3.ToString());                     // skill val for Z character
		sb.Replace("$perVal_4", skill.val4.ToString());                     // skill val for W character
		sb.Replace("$chanceValue", skill.chance + "%");                     // skill chance value
		return sb.ToString();
	}

	/// <summary>
	/// Returns the newline count plus one: "" gives 1 and "a\nb\n" gives 3.
	/// </summary>
	int CountLinesInString(string s)                                        // count lines in the string
	{
		int count = 1;
		int start = 0;
		while ((start = s.IndexOf('\n', start)) != -1)
		{
			count++;                                                  
			start++;
		}
		return count;
	}

	void upgrade()
	{
		// The charge uses the same formula as skill.cost (set below), so the price shown matches
		// what is taken, e.g. modifier 50 at level 2 costs 100.
		int cost = skill.costModifier * skill.level;
		if (gameState.Instance.coins < cost)                        // if there are not enough coins
		{
			GameObject obj = Instantiate(res.menus["noteMenu_message"], new Vector3(960, 480, -5), Quaternion.identity) as GameObject;
			obj.GetComponent<notifyMenu_message>().SetMessage("Not enougth \n coins.");
			return;
		}

		Instantiate (res.fxs["hero_levelUp"],new Vector3(960,240,24), Quaternion.identity);
		
		// Both totals are computed before coins is reduced on the next line, so the counter
		// receives the old and new values.
		gameState.Instance.StartCoroutine(gameState.Instance.counter(gameState.Instance.coins - cost, chooseHeroMenu.use.text_playerCoins, gameState.Instance.coins, new Vector2(0.8f, 1f)));
		gameState.Instance.coins -= cost;
		PlayerPrefs.SetInt("coins", gameState.Instance.coins);				// save coins amount
		// Level is raised first, so the loops below run level-1 extra additions.
		skill.level += 1;

		if (!skill.skillName.Contains("Manual")) // calculate new value for any skill exept Manual battle
		{
			skill.chance = skill.chanceModifier;
			skill.val = skill.valModifier;
			skill.val2 = skill.valModifier2;
			skill.val3 = skill.valModifier3;
			skill.val4 = skill.valModifier4;

			for (int i = 1; i < skill.level; i++)
			{
				skill.chance += skill.chanceModifier;
				skill.val += skill.valModifier;
				skill.val2 += skill.valModifier2;
				skill.val3 += skill.valModifier3;
				skill.val4 += skill.valModifier4;
			}
		}
		else
		{
			// Manual skills reset only the val fields, giving modifier times (level-1). Chance is
			// not reset here and keeps adding to its current value.
			skill.val = 0;
			skill.val2 = 0;
			skill.val3 = 0;
			skill.val4 = 0;

			for (int i = 1; i < skill.level; i++)
			{
				skill.chance += skill.chanceModifier;
				skill.val += skill.valModifier;
				skill.val2 += skill.valModifier2;
				skill.val3 += skill.valModifier3;
				skill.val4 += skill.valModifier4;
			}
		}
		// Example: costModifier 50 at new level 3 makes the next upgrade cost 150.
		skill.cost = skill.costModifier * skill.level;										// calculate next upgrade cost

		btn.levelText.text = skill.level.ToString();
		btn.levelText.Commit();
		showInfoText();

		if (skill.level == 4)                                                               // if it's last upgrade
		{
			maxLevel_leib.gameObject.active = true;
			upgradeButton.gameObject.SetActiveRecursively(false);
			text_coins.gameObject.SetActiveRecursively(false);
		}
		// Written back into the hero dictionary before saveSkills, so the saved data includes the
		// new level and values.
		btn.currentHero.skills[skillName] = skill;											// store in hero skills
		btn.currentHero.saveSkills();														// save skills
		heroContainer.use.updateHeroStats();												// and update hero stats
	}

}
