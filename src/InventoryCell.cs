using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// One cell of the action bar: its object, icon and amount text, and the item it holds.
/// </summary>
public class InventoryCell {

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
	public int amount;
	public item_loot _item;

	public InventoryCell(int id, Transform parent) {
		throw new NotImplementedException();
	}

	public void setquality() {
		throw new NotImplementedException();
	}

	public IEnumerator handleCell(STATE s) {
		throw new NotImplementedException();
	}

	public IEnumerator iconBlink() {
		throw new NotImplementedException();
	}

	public IEnumerator handleClick() {
		throw new NotImplementedException();
	}
}
