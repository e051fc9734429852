using UnityEngine;
using System;

/// <summary>
/// An item found in the dungeon. The enum values come in as their names (from the loot table).
/// </summary>
public class item_loot : item {

	public enum TYPE {
		agil_type,
		armor_type,
		compas_type,
		crit_type,
		lantern_type,
		ringHealth_type,
		shield_type,
		spikes_type,
		sword_type,
		treasureMap_type,
		// runes and scrolls (their use raises the event of the same name)
		angelBoots_type,
		icePrison_type,
		fireball_type,
		firstStrike_type,
		power_type,
		thunder_type,
		moveEnemy_type,
		polymorph_type,
		invisibility_type,
		poison_type,
		curse_type
	}

	public string nameID;
	public string sprID;
	public string descriptionID;
	public QUANTITY quantity;
	public TYPE type;
	public bool isCastable;
	public int salvageCost;
	public SALVAGE_TYPE salvage_type;
	public LOOT_TYPE loot_type;
	public int durability;
	public int damageValue;

	public item_loot(string nameID, string sprID, string descriptionID, string quantity, string type, bool isCastable, int salvageCost, string salvage_type, string loot_type, int durability, int damageValue) {
		this.nameID = nameID;
		this.sprID = sprID;
		this.descriptionID = descriptionID;
		this.quantity = (QUANTITY)Enum.Parse(typeof(QUANTITY), quantity);
		this.type = (TYPE)Enum.Parse(typeof(TYPE), type);
		this.isCastable = isCastable;
		this.salvageCost = salvageCost;
		this.salvage_type = (SALVAGE_TYPE)Enum.Parse(typeof(SALVAGE_TYPE), salvage_type);
		this.loot_type = (LOOT_TYPE)Enum.Parse(typeof(LOOT_TYPE), loot_type);
		this.durability = durability;
		this.damageValue = damageValue;
	}
}
