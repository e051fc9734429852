using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A hero's data: its skills by id and its own hearts and attack, read from the skills file
/// (Assets/Resources/skills.txt), with the levels and values saveSkills kept in PlayerPrefs.
/// </summary>
public class heroRes {

	//###################################################################
	// CLASS MEMBERS
	//###################################################################

	public Dictionary<string, skillRes> skills = new Dictionary<string, skillRes>();

	string heroID;								// hero kind, the first part of the saved keys
	int baseHearts;
	int baseAttack;

	/// <summary>
	/// Hearts at the start of a run: the hero's own and what Vitality adds.
	/// </summary>
	public int hearts {
		get { return baseHearts + skills["vitality"].val; }
	}

	/// <summary>
	/// Attack at the start of a run: the hero's own and what Sharp Blades adds.
	/// </summary>
	public int attack {
		get { return baseAttack + skills["sharpBlades"].val; }
	}

	//###################################################################
	// CLASS METHODS
	//###################################################################

	public heroRes(gameState.HEROTYPE_ENUM heroType) {
		heroID = heroType.ToString();
		foreach (string line in ((TextAsset)Resources.Load("skills", typeof(TextAsset))).text.Split('\n')) {
			string[] f = line.Split('|');
			if (line.StartsWith("#") || f.Length < 4 || f[1] != heroID) continue;
			if (f[0] == "hero") {
				baseHearts = int.Parse(f[2]);
				baseAttack = int.Parse(f[3]);
				continue;
			}
			// a new skill is at level 1: its values are the modifiers
			skillRes s = new skillRes();
			s.skillName = f[3];
			s.cost = s.costModifier = int.Parse(f[4]);
			s.chance = s.chanceModifier = int.Parse(f[5]);
			s.val = s.valModifier = int.Parse(f[6]);
			s.val2 = s.valModifier2 = int.Parse(f[7]);
			s.val3 = s.valModifier3 = int.Parse(f[8]);
			s.val4 = s.valModifier4 = int.Parse(f[9]);
			s.description = f[10].Replace("\\n", "\n");
			s.level = 1;

			string saved = PlayerPrefs.GetString(heroID + "_" + f[2], "");
			if (saved != "") {
				int[] v = Array.ConvertAll(saved.Split(';'), int.Parse);
				s.level = v[0];
				s.cost = v[1];
				s.chance = v[2];
				s.val = v[3];
				s.val2 = v[4];
				s.val3 = v[5];
				s.val4 = v[6];
			}
			skills[f[2]] = s;
		}
	}

	/// <summary>
	/// Keeps each skill's level, cost, chance and values in PlayerPrefs.
	/// </summary>
	public void saveSkills() {
		foreach (KeyValuePair<string, skillRes> p in skills) {
			skillRes s = p.Value;
			PlayerPrefs.SetString(heroID + "_" + p.Key, s.level + ";" + s.cost + ";" + s.chance + ";" + s.val + ";" + s.val2 + ";" + s.val3 + ";" + s.val4);
		}
	}
}
