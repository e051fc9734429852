using UnityEngine;
using System.Collections;

/// <summary>
/// Polls for taps on its own collider and hands the action to coClick, which subclasses override.
/// </summary>
public class baseButton : MonoBehaviour 
{
	// Button types
	// declare OnClick action like Messenger.Broadcast('actionID) or Messenger.CoBroadcast('actionID')
	// for a Coroutine IEnumerator methots
	// buttons can't affect the game if game paused (like click on building)
	// but that can (like close building or check upgrade info)

	//##########################################################################################
	// CLASS MEMBERS
	//##########################################################################################	

	public string btnActionID; 		// master method activatoe on click
	public bool isCoroutine;		// is start as coroutine
	public bool affectPause;		// if TRUE: allows any click on button, if FALSE: locker any click if game paused
	public bool blocked;			// just blockaded button, it can"t be activate
	public bool isPressed;			// do not allow to many clicks on all buttons
	public bool rapidButton;		// if belive that button should be any times clicable, turn it on true, if no, turn to false for wait delay
	public bool additionalBlock;	// set TRUE if there are some additional activitys, block btn
	public bool isTipActive;		// just turning on and off pulsate glow

	//##########################################################################################
	// CLASS METHODS
	//##########################################################################################	

	public virtual void Start () 
	{
	
	}

	public virtual void OnEnable()
	{
		StartCoroutine(waitForClick());
	}

	public IEnumerator waitForClick()
	{
		// Clicks in the first 0.1 s after enabling are ignored.
		yield return new WaitForSeconds(0.1f);

		while (true)
		{
		if (Input.GetMouseButtonDown(0) && !blocked) 
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
			// if game paused and this button affect that
			// or this button not affect game if it paused
			if (!gameState.Instance.isGamePaused || affectPause)
			{
				RaycastHit hit;
			
				// if not pressed button/another button and this button was pressed
				// with modified scale and changed color
				if (!isPressed && !additionalBlock  && collider.Raycast(ray, out hit, Mathf.Infinity))
				{
					
					// Started on gameState so the sound keeps playing if this button is disabled.
					gameState.Instance.StartCoroutine(soundManager.Instance.playSound(res.music["clik"]));
					StartCoroutine(coClick());
					// The base coClick never clears isPressed. A subclass must reset it, or the
					// button stops responding after one tap.
					isPressed = true;
				}	
			}
		}
		yield return 0;
		}
	}

	// something on click to do

	public virtual IEnumerator coClick()
	{
		
		yield return 0;
	}

}
