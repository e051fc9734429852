/*
 * Shop tile object: a click opens the weapon upgrade menu and pauses the game, and close marks the
 * parent tile opened and unfilled, then hides the shop.
 */
using UnityEngine;
using System.Collections;

public class shopScript : baseObject {

	public bool opened;
	
	public override IEnumerator clicked(){
		yield return 0;
			
		if(opened) yield break;
		
		opened = true;
		
		Instantiate(res.menus["menu_weaponUpgrade"], new Vector3(320, 480, 0), Quaternion.identity);
		Messenger.Broadcast<bool>("gamePaused", true);
		
		opened = false;
	}
	
	public void close(){
		
		parentTile.filled = false;
		parentTile.opened = true;
		
		gameObject.SetActiveRecursively(false);
	}
	
}
