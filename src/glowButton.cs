using UnityEngine;
using System.Collections;

/// <summary>
/// Button that pulses while isTipActive and flashes and scales its icon on tap before broadcasting
/// btnActionID.
/// </summary>
public class glowButton : baseButton {
	
    //###################################################################
	// CLASS MEMBERS
	//###################################################################
	
	public tk2dBaseSprite selfSprite;			// own sprite
	public tk2dBaseSprite borderSprite;			// owns sprite border if it is more than one
	public bool isResize = true;				// mean should sprite do scaling?
	
	//###################################################################
	// CLASS METHODS
	//###################################################################	
	
	public override void Start () 
	{
		// assign to variables
		borderSprite = transform.Find("border").GetComponent<tk2dBaseSprite>();
		// Requires children "border" and "border/icon". Inspector values for both sprites are
		// overwritten here.
		selfSprite = transform.Find("border/icon").GetComponent<tk2dBaseSprite>();
		
		if (isTipActive)	// if it pulsate
			StartCoroutine(glow());
	}
	
	public override void OnEnable()
	{
		StartCoroutine(waitForClick());
	}
	
	IEnumerator glow()
	{
		// isTipActive is checked only between pulses, so clearing it stops the glow after the
		// current cycle.
		while (isTipActive)
		{
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(tween.use.colorChange(selfSprite, new Color(135.0f/255.0f, 135.0f/255.0f, 135.0f/255.0f, 1.0f), 0.4f));
		yield return StartCoroutine(tween.use.colorChange(selfSprite, new Color(0.0f, 0.0f, 0.0f, 1.0f), 0.2f));
		}
		
	}
	// something on click to do
	
	public override IEnumerator coClick()
	{
		if (additionalBlock)
		{
			isPressed = false;
			yield break;
		}
		isPressed = true;
		// The first tap stops the pulsing for good.
		isTipActive = false;
		
		// make base sizes
		float bBaseSize = borderSprite.scale.x;
		// Base scales are captured before growing, so the button returns to them, e.g. 1.0 to 1.1
		// and back to 1.0. Only the icon tween is awaited; the border runs alongside it.
		float sprBaseSize = selfSprite.scale.x;

		
		// change for resize buttons
		
		if(isResize)
		{
			// changes ON
			StartCoroutine(tween.use.colorChange(selfSprite, new Color(170.0f/255.0f, 170.0f/255.0f, 170.0f/255.0f, 1.0f), 0.1f));
			StartCoroutine(tween.use.ScaleSprite(borderSprite, borderSprite.scale.x + 0.1f, 0.1f, tween.OBJSTATE.None));
			yield return StartCoroutine(tween.use.ScaleSprite(selfSprite, selfSprite.scale.x + 0.1f, 0.1f, tween.OBJSTATE.None));
			
			// changes OFF
			StartCoroutine(tween.use.colorChange(selfSprite, new Color(0.0f, 0.0f, 0.0f, 1.0f), 0.1f));
			StartCoroutine(tween.use.ScaleSprite(borderSprite, bBaseSize, 0.1f, tween.OBJSTATE.None));           
			// return it at start size
			yield return StartCoroutine(tween.use.ScaleSprite(selfSprite, sprBaseSize, 0.1f, tween.OBJSTATE.None));
			
		}
		
		// another changes without scaling
		
		else
		{
			// changes ON
			yield return StartCoroutine(tween.use.colorChange(selfSprite, new Color(170.0f/255.0f, 170.0f/255.0f, 170.0f/255.0f, 1.0f), 0.1f));
			
			// changes OFF
			StartCoroutine(tween.use.colorChange(selfSprite, new Color(0.0f, 0.0f, 0.0f, 1.0f), 0.1f));
		}
		
		// processing button ID
		
		if(Messenger.eventTable.ContainsKey(btnActionID))
		{
			// Broadcast only when a listener exists for btnActionID, so an unregistered id does
			// nothing.
			if (!isCoroutine)
				Messenger.Broadcast(btnActionID);
			else
				Messenger.CoBroadcast(btnActionID);
		}
		
		// processing rapid button
		
		if (!rapidButton) // disable clicks on 0.4 sec
		{
			// Non-rapid buttons stay locked for 0.4 s after their action fires.
			yield return new WaitForSeconds(0.4f);
			isPressed = false;
		}
		else
			isPressed = false;
		
		yield return 0;
		
	}
	
	
}
