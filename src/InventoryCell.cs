using UnityEngine;
using System.Collections;

/// <summary>
/// One cell of the action bar: its object (a sprite with a collider on the action bar's layer,
/// named "barSlot_<index>"), the item's icon and amount text, and the item it holds. A closed cell
/// can be bought once it is offered as the upgrade; a tap on a filled one offers to use a
/// consumable or to salvage a passive item.
/// </summary>
public class InventoryCell {

	//###################################################################
	// CLASS MEMBERS
	//###################################################################

	public enum STATE {
		closed,
		empty,
		filled,
		upgrade
	}

	public GameObject cell;
	public tk2dSprite iconSprite;
	public tk2dTextMesh amountText;
	public STATE state;
	public item_loot _item;

	int id;
	tk2dSprite cellSprite;
	GameObject menu;							// the open menu of a tap, until it closes

	// cell tints by the item's quality (its salvage type: none, blue, red, yellow)
	static Color[] qualityColors = { new Color(1f, 1f, 1f, 1f), new Color(0.5f, 0.7f, 1f, 1f), new Color(1f, 0.5f, 0.5f, 1f), new Color(1f, 0.9f, 0.4f, 1f) };

	int _amount;

	/// <summary>
	/// Charges or stack size, shown on the amount text; at 0 the cell is empty again.
	/// </summary>
	public int amount {
		get { return _amount; }
		set {
			_amount = value;
			amountText.text = _amount.ToString();
			amountText.Commit();
			if (_amount > 0) return;
			state = STATE.empty;
			_item = null;
			iconSprite.gameObject.active = false;
			amountText.gameObject.active = false;
			cellSprite.color = qualityColors[0];
		}
	}

	/// <summary>
	/// A new slot costs 50 coins for each slot before it.
	/// </summary>
	int price {
		get { return 50 * id; }
	}

	//###################################################################
	// CLASS METHODS
	//###################################################################

	/// <summary>
	/// The first dungeonManager.activeBarSlots cells start empty, the others closed.
	/// </summary>
	public InventoryCell(int id, Transform parent) {
		this.id = id;
		cell = UnityEngine.Object.Instantiate(guiController.use.miskObjects["sprObj"]) as GameObject;
		cell.name = "barSlot_" + id;
		cell.layer = dungeonManager.guiActionBarId;
		cell.transform.parent = parent;
		cell.AddComponent<BoxCollider>().size = new Vector3(64, 64, 1);
		cellSprite = cell.GetComponent<tk2dSprite>();

		GameObject icon = UnityEngine.Object.Instantiate(guiController.use.miskObjects["icon"]) as GameObject;
		icon.transform.parent = cell.transform;
		icon.transform.localPosition = new Vector3(0, 0, -1);
		iconSprite = icon.GetComponent<tk2dSprite>();
		amountText = icon.GetComponentInChildren<tk2dTextMesh>();
		amountText.gameObject.active = false;
		icon.active = false;

		state = id < dungeonManager.use.activeBarSlots ? STATE.empty : STATE.closed;
		showState();
	}

	void showState() {
		string sprID = state == STATE.closed ? "barCellClosed" : state == STATE.upgrade ? "barCellUpgrade" : "barCell";
		cellSprite.spriteId = cellSprite.GetSpriteIdByName(sprID);
	}

	/// <summary>
	/// The cell takes the colour of its item's quality.
	/// </summary>
	public void setquality() {
		cellSprite.color = qualityColors[(int)_item.salvage_type];
	}

	/// <summary>
	/// The cell changes to state s with a short pulse.
	/// </summary>
	public IEnumerator handleCell(STATE s) {
		state = s;
		showState();
		yield return guiController.use.StartCoroutine(tween.use.ScaleSprite(cellSprite, 1.2f, 0.1f));
		yield return guiController.use.StartCoroutine(tween.use.ScaleSprite(cellSprite, 1f, 0.1f));
	}

	/// <summary>
	/// The icon of an item just taken blinks twice.
	/// </summary>
	public IEnumerator iconBlink() {
		for (int i = 0; i < 2; i++) {
			yield return guiController.use.StartCoroutine(tween.use.alpha(iconSprite, 0.3f, 0.1f));
			yield return guiController.use.StartCoroutine(tween.use.alpha(iconSprite, 1f, 0.1f));
		}
	}

	/// <summary>
	/// A tap on the cell: the upgrade cell opens the extra-slot prompt, a consumable the use menu,
	/// a passive item the salvage menu. Returns when the menu has closed, so the bar takes no other
	/// tap meanwhile.
	/// </summary>
	public IEnumerator handleClick() {
		if (state == STATE.upgrade) {
			openMenu("note_addExtraCell", "Open one more slot\nfor " + price + " coins?");
			Messenger.CoAddListener("addExtraCell", addExtraCell);
		} else if (state == STATE.filled && _item.quantity == item.QUANTITY.consumable) {
			openMenu("menu_useConsumable", _item.nameID + "\n" + _item.descriptionID);
			Messenger.CoAddListener("useConsumable", useConsumable);
		} else if (state == STATE.filled) {
			openMenu("menu_salvage", _item.nameID + "\n" + _item.descriptionID + "\nSalvage for " + _item.salvageCost + " coins?");
			Messenger.CoAddListener("salvageItem", salvageItem);
		} else {
			yield break;
		}

		while (menu != null) {
			yield return 0;
		}
		Messenger.CoRemoveListener("addExtraCell", addExtraCell);
		Messenger.CoRemoveListener("useConsumable", useConsumable);
		Messenger.CoRemoveListener("salvageItem", salvageItem);
	}

	void openMenu(string menuID, string message) {
		menu = UnityEngine.Object.Instantiate(guiController.use.note_menus[menuID], new Vector3(320, 480, -5), Quaternion.identity) as GameObject;
		menu.GetComponent<notifyMenu_message>().SetMessage(message);
	}

	/// <summary>
	/// The prompt's buy button: with enough coins the cell opens, the next closed one is offered and
	/// the coin counter shows the price taken.
	/// </summary>
	IEnumerator addExtraCell() {
		Messenger.CoBroadcast("closeMenu");
		if (dungeonManager.use.goldAmount < price) {
			guiController.use.StartCoroutine(guiController.use.showTextSplash(cell.transform.position, "Not enough coins"));
			yield break;
		}
		currencyController informer = guiController.use.showCurrency(0, "coins");
		dungeonManager.use.goldAmount -= price;
		guiController.use.StartCoroutine(handleCell(STATE.empty));
		guiController.use.checkForUpgradeBarCells();
		yield return new WaitForSeconds(0.3f);
		yield return guiController.use.StartCoroutine(informer.calculate(price));
		yield return new WaitForSeconds(0.5f);
		yield return guiController.use.StartCoroutine(informer.coHide());
	}

	/// <summary>
	/// The use menu's use button raises the item's event (its type's name) with this cell and the
	/// menu; the rune it starts takes the charge.
	/// </summary>
	IEnumerator useConsumable() {
		Messenger.CoBroadcast<InventoryCell, gui_useConsumableMenu>(_item.type.ToString(), this, menu.GetComponent<gui_useConsumableMenu>());
		Messenger.CoBroadcast("closeMenu");
		yield return 0;
	}

	/// <summary>
	/// Salvage: the item's price in coins, and what it gave while in the bar is taken back.
	/// </summary>
	IEnumerator salvageItem() {
		item_loot salvaged = _item;
		gameState.Instance.salvageNum++;
		guiController.use.createCurrencyInformer(salvaged.salvageCost, "coins");
		guiController.use.createLootInfo(salvaged.salvageCost, "coins", cell.transform.position, "+ ");
		amount = 0;
		switch (salvaged.type) {
			case item_loot.TYPE.sword_type:
				dungeonManager.use.baseAt -= salvaged.damageValue;
				break;
			case item_loot.TYPE.crit_type:
				dungeonManager.use.critChance -= salvaged.damageValue;
				break;
			case item_loot.TYPE.agil_type:
				dungeonManager.use.initiativeChance -= salvaged.damageValue;
				break;
			case item_loot.TYPE.armor_type:
				runes.use.checkArmor();
				break;
		}
		Messenger.CoBroadcast("closeMenu");
		yield return 0;
	}
}
