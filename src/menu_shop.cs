/*
 * In-dungeon shop that sells a heart pack or an attack point for one shared price. Start plays the
 * scroll sound, shows the gold counter, pushes monsters to z 6 and slides the panel in, then sets
 * the buy buttons. Each purchase raises the price for both items. Exit restores the monsters,
 * hides the counter and destroys the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class menu_shop : MonoBehaviour {
	public bool isPressed;
	/// <summary>
	/// Set in Start from showCurrency; the buy and exit handlers use it, so they rely on Start
	/// having run first.
	/// </summary>
	private currencyController curScript;
	[SerializeField]
	private GameObject okbtn;
	[SerializeField]
	private glowButton btnAt;
	[SerializeField]
	private glowButton btnHp;
	[SerializeField]
	private tk2dTextMesh hpPriceText;
	[SerializeField]
	private tk2dTextMesh aTPriceext;
	[SerializeField]
	private GameObject menu;
	private shopScript shopObj;
	private int price;
	
	
	// Use this for initialization
	public void OnEnable () {
		// Listeners are added on every enable, and OnDisable removes them.
		Messenger.CoAddListener("buyHP", buyHP);
		Messenger.CoAddListener("buyAT", buyAT);
		Messenger.CoAddListener("menuExitShop", menuExit);
	}
	
	public void OnDisable(){
		Messenger.CoRemoveListener("buyHP", buyHP);
		Messenger.CoRemoveListener("buyAT", buyAT);
		Messenger.CoRemoveListener("menuExitShop", menuExit);
	}
	
	/// <summary>
	/// Both labels show the same price_shop. With 9 gold against a price of 10, both buttons get
	/// their Off sprites and are blocked; at 10 or more gold they are enabled again.
	/// </summary>
	void checkMoney(){
		hpPriceText.text = gameState.Instance.price_shop.ToString();
		aTPriceext.text = gameState.Instance.price_shop.ToString();
		hpPriceText.Commit();
		aTPriceext.Commit();
		if(dungeonManager.use.goldAmount < gameState.Instance.price_shop){
			btnAt.selfSprite.spriteId = btnAt.selfSprite.GetSpriteIdByName("buySwordBtnOff");
			btnHp.selfSprite.spriteId = btnHp.selfSprite.GetSpriteIdByName("buyHeartBtnOff");
			btnAt.additionalBlock = true;
			btnHp.additionalBlock = true;
		}else if(dungeonManager.use.goldAmount >= gameState.Instance.price_shop){
			btnAt.selfSprite.spriteId = btnAt.selfSprite.GetSpriteIdByName("buySwordBtn");
			btnHp.selfSprite.spriteId = btnHp.selfSprite.GetSpriteIdByName("buyHeartBtn");	
			btnAt.additionalBlock = false;
			btnHp.additionalBlock = false;		
		}
	}
	
	IEnumerator Start () {
		dungeonGenerator.use.StartCoroutine(soundManager.Instance.playSound(res.music["scroll"]));
		
		curScript = guiController.use.showCurrency(dungeonManager.use.goldAmount, "coins");
		
		foreach(monster m in dungeonManager.use.activeMobs.Values)
		{
			m.mStats.position = new Vector3(m.mStats.position.x, m.mStats.position.y, 6);
		}
		
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y+650f, transform.position.y-150f, 0.05f, tween.SIDE.VERT));
		// Runs after the slide, so the button state is set only once the panel is in place.
		checkMoney();
		yield return 0;
	}
	
	IEnumerator buyHP(){
		// Both buttons are blocked before the gold is taken, so taps during the counter animation
		// cannot spend again; checkMoney lifts the block if gold still covers the new price.
		// Example: 30 gold, price 10 and tax 5 leave 20 gold, add 5 hearts and make the price 15,
		// which is still affordable.
		btnHp.additionalBlock = true;
		btnAt.additionalBlock = true;
		dungeonManager.use.goldAmount -= gameState.Instance.price_shop;
		
		yield return StartCoroutine(curScript.coShowAmount(dungeonManager.use.goldAmount));
		gameState.Instance.StartCoroutine(soundManager.Instance.playSound(res.music["coin_drop2"]));
		dungeonManager.use.heartAmount += 5;
		
		gameState.Instance.price_shop += gameState.Instance.modifier_buyTax;
		checkMoney();
		
		yield return 0;
	}
	
	IEnumerator buyAT(){
		// Same flow as buyHP, but the purchase adds one to base attack.
		btnHp.additionalBlock = true;
		btnAt.additionalBlock = true;
		dungeonManager.use.goldAmount -= gameState.Instance.price_shop;
		
		yield return StartCoroutine(curScript.coShowAmount(dungeonManager.use.goldAmount));
		gameState.Instance.StartCoroutine(soundManager.Instance.playSound(res.music["coin_drop2"]));
		dungeonManager.use.baseAt ++;
		
		gameState.Instance.price_shop += gameState.Instance.modifier_buyTax;
		checkMoney();
		
		
		yield return 0;
	}
	
	IEnumerator menuExit(){
		foreach(monster m in dungeonManager.use.activeMobs.Values)
		{
			m.mStats.position = new Vector3(m.mStats.position.x, m.mStats.position.y, -8);
		}
		
		isPressed = false;
		// Started on dungeonManager, so the counter can finish hiding after this object is
		// destroyed.
		dungeonManager.use.StartCoroutine(curScript.coHide());
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y, transform.position.y+800f, 0.05f, tween.SIDE.VERT));
		Messenger.Broadcast<bool>("gamePaused", false);
		Destroy(gameObject);
		yield return 0;
	}
}
