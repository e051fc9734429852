using UnityEngine;

/// <summary>
/// What every item is: how it is used up, what kind of loot it is, what salvaging it gives.
/// </summary>
public class item {

	public enum QUANTITY {
		consumable
	}

	public enum LOOT_TYPE {
		loot
	}

	public enum SALVAGE_TYPE {
		none,
		blue,
		red,
		yellow
	}
}
