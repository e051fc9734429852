/*
 * Drives the in-game GUI overlay: it animates the heart and sword counters, the weight bar,
 * floating damage and text splashes, and loot and currency popups, and it runs the eight-cell
 * action bar whose contents live in gameState.Instance.actionBarCells. Awake publishes the
 * instance through the static use field and loads menu and misc prefabs. StartGUI must run next to
 * find the counter texts, build the damage text pool and the action bar, and start the tap loop.
 * Currency pickups change the game totals and queue informers in curInformerStack for
 * showCurrencyStack. Most item queries walk the action bar in cell order and act on the first
 * matching filled cell.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class guiController : MonoBehaviour
{
	public Transform guiCamTransform;
	public GameObject curr_res;
	public GameObject lootInfo_res;
	/// <summary>
	/// Set in Awake to the last awakened instance; other methods here, including the struct's
	/// ChangeSTATE, start coroutines through it.
	/// </summary>
	public static guiController use;
	public tk2dTextMesh currentWeight;
	public tk2dSlicedSprite weightBar;	
	public inventoryObject _masterKeyStruct;
	public tk2dTextMesh livesText;
	public tk2dTextMesh attackRateText;
	/// <summary>
	/// Informers waiting to be shown. showCurrencyStack always plays index 0, and
	/// createCurrencyInformer updates a queued entry of the same type instead of adding a second
	/// one.
	/// </summary>
	public List<currencyController> curInformerStack = new List<currencyController>();
	public Dictionary<string,GameObject> note_menus = new Dictionary<string, GameObject>();
	public Dictionary<string,GameObject> miskObjects = new Dictionary<string, GameObject>();
	public List<InventoryCell> actionBarCells = new List<InventoryCell>();
	/// <summary>
	/// Built by poolINI during StartGUI. showDamage and showTextSplash spawn from it and return to
	/// it, and menu_dungeonPassed destroys its objects.
	/// </summary>
	public GameObjectPool damagePool;


	/// <summary>
	/// Subscribes menu_dungeonPassed as a coroutine listener and AddKey as a plain callback while
	/// the object is enabled.
	/// </summary>
	private void OnEnable () {
		Messenger.CoAddListener ("menu_dungeonPassed",new CoCallback(menu_dungeonPassed));	
		Messenger.AddListener("AddKey",new Callback(AddKey));
	}

	private void OnDisable () {
		// RemoveListener is reached only when the event table still holds an AddKey entry, and
		// only AddKey is unsubscribed here.
		if (Messenger.eventTable.ContainsKey ("AddKey")) {
					Messenger.RemoveListener("AddKey",new Callback(AddKey));
					}
	}

	
	/// <summary>
	/// Shows the master key as filled. ChangeSTATE runs on a copy of the struct, but its changes
	/// still land because selfSprite refers to the shared sprite.
	/// </summary>
	private void AddKey()
	{
		StartCoroutine(_masterKeyStruct.ChangeSTATE(inventoryObject.STATE.filled));	
	}

	
	/// <summary>
	/// Pops the chosen counter: it scales the text to 1 over 0.1 s while setting the new number,
	/// waits 0.1 s, then scales back to 0.8. Only hearts and swords select a text mesh.
	/// </summary>
	public IEnumerator addValueHandler(Int32 val,valTYPE type)
	{
		tk2dTextMesh _text = null;
		
		switch(type)
		{
			case valTYPE.hearts:
				_text = livesText;
			break;
			
			case valTYPE.swords:
				_text = attackRateText;
			break;
		}
		
		guiController.use.StartCoroutine(tween.use.tk2dScaleText(_text,1f,0.1f));
		// Concatenating with string.Empty turns the number into text, and Commit applies it to the
		// mesh.
		_text.text = val + string.Empty;
		_text.Commit();
		
		yield return new WaitForSeconds(0.1f);
		
		guiController.use.StartCoroutine(tween.use.tk2dScaleText(_text,0.8f,0.1f));
		
		yield return 0;
	}
	
	
	void Awake()
	{
		// Other scripts reach this object through guiController.use, so they depend on Awake
		// having run first.
		use = this;
		
		// For two entries the key differs from the resource name: note_addExtraCell and
		// menu_dungeonPassed.
		note_menus.Add("note_addExtraCell",Resources.Load("noteMenus/addExtraSlotMenu") as GameObject);
		note_menus.Add("menu_takeConsumable",Resources.Load("noteMenus/menu_takeConsumable") as GameObject);
		note_menus.Add("menu_useConsumable",Resources.Load("noteMenus/menu_useConsumable") as GameObject);
		note_menus.Add("menu_salvage",Resources.Load("noteMenus/menu_salvage") as GameObject);
		note_menus.Add("menu_dungeonPassed",Resources.Load("noteMenus/menu_dungeonFinished") as GameObject);
		miskObjects.Add("icon",Resources.Load("icon") as GameObject);
		miskObjects.Add("sprObj",Resources.Load("sprite") as GameObject);
	}
	
	/// <summary>
	/// Needs scene objects named heartText and swordText, because GameObject.Find returns null
	/// otherwise and GetComponent would then throw. The damage pool is built before the action bar.
	/// </summary>
	public IEnumerator StartGUI()
	{
		
		//GUI elements get
		livesText = GameObject.Find("heartText").GetComponent<tk2dTextMesh>();
		attackRateText = GameObject.Find("swordText").GetComponent<tk2dTextMesh>();
		
		poolINI();
		
		createGuiActionBar();
		
		yield return 0;
	}
	
	/// <summary>
	/// Setup callback handed to the pool. Each pooled text object goes on the GUI layer, gets the
	/// dungelot font and an orange tint of (255,156,0), and is renamed damageNumText.
	/// </summary>
	private void initDamagePrefab(GameObject target)
	{
		target.layer = dungeonManager.guiLayerId;
		tk2dTextMesh textPref = target.GetComponent<tk2dTextMesh>();
		GameObject font = Resources.Load("collections/dungelot_fontdata") as GameObject;
		textPref.font = font.GetComponent<tk2dFontData>();
		textPref.color = new Color(255/255f,156/255f,0/255f,255/255f);
		textPref.Commit();
		target.name = "damageNumText";
	}
	
	private void poolINI()
	{
		GameObject damagePrefab = Resources.Load("textObj") as GameObject;
		// The pool is created from the textObj prefab with a count of 7, and initDamagePrefab runs
		// as the per-object setup.
		damagePool = new GameObjectPool(damagePrefab,7,initDamagePrefab);
	}
	
	/// <summary>
	/// Shows curW/maxWeight as text and stretches the bar in whole steps. piece uses integer
	/// division, so with maxWeight 10 it is 345/10 = 34, and curW 3 scales the side to 102 over 0.2
	/// s. A full bar reaches 340, not 345.
	/// </summary>
	public IEnumerator changeWeightBar(int curW)
	{
		currentWeight.text = curW.ToString() + "/" + dungeonManager.use.maxWeight.ToString();
		currentWeight.Commit();
		
		int piece = 345/dungeonManager.use.maxWeight;
		StartCoroutine(tween.use.ScaleSpriteSide(weightBar,piece * curW,0.2f));
		yield return 0;
	}
	
	public enum bubleTYPE{red,yellow,purple};
	
	public enum valTYPE{hearts,swords,food};
	
	/// <summary>
	/// Listener for menu_dungeonPassed. It waits for the black background to fade fully in over 0.2
	/// s, clears the pooled texts, raises tempDungeonNum, and starts NextLevel on gameState rather
	/// than on this object.
	/// </summary>
	public IEnumerator menu_dungeonPassed()
	{
		yield return StartCoroutine(tween.use.alpha(dungeonManager.use.blackBg,1f,0.2f));
		damagePool.DestroyAll();
		gameState.Instance.tempDungeonNum++;
		gameState.Instance.StartCoroutine(gameState.Instance.NextLevel());
	}
	
	/// <summary>
	/// Spawns three sprites at fromPosition that burst to random points within 80 units each way in
	/// 0.1 s. After 0.15 s they fly in 0.5 s to the hearts counter (275,160) or the swords counter
	/// (275,95) and are destroyed. z is forced to -9, then to -8 on the final leg.
	/// </summary>
	public IEnumerator createBubles(valTYPE vTYPE,Vector3 fromPosition)
	{
		
		Vector3 toPosition = new Vector3(0,0,0);
		String sprID = string.Empty;
		float sc = 1f;
		switch(vTYPE)
		{
			case valTYPE.hearts:
			toPosition = new Vector3(275,160,-9);
			sprID = "bloodSmall";
			sc = 2.5f;
			break;
			
			case valTYPE.swords:
			toPosition = new Vector3(275,95,-9);
			sprID = "buble_yellow";
			sc = 1.4f;
			break;
		}
		
		GameObject sprPrefab = Resources.Load("sprObj") as GameObject;
		List<GameObject> oList = new List<GameObject>();
		
		for(int i = 0; i < 3; ++i)
		{
			GameObject o = Instantiate(sprPrefab,fromPosition,Quaternion.identity) as GameObject;
			tk2dSprite spr = o.GetComponent<tk2dSprite>();
			// The sprite is looked up by name in collection 2 of sprDatas, so sprID must exist
			// there.
			spr.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[2],0);
			spr.spriteId = spr.GetSpriteIdByName(sprID);
			oList.Add(o);
			o.layer = dungeonManager.guiLayerId;
			o.transform.position = new Vector3(o.transform.position.x,o.transform.position.y,-9);
			
			spr.scale = new Vector3(sc,sc,sc);
			
			StartCoroutine(tween.use.moveByTime(o.transform,new Vector3(fromPosition.x + UnityEngine.Random.Range(-80,80),fromPosition.y + UnityEngine.Random.Range(-80,80),-9),0.1f));
		}
		
		// 0.15 s lets the 0.1 s scatter tween finish before the fly-in starts.
		yield return new WaitForSeconds(0.15f);
		
		foreach(GameObject _o in oList)
		{
			StartCoroutine(tween.use.moveByTime(_o.transform,new Vector3(toPosition.x,toPosition.y,-8),0.5f));
		}
		
		// Waiting the same 0.5 s as the fly-in keeps the sprites alive until they arrive.
		yield return new WaitForSeconds(0.5f);
		
		foreach(GameObject _o in oList)
		{
			GameObject.Destroy(_o);
		}
	}

	#region lootInformer and currencyInformer block	
	/// <summary>
	/// Names must match the curType strings callers pass, since Enum.Parse throws ArgumentException
	/// for an unknown name.
	/// </summary>
	public enum CURTYPE{none,coins,blueCrystalls,redCrystalls,yellowCrystalls,food,hearts,swords};
	
	/// <summary>
	/// Maps the currency name to an icon and, for every type except food, to collection 5. It then
	/// spawns the loot popup 30 units left of and 60 above _pos and passes it the icon, amount,
	/// collection and prefix. For food and none col_Data stays null, and for none spriteID also
	/// stays null.
	/// </summary>
	public void createLootInfo(Int32 amount,String curType,Vector3 _pos,String prefix)
	{
		String spriteID = null;
		tk2dSpriteCollectionData col_Data = null;
		CURTYPE cur = (CURTYPE)Enum.Parse(typeof(CURTYPE),curType);
		
		switch(cur)
		{
			case CURTYPE.coins:
			spriteID = "goldenCoin_0";
			col_Data = dungeonManager.use.sprDatas[5];
			break;
			
			case CURTYPE.food:
			spriteID = "food";
			break;
			
			case CURTYPE.hearts:
			spriteID = "heart_gui";
			col_Data = dungeonManager.use.sprDatas[5];
			break;
			
			case CURTYPE.swords:
			spriteID = "grandSword";
			col_Data = dungeonManager.use.sprDatas[5];
			break;
			case CURTYPE.blueCrystalls:
			spriteID = "crystall_blue";
			col_Data = dungeonManager.use.sprDatas[5];
			break;
			case CURTYPE.redCrystalls:
			spriteID = "crystall_red";
			col_Data = dungeonManager.use.sprDatas[5];
			break;
			case CURTYPE.yellowCrystalls:
			spriteID = "crystall_yellow";
			col_Data = dungeonManager.use.sprDatas[5];
			break;
			default:
			break;
		}
		
		GameObject g = Instantiate(lootInfo_res,new Vector3(_pos.x-30,_pos.y + 60,-9),Quaternion.identity) as GameObject;
		lootInformerController _liInf = g.GetComponent<lootInformerController>();
		_liInf.INI(spriteID,amount,col_Data,prefix);
	}
	
	/// <summary>
	/// Floating damage number: it fades in over 0.2 s while sliding up 110 in 0.4 s, turns orange,
	/// then bounces. With pos.y 200 it travels 200→310→180→210→180, pauses 0.2 s, fades out and
	/// goes back to the pool.
	/// </summary>
	public IEnumerator showDamage(Vector3 pos,Int32 dmg)
	{
		GameObject o = damagePool.Spawn(new Vector3(pos.x,pos.y,-1),Quaternion.identity);
		// Layer 13 replaces the GUI layer that initDamagePrefab set.
		o.layer = 13;
		
		tk2dTextMesh dmgText = o.GetComponent<tk2dTextMesh>();
	
		
		dmgText.text = dmg + "";
		// The pool is shared with showTextSplash, which uses half scale, so the scale is reset on
		// every spawn.
		dmgText.scale = new Vector3(1f,1f,1f);
		dmgText.Commit();
		
		StartCoroutine(tween.use.alpha(dmgText,0f,1f,0.2f,true));
		StartCoroutine(tween.use.colorChange(dmgText,new Color(255/255f,255/255f,255/255f,255/255f),0.2f));
		yield return StartCoroutine(tween.use.Slide(o.transform,pos.y,pos.y + 110,0.4f,tween.SIDE.VERT));
		StartCoroutine(tween.use.colorChange(dmgText,new Color(255/255f,80/255f,0/255f,255/255f),0.4f));
		yield return StartCoroutine(tween.use.Slide(o.transform,pos.y + 110,pos.y - 20,0.2f,tween.SIDE.VERT));
		yield return StartCoroutine(tween.use.Slide(o.transform,pos.y - 20,pos.y + 10,0.2f,tween.SIDE.VERT));		
		yield return StartCoroutine(tween.use.Slide(o.transform,pos.y + 10,pos.y - 20,0.2f,tween.SIDE.VERT));		
		
		yield return new WaitForSeconds(0.2f);
		
		// The final fade runs on gameState.Instance, and the yield still waits for it before the
		// object returns to the pool.
		yield return gameState.Instance.StartCoroutine(tween.use.alpha(dmgText,1f,0f,0.2f,true));
		
		damagePool.Destroy(o);
		
		yield return 0;
	}
	
	/// <summary>
	/// Same rise and fade as showDamage, at half scale and without the bounce.
	/// </summary>
	public IEnumerator showTextSplash(Vector3 pos,String text)
	{
		GameObject o = damagePool.Spawn(new Vector3(pos.x,pos.y,-1),Quaternion.identity);
		o.layer = 13;
		
		tk2dTextMesh _text = o.GetComponent<tk2dTextMesh>();
	
		_text.scale = new Vector3(0.5f,0.5f,0.5f);
		_text.text = text;
		_text.Commit();
		
		StartCoroutine(tween.use.alpha(_text,0f,1f,0.2f,true));
		StartCoroutine(tween.use.colorChange(_text,new Color(255/255f,255/255f,255/255f,255/255f),0.2f));
		yield return StartCoroutine(tween.use.Slide(o.transform,pos.y,pos.y + 110,0.4f,tween.SIDE.VERT));
		StartCoroutine(tween.use.colorChange(_text,new Color(255/255f,80/255f,0/255f,255/255f),0.4f));
		yield return new WaitForSeconds(0.2f);
		yield return StartCoroutine(tween.use.alpha(_text,1f,0f,0.2f,true));
		damagePool.Destroy(o);
		
		
		yield return 0;
	}
	
	/// <summary>
	/// Shows a fixed informer for the current total of curType, read from dungeonManager or
	/// gameState. It changes no total and does not join curInformerStack. Food and none leave the
	/// shown value at 0.
	/// </summary>
	public currencyController showCurrency(Int32 amount,String curType)
	{
		Int32 curAm = 0;
		CURTYPE cur = (CURTYPE)Enum.Parse(typeof(CURTYPE),curType);
		switch(cur)
		{
			case CURTYPE.coins:
			curAm = dungeonManager.use.goldAmount;
			break;
			
			case CURTYPE.blueCrystalls:
			curAm = gameState.Instance.blueCrystalls;
			break;
			
			case CURTYPE.redCrystalls:
			curAm = gameState.Instance.tempRedCrystalls;
			break;
			
			case CURTYPE.yellowCrystalls:
			curAm = gameState.Instance.yellowCrystalls;
			break;
			
			case CURTYPE.hearts:
			curAm = dungeonManager.use.heartAmount;
			break;
			
			case CURTYPE.swords:
			curAm = dungeonManager.use.swordAmount;
			break;
		}
		
		
		// Spawned at a fixed x of -350 on layer 15, and the informer is returned so the caller can
		// manage it.
		GameObject g = Instantiate(curr_res,new Vector3(-350,880,-9.6f),Quaternion.identity) as GameObject;
		g.layer = 15;
		
		currencyController curInformer = g.GetComponent<currencyController>();
		curInformer.INI(curAm,0,curType);
		
		StartCoroutine(curInformer.coShowFixed());
		
		return curInformer;
	}
	
	/// <summary>
	/// Adds amount to the chosen total and shows the change from the old value to the new one.
	/// Crystal pickups also play one of two drop sounds at random and raise stats: blue adds one
	/// sword and one heart, red adds two hearts, and yellow adds one sword. Coins raise no stat.
	/// </summary>
	public void createCurrencyInformer(Int32 amount,String curType)
	{
		var changed = false;
		Int32 newAmount = 0;
		Int32 curAm = 0;
		CURTYPE cur = (CURTYPE)Enum.Parse(typeof(CURTYPE),curType);
		var dropSoundName = new String[]{"Drop_Gem_02","Drop_Gem_01"};
		
		switch(cur)
		{
			case CURTYPE.coins:
			curAm = dungeonManager.use.goldAmount;
			dungeonManager.use.goldAmount += amount;
	
			// newAmount holds the total after adding, which is what the informer counts up to
			// from curAm.
			newAmount = dungeonManager.use.goldAmount;
			break;
			
			case CURTYPE.blueCrystalls:
			StartCoroutine(soundManager.Instance.playSound(res.music[dropSoundName[UnityEngine.Random.Range(0,dropSoundName.Length)]]));
			curAm =  gameState.Instance.tempBlueCrystalls;
			gameState.Instance.tempBlueCrystalls += amount;
			newAmount = gameState.Instance.tempBlueCrystalls;
			dungeonManager.use.swordAmount++;
			dungeonManager.use.heartAmount++;
			break;
			
			case CURTYPE.redCrystalls:
			StartCoroutine(soundManager.Instance.playSound(res.music[dropSoundName[UnityEngine.Random.Range(0,dropSoundName.Length)]]));
			curAm =  gameState.Instance.tempRedCrystalls;
			gameState.Instance.tempRedCrystalls += amount;
			newAmount = gameState.Instance.tempRedCrystalls;
			dungeonManager.use.heartAmount += 2;
			break;
			
			case CURTYPE.yellowCrystalls:
			StartCoroutine(soundManager.Instance.playSound(res.music[dropSoundName[UnityEngine.Random.Range(0,dropSoundName.Length)]]));
			curAm =  gameState.Instance.tempYellowCrystalls;
			gameState.Instance.tempYellowCrystalls += amount;
			newAmount = gameState.Instance.tempYellowCrystalls;
			dungeonManager.use.swordAmount ++;
			break;
		}
		
		// If an informer of this type is already queued, its target moves to the new total.
		// Pickups of 5 and then 3 coins from 10 therefore show one counter ending at 18, not two
		// counters.
		if(curInformerStack.Count > 0)
		{
			for(int i = 0; i < curInformerStack.Count; ++i)
			{
				if(curInformerStack[i].curTYPE == (currencyController.CURTYPE)Enum.Parse(typeof(currencyController.CURTYPE),curType))
				{
					curInformerStack[i].amount = newAmount;
					changed = true;
					break;
				}
			}
		}
		if(!changed)
		{
			// A new informer is placed relative to the main camera's x and counts from curAm up to
			// newAmount.
			GameObject g = Instantiate(curr_res,new Vector3(Camera.main.transform.position.x-375,880,-9.6f),Quaternion.identity) as GameObject;
			g.layer = 15;
			
			curInformerStack.Add(g.GetComponent<currencyController>());
			curInformerStack[curInformerStack.Count-1].INI(curAm,newAmount,curType);
			
			
			// Started for each new informer, but showCurrencyStack stops at once unless this is
			// the only queued entry.
			StartCoroutine(showCurrencyStack());
		}
	}
	
	/// <summary>
	/// Plays queued informers one by one from index 0. It removes nothing itself, so the loop ends
	/// only if each coShow leaves the list shorter. With more than one entry, the new one is left
	/// to the loop started for the first entry.
	/// </summary>
	private IEnumerator showCurrencyStack()
	{
		
		if(curInformerStack.Count > 1)
		{
			yield break;
		}
		
		while(curInformerStack.Count > 0)
		{
			yield return StartCoroutine(curInformerStack[0].coShow());
		}
	}
	#endregion
	
	
	
	
	#region Structs
	/// <summary>
	/// Handle to one GUI slot icon. As a struct it is copied on assignment, but every copy drives
	/// the same tk2dSprite.
	/// </summary>
	public struct inventoryObject
	{
		public tk2dSprite selfSprite;
		
		public enum STATE{empty,filled}
		public enum TYPE{key,pike,helmet}
		public TYPE _type;
		
		/// <summary>
		/// Greys the sprite to (175,175,175) when empty and restores white when filled, and for the
		/// key type it also swaps between masterKeyGrey and masterKeyNormal. It then pulses the
		/// scale to 1.2 and back, 0.1 s each, through guiController.use, because a struct has no
		/// StartCoroutine.
		/// </summary>
		public IEnumerator ChangeSTATE(STATE state)
		{
			
			if(state == STATE.empty)
			{
				selfSprite.color = new Color(175/255f,175/255f,175/255f,255/255f);
			}else{
				selfSprite.color = new Color(255/255f,255/255f,255/255f,255/255f);
			}
			
			switch(_type)
			{
				case TYPE.key:
					if(state == STATE.empty)
					{
						selfSprite.spriteId = selfSprite.GetSpriteIdByName("masterKeyGrey");
					}
					
					if(state == STATE.filled)
					{
						selfSprite.spriteId = selfSprite.GetSpriteIdByName("masterKeyNormal");
					}
				break;
			}
			
			yield return guiController.use.StartCoroutine(tween.use.ScaleSprite(selfSprite,1.2f,0.1f));
			yield return guiController.use.StartCoroutine(tween.use.ScaleSprite(selfSprite,1f,0.1f));
		}
	}
	#endregion
	
	#region gameState ActionBar
	/// <summary>
	/// Builds a new actionBar container and eight cells in two rows of four, indexed 0-7, each
	/// moved under the !gui object. Cell x is 370 + j*72 and y is 120 - i*72, so cell 5 (row 1,
	/// column 1) sits at (442,48).
	/// </summary>
	public void createGuiActionBar()
	{
		GameObject actionContainer = new GameObject();
		actionContainer.name = "actionBar";
		
		Transform guiParent = GameObject.Find("!gui").transform;
		
		Int32 currPointer = 0;
		// An empty list means a first build. Otherwise the old cells are kept in _tempList,
		// replaced with fresh objects, and refilled with their old items.
		if(gameState.Instance.actionBarCells.Count == 0)
		{
			for(int i = 0; i < 2; ++i)
			{
				for(int j = 0; j < 4; ++j)
				{
					gameState.Instance.actionBarCells.Add(new InventoryCell(currPointer,actionContainer.transform));
					gameState.Instance.actionBarCells[currPointer].cell.transform.position = new Vector3(370 + j * 72,120 - i * 72,0);
					gameState.Instance.actionBarCells[currPointer].cell.transform.parent = guiParent;
					currPointer++;
				}
			}
		}else{
			
			List<InventoryCell> _tempList = new List<InventoryCell>();
			
			foreach(InventoryCell _ic in gameState.Instance.actionBarCells)
			{
				_tempList.Add(_ic);
			}
				
			gameState.Instance.actionBarCells.Clear();
			
			for(int i = 0; i < 2; ++i)
			{
				for(int j = 0; j < 4; ++j)
				{
					gameState.Instance.actionBarCells.Add(new InventoryCell(currPointer,actionContainer.transform));
					gameState.Instance.actionBarCells[currPointer].cell.transform.position = new Vector3(370 + j * 72,120 - i * 72,0);
					gameState.Instance.actionBarCells[currPointer].cell.transform.parent = guiParent;
					currPointer++;
				}
			}
			
			AddTempLootToInventory(_tempList);
		}
		
		// After building, one closed cell is offered for upgrade and the tap loop starts. Each
		// call to this method starts another loop.
		checkForUpgradeBarCells();
		
		StartCoroutine(barTapUpdate());
	}
	
	
	/// <summary>
	/// Copies each filled old cell into the new cell at the same index, restoring icon, amount,
	/// item and quality. _tempList must be at least as long as the new list, which holds when both
	/// have eight cells. Unlike AddLootToInventory, it fires no item effects and no blink.
	/// </summary>
	private void AddTempLootToInventory(List<InventoryCell> _tempList)
	{
		int i = 0;
		foreach(InventoryCell _ic in gameState.Instance.actionBarCells)
		{
			if(_tempList[i].state == InventoryCell.STATE.filled)
			{
				_ic.iconSprite.spriteId = _ic.iconSprite.GetSpriteIdByName(_tempList[i]._item.sprID);
				
				_ic.iconSprite.gameObject.active = true;
				if(_tempList[i]._item.quantity == item.QUANTITY.consumable || _tempList[i]._item.durability > 1)
				{
					_ic.amountText.gameObject.active = true;
				}
				
				_ic.state = InventoryCell.STATE.filled;
				_ic.amount = _tempList[i].amount;
				
				_ic._item = _tempList[i]._item;
				
				if(_ic._item.loot_type == item.LOOT_TYPE.loot)
				{
					_ic.setquality();
				}
			}
			
			i++;
		}
	}
	
	/// <summary>
	/// Only the first closed cell in order gets the upgrade state; later closed cells wait for
	/// another call.
	/// </summary>
	public void checkForUpgradeBarCells()
	{
		foreach(InventoryCell _ic in gameState.Instance.actionBarCells)
		{
			if(_ic.state == InventoryCell.STATE.closed)
			{
				StartCoroutine(_ic.handleCell(InventoryCell.STATE.upgrade));
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns whichever comes first in cell order, an empty cell or a filled cell of the same
	/// type, so an earlier empty slot wins over a later match. Returns null when no cell qualifies.
	/// </summary>
	public InventoryCell GetFreeCell(item_loot _item)
	{
		foreach(InventoryCell _ic in gameState.Instance.actionBarCells)
		{
			if(_ic.state == InventoryCell.STATE.empty)
			{
				return _ic;
			}else if(_ic.state == InventoryCell.STATE.filled && _ic._item.type == _item.type)
			{
				return _ic;
			}
		}
		
		return null;
	}
	
	
	#region Inventory probes
	
	/// <summary>
	/// Endless per-frame loop. On a fresh click while the game is not paused, it raycasts from the
	/// mainCamera object's camera into the action bar layer and runs that cell's handleClick.
	/// btnPressed blocks new clicks until the handler finishes.
	/// </summary>
	public IEnumerator barTapUpdate()
	{
		Camera guiCam = GameObject.Find("mainCamera").GetComponent<Camera>();
		var btnPressed = false;
		while(true)
		{
			if(Input.GetMouseButtonDown(0) && !btnPressed && !dungeonManager.isGamePaused)
			{
				Ray ray = guiCam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				// Only colliders on layer 14 (the bar cells) are hit. Other GUI objects on layers 9,
				// 13 and 15 are ignored.
				if (Physics.Raycast(ray,out hit,Mathf.Infinity,1 << dungeonManager.guiActionBarId)) {
					// The cell index is the part of the collider name after the first underscore,
					// so a name like cell_5 selects actionBarCells[5]. A name without an
					// underscore throws.
					Int32 cellID = Convert.ToInt32(hit.collider.name.Split (new Char[] {'_'})[1]);
					btnPressed = true;
					yield return StartCoroutine(gameState.Instance.actionBarCells[cellID].handleClick());
					btnPressed = false;
				} 
			}
			yield return 0;
		}
	}
	
	/// <summary>
	/// Lowers the amount of the first filled cell of this type by one and reports whether such a
	/// cell was found. The cell's state is not changed here.
	/// </summary>
	public bool useItemIfExists(item_loot.TYPE type)
	{
		Boolean exists = false;
		foreach(InventoryCell _ic in gameState.Instance.actionBarCells)
		{
			if(_ic.state == InventoryCell.STATE.filled && _ic._item.type == type)
			{
				exists = true;
				_ic.amount--;
				break;
			}
		}
		
		return exists;
	}
	
	/// <summary>
	/// Same as useItemIfExists but returns the matched item, or null when no cell is filled with
	/// this type.
	/// </summary>
	public item_loot returnItemIfExitst(item_loot.TYPE type)
	{
		item_loot _item = null;
		foreach(InventoryCell _ic in gameState.Instance.actionBarCells)
		{
			if(_ic.state == InventoryCell.STATE.filled && _ic._item.type == type)
			{
				_item = _ic._item;
				_ic.amount--;
				break;
			}
		}
		
		return _item;
	}
	
	/// <summary>
	/// Read-only check; unlike the two methods above it leaves amounts alone.
	/// </summary>
	public bool IfItemExists(item_loot.TYPE type)
	{
		Boolean exists = false;
		foreach(InventoryCell _ic in gameState.Instance.actionBarCells)
		{
			if(_ic.state == InventoryCell.STATE.filled && _ic._item.type == type)
			{
				exists = true;
				break;
			}
		}
		
		return exists;
	}
	
	/// <summary>
	/// Counts every filled cell of this type and scales the result by dungeon depth: 2 per cell
	/// plus floor(tempDungeonNum*0.2) per cell. Two cells at tempDungeonNum 7 give 2*2 + 2*1 = 6,
	/// and no cells give 0.
	/// </summary>
	public int stackItemEffect(item_loot.TYPE type)
	{
		int stack = 0;
		foreach(InventoryCell _ic in gameState.Instance.actionBarCells)
		{
			if(_ic.state == InventoryCell.STATE.filled && _ic._item.type == type)
			{
				stack ++;
			}
		}
		
		return (2 * stack) + (stack * Mathf.FloorToInt(gameState.Instance.tempDungeonNum * 0.2f));
	}
	
	/// <summary>
	/// Adds each filled agility or crit item's damageValue to the matching chance. It adds rather
	/// than sets, so each call stacks the bonus again on top of the current values.
	/// </summary>
	public void allSameItems()
	{
		foreach(InventoryCell _ic in gameState.Instance.actionBarCells)
		{
			if(_ic.state == InventoryCell.STATE.filled)
			{	
				if(_ic._item.type == item_loot.TYPE.agil_type)
				{
					dungeonManager.use.initiativeChance += _ic._item.damageValue;
				}else if(_ic._item.type == item_loot.TYPE.crit_type)
				{
					dungeonManager.use.critChance += _ic._item.damageValue;
				}
			}
		}
	}
	
	/// <summary>
	/// A consumable first stacks onto the first filled cell of its type, adding one and returning.
	/// Otherwise the first empty cell takes the item with amount set to its durability, blinks, and
	/// applies the type's effect: lantern, compass and map broadcast events, armor broadcasts its
	/// value, and sword, crit and agility raise dungeonManager stats. With no empty cell nothing
	/// changes.
	/// </summary>
	public void AddLootToInventory (item_loot _item)
	{
		if(_item.quantity == item.QUANTITY.consumable)
		{
			foreach(InventoryCell _ic in gameState.Instance.actionBarCells)
			{
				if(_ic.state == InventoryCell.STATE.filled && _ic._item.type == _item.type)
				{
					_ic.amount += 1;
					
					return;
				}
			}
		}
		
		foreach(InventoryCell _ic in gameState.Instance.actionBarCells)
		{
			if(_ic.state == InventoryCell.STATE.empty)
			{
				_ic.iconSprite.spriteId = _ic.iconSprite.GetSpriteIdByName(_item.sprID);
				
				_ic.iconSprite.gameObject.active = true;
				
				// The count is shown only for consumables or items with more than one use.
				if(_item.quantity == item.QUANTITY.consumable || _item.durability > 1)
				{
					_ic.amountText.gameObject.active = true;
				}
				
				_ic.state = InventoryCell.STATE.filled;
				_ic.amount = _item.durability;
				
				_ic._item = _item;
				
				if(_item.loot_type == item.LOOT_TYPE.loot)
				{
					_ic.setquality();
				}
				
				use.StartCoroutine(_ic.iconBlink());
				
				switch(_item.type)
				{
					case item_loot.TYPE.lantern_type:
						Messenger.CoBroadcast("lantern_type");
					break;
					
					case item_loot.TYPE.compas_type:
						Messenger.CoBroadcast("compas_type");
					break;
					
					case item_loot.TYPE.treasureMap_type:
						Messenger.CoBroadcast("treasureMap_type");
					break;
					
					case item_loot.TYPE.sword_type:
						dungeonManager.use.baseAt += _item.damageValue;
					break;
					
					case item_loot.TYPE.armor_type:
						Messenger.CoBroadcast<int>("armor_type",_item.damageValue);
					break;
					
					case item_loot.TYPE.crit_type:
						dungeonManager.use.critChance += _item.damageValue;
					break;
					
					case item_loot.TYPE.agil_type:
						dungeonManager.use.initiativeChance += _item.damageValue;
					break;
				}
				
				break;
			}
		}
	}
	
	#endregion
	#endregion
}
