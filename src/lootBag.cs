using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A bag of loot on a tile: a tap gives a random item of the loot table into the action bar, when
/// the bar has room for it. A full bar takes nothing and the bag stays.
/// </summary>
public class lootBag : baseObject {

	public override void OnEnable() {
		base.OnEnable();
		StartCoroutine(animHandle());
	}

	public override IEnumerator clicked() {
		if (isClicked) yield break;
		isClicked = true;

		yield return StartCoroutine(animClickGlow());

		List<string> keys = new List<string>(res.items_loot.Keys);
		item_loot original = res.items_loot[keys[Random.Range(0, keys.Count)]];
		// the player's copy, as monsters give it
		item_loot _item = new item_loot(original.nameID, original.sprID, original.descriptionID, original.quantity.ToString(), original.type.ToString(), original.isCastable, original.salvageCost, original.salvage_type.ToString(), original.loot_type.ToString(), original.durability, original.damageValue);

		if (!hasRoom(_item)) {
			guiController.use.StartCoroutine(guiController.use.showTextSplash(transform.position, "No room"));
			isClicked = false;
			yield break;
		}

		gameState.Instance.looterNum++;
		guiController.use.AddLootToInventory(_item);
		gameState.Instance.StartCoroutine(gameState.Instance.showObject(_item, transform.position));

		parentTile._contains = cellTile.CONTAINS.nothing;
		parentTile.filled = false;
		playerManager.use.openTilesList.Add(parentTile);
		Destroy(gameObject);
	}

	/// <summary>
	/// Room as monster.checkInventorySpace sees it: an empty cell, or a consumable of the same type
	/// to stack on.
	/// </summary>
	bool hasRoom(item_loot _item) {
		foreach (InventoryCell cell in gameState.Instance.actionBarCells) {
			if (cell.state == InventoryCell.STATE.empty) return true;
			if (cell.state == InventoryCell.STATE.filled && cell._item.type == _item.type && cell._item.quantity == item.QUANTITY.consumable) return true;
		}
		return false;
	}
}
