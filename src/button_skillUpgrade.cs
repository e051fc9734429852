/*
 * Button with a pointer that bobs sideways. Enabling puts the pointer back at x 215, starts the
 * base click waiter and starts an endless left-and-right slide of 25 units. A click pulses the
 * label to 1.2 scale and back, broadcasts btnActionID either plainly or as a coroutine, and then
 * clears isPressed.
 */
using UnityEngine;
using System.Collections;

public class button_skillUpgrade : baseButton {
	public tk2dTextMesh btnText;
	public Transform pointer;

	public override void Start(){

	}

	public override void OnEnable(){
		pointer.localPosition = new Vector3(215f, pointer.localPosition.y, pointer.localPosition.z);
		StartCoroutine(waitForClick());
		StartCoroutine(pointerAnimation());
		
	}

	public IEnumerator pointerAnimation()
	{
		while(true){
			yield return StartCoroutine(tween.use.SlideOffSet(pointer, -25f, 0.4f, tween.SIDE.HOR));
			yield return StartCoroutine(tween.use.SlideOffSet(pointer, +25f, 0.3f, tween.SIDE.HOR));
		}
	}

	public override IEnumerator coClick()
	{
		yield return StartCoroutine(tween.use.ScaleSprite(btnText, 1.2f, 0.1f, tween.OBJSTATE.None));
		yield return StartCoroutine(tween.use.ScaleSprite(btnText, 1f, 0.1f, tween.OBJSTATE.None));
		if(isCoroutine == false){
			Messenger.Broadcast(btnActionID);
		}else{
			Messenger.CoBroadcast(btnActionID);
		}
		isPressed = false;
		yield return 0;
	}
}
