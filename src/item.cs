using UnityEngine;

/// <summary>
/// What every item is: how it is used up, what kind of loot it is, what salvaging it gives.
/// </summary>
public class item {

	public enum QUANTITY {
		consumable,								// used from the bar, stacks
		passive									// works while it is in the bar
	}

	public enum LOOT_TYPE {
		loot,									// equipment, with a quality
		scroll									// a rune
	}

	public enum SALVAGE_TYPE {
		none,
		blue,
		red,
		yellow
	}
}
