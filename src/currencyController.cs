using UnityEngine;
using System.Collections;

/// <summary>
/// This script provides you for showing BIG currency icon and it amount with 
/// different methods for every situation.You should attache a script in code 
/// and INI all parameters, start the master Coroutine you need
/// 
/// </summary>
public class currencyController : MonoBehaviour
{
	/// <summary>
	/// currency types switcher 
	/// </summary>
	public enum CURTYPE{none, 
		/// <summary>
		/// Values are matched by name in INI, so renaming one breaks callers that pass that string.
		/// </summary>
		coins, 
		blueCrystalls, 
		redCrystalls, 
		yellowCrystalls, 
		food, 
		hearts, 
		swords, 

	}

	/// <summary>
	/// method's types switcher 
	/// </summary>
	public enum ACTION{none, 
		showAndHide, 
		show, 
		hide
	}

	//##########################################################################################
	// CLASS MEMBERS
	//##########################################################################################	

	[SerializeField]
	tk2dTextMesh curText;        		// current currency amount
	[SerializeField]
	tk2dSprite curSprite;       		// sprite representation of currency
	public CURTYPE curTYPE;          	// unknown type for this time
	[SerializeField]
	ACTION action;               		// we should choose, what we have to do
	private Transform selfTransform;    // for update position
	private int currentValue;           // current value in ECONOMY now
	public int amount;                  // changes amount for animation

	
	public float timer;                 // calculate value

	//##########################################################################################
	// CLASS METHODS
	//##########################################################################################	
	
	void Awake()
	{
		// make associated object
		selfTransform = transform;
		// Parented to the main camera so the bar moves with the view.
		selfTransform.parent = Camera.main.transform;
	}
	
	void Start()
	{
		// Falls back to the child paths "bar/amountText" and "bar/spriteInfo" when the inspector
		// fields are empty.
		if (curText == null)
			curText = transform.Find("bar/amountText").GetComponent<tk2dTextMesh>();
		
		if (curSprite == null)
			curSprite = transform.Find("bar/spriteInfo").GetComponent<tk2dSprite>();
	}
	
	/// <summary>
	/// Provides you for INIlizating script.you should attache it in code and INI it
	/// Parameters:
	/// 
	/// currentValue - current value of currency
	/// amount - value to add in or value to subtrcat from currentValue
	/// curType - what currency this is
	/// 
	/// </summary>

	public void INI(int currentValue, int amount, string curType)
	{
		// assign values from method

		this.currentValue = currentValue;                                               // current value
		// Enum.Parse is case-sensitive and throws for names not in CURTYPE. none and food have no
		// case below and keep their current sprite.
		this.curTYPE = (CURTYPE)System.Enum.Parse(typeof(CURTYPE), curType);            // which type currency is

		this.amount = amount;                                                           // amount to add to currency or to subtruct

		curText.text = "" + this.currentValue;                                          // display value
		curText.Commit();

		// asign icon to sprite with body sprites
		
		switch(curTYPE)
		{
		// coins addittion, subtruction or show
		case (CURTYPE.coins):
			curSprite.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[5], 13);
			break;

		// red cristalls addittion, subtruction or show
		case (CURTYPE.redCrystalls):
			curSprite.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[5], 2);
			break;

		// blue cristalls addittion, subtruction or show
		case (CURTYPE.blueCrystalls):
			curSprite.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[5], 0);
			break;

		// yellow cristalls addittion, subtruction or show
		case (CURTYPE.yellowCrystalls):
			curSprite.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[5], 1);
			break;
		// hearts
		case (CURTYPE.hearts):
			curSprite.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[5], 15);
			break;

		// swords
		case (CURTYPE.swords):
			curSprite.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[5], 14);
			break;
		}
	}
	
	/// <summary>
	/// Sets and motion the currency controller script
	/// </summary>
	   
	public IEnumerator coShowFixed()
	{
		curText.text = currentValue.ToString();
		curText.Commit();
		
		// Slides 400 units right over 0.2 s. coHide and coShow slide back 400 units before
		// destroying.
		yield return StartCoroutine(tween.use.Slide(selfTransform, selfTransform.position.x + 400, 0.2f, tween.SIDE.HOR));
	}
	
	public IEnumerator coHide()
	{
		 
		yield return StartCoroutine(tween.use.Slide(selfTransform, selfTransform.position.x - 400, 0.1f, tween.SIDE.HOR));
		Destroy(gameObject);
	}
	
	
	public IEnumerator calculate(int val)
	{
		
		// Shows currentValue minus val and stores it in amount, e.g. 500 - 150 = 350. currentValue
		// itself is not changed.
		amount = currentValue - val; 
		curText.text = amount.ToString();
		
		curText.Commit();
		
		
		yield return StartCoroutine(tween.use.tk2dScaleText(curText, 1.25f, 0.1f));
		yield return StartCoroutine(tween.use.tk2dScaleText(curText, 1f  , 0.1f));
	}

	/// <summary>
	/// The parameter shadows the field: the given number is shown, and the field currentValue is
	/// left as it was.
	/// </summary>
	public IEnumerator coShowAmount(int currentValue)
	{
		amount = currentValue;
		curText.text = amount.ToString();
		
		curText.Commit();

		
		yield return StartCoroutine(tween.use.tk2dScaleText(curText, 1.25f, 0.1f));
		yield return StartCoroutine(tween.use.tk2dScaleText(curText, 1f  , 0.1f));
	}
	
	
	public IEnumerator coShow()
	{
		// 1 -> 2 -> 1 = sec
		// motion into

		yield return StartCoroutine(tween.use.Slide(selfTransform, selfTransform.position.x + 400, 0.2f, tween.SIDE.HOR));
		
		
		// display
		float t = 0;
		// This local shadows the public timer field, which is not updated here.
		float timer = 0;
		int shown = 0;
		
		// Counts from currentValue up or down to amount over about one second, then holds for
		// 0.5 s. With amount 0 the count is skipped and only the hold runs.
		while(timer < 0.5f)
		{
		if (curText != null)
		{
			// run amount to end value
			if (shown != amount) 
			{
				t += Time.deltaTime * 1f;
				// The Lerp target is amount itself, so amount must be the final total to show,
				// e.g. 100 to 250 shows 175 at t 0.5. CeilToInt lands exactly on amount once t
				// reaches 1.
				shown = Mathf.CeilToInt(Mathf.Lerp(currentValue, amount, t));
				
				curText.text = "" + shown;
				curText.Commit();                                                                           // show it
			}
			// start timer
			else if (shown == amount) 
			{
				timer += Time.deltaTime * 1f;
				t = 0;
				currentValue = shown; 
				// because currency popup destroying 
				// and new popup spawned we should save last value in vault 
			}
		}
		yield return 0; 
		}
		
		yield return StartCoroutine(tween.use.tk2dScaleText(curText, 1.25f, 0.1f));
		yield return StartCoroutine(tween.use.tk2dScaleText(curText, 1f  , 0.1f));
		
		
		// motion
		yield return StartCoroutine(tween.use.Slide(selfTransform, selfTransform.position.x - 400, 0.1f, tween.SIDE.HOR));
		
		// clear queue
		if (guiController.use.curInformerStack.Count != 0)
			guiController.use.curInformerStack.RemoveAt(0);
		
		// and destroy self
		Destroy(gameObject);
	}

}
