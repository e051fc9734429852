using UnityEngine;

/// <summary>
/// One skill of a hero: its level, values and chance, what each level adds, and the upgrade cost.
/// A value: read it from heroRes.skills, change it, and store it back.
/// </summary>
public struct skillRes {
	public string skillName;
	public string description;

	public int level;
	public int cost;
	public int costModifier;

	public int chance;
	public int val;
	public int val2;
	public int val3;
	public int val4;

	// added per level
	public int chanceModifier;
	public int valModifier;
	public int valModifier2;
	public int valModifier3;
	public int valModifier4;
}
