/*
 * Statue tile object that shows the rip sprite. Its first click pauses the game, opens the statue
 * notice and registers vanishStatue, which flashes the sprite white, fades it out and destroys the
 * statue.
 */
using UnityEngine;
using System.Collections;

public class script_statue : baseObject {

	bool isPressed;
	
	public override void OnEnable(){
		base.OnEnable();
	}
	
	public void Start(){
		
		    selfSprite.spriteId = selfSprite.GetSpriteIdByName ("rip");
	}
	
	public override IEnumerator clicked(){
		yield return null;
		
		if(isPressed) yield break;
		
		isPressed = true;
		
		Messenger.CoAddListener("vanishStatue", vanishStatue);
		Instantiate(res.menus["notify_statue"], new Vector3(320, 480, 0), Quaternion.identity);
		
		Messenger.Broadcast<bool>("gamePaused", true);
	}
	
	public IEnumerator vanishStatue(){
		
		yield return StartCoroutine(tween.use.colorChange(selfSprite, new Color(1,1,1,1), 0.2f));
		
		yield return StartCoroutine(tween.use.fade(selfSprite, 0f, 0.1f, tween.FADESTATE.None));
		
		Destroy(gameObject);
	}

}
