/*
 * Handles using runes and other consumables from the inventory. OnEnable binds message names to
 * coroutines, and each coroutine applies one effect. Targeting runes first check isUsingRune and
 * raise every active mob and its tile into a cast view through abilityScreenHandler. They then
 * poll each frame for a mouse-button release, raycast through abilityCamera and find the clicked
 * tile from its collider name. A click ends the rune through endAbility, which clears isUsingRune,
 * broadcasts cancel_rune and reverts the cast view through abilityScreenHandlerOff. The map,
 * compass and lantern handlers instead place fading icon sprites on unopened tiles.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class runes : MonoBehaviour {
	public  tk2dCamera mainCamera;
	public  tk2dCamera abilityCamera;
	public  LayerMask abilityLayer;
	/// <summary>
	/// True from the click that resolves a targeting rune until endAbility clears it 0.1 s later;
	/// the isUsingRune message can also set it. Handlers that check it return at once while it is
	/// set, so two targeting runes never poll input together.
	/// </summary>
	public 	bool isUsingRune;
	/// <summary>
	/// Assigned in Awake so this component can be reached statically.
	/// </summary>
	public	static runes use;
	
	/// <summary>
	/// Set by powerRune_type; nothing in this class clears it.
	/// </summary>
	public bool usingPowerBoost;
	/// <summary>
	/// Set by firstStrikeRune_type; nothing in this class clears it.
	/// </summary>
	public bool usingFirstStrike;
	
	void OnEnable(){
		
		// Targeting and buff handlers receive the inventory cell so they can spend one charge from
		// it when the effect lands.
		Messenger.CoAddListener("endAbility", endAbility);
		Messenger.CoAddListener<InventoryCell, gui_useConsumableMenu>("angelBoots_type", angelBoots_type);
		Messenger.CoAddListener<InventoryCell, gui_useConsumableMenu>("icePrison_type", icePrison_type);
		Messenger.CoAddListener<InventoryCell, gui_useConsumableMenu>("fireball_type", fireballRune_type);
		Messenger.CoAddListener<InventoryCell, gui_useConsumableMenu>("firstStrike_type", firstStrikeRune_type);
		Messenger.CoAddListener<InventoryCell, gui_useConsumableMenu>("power_type", powerRune_type);
		Messenger.CoAddListener<InventoryCell, gui_useConsumableMenu>("thunder_type", thunder_type);
		Messenger.CoAddListener<InventoryCell, gui_useConsumableMenu>("moveEnemy_type", moveEnemy_type);
		Messenger.CoAddListener<InventoryCell, gui_useConsumableMenu>("polymorph_type", polymorph_type);
		Messenger.CoAddListener<InventoryCell, gui_useConsumableMenu>("invisibility_type", invisibility_type);
		Messenger.CoAddListener<InventoryCell, gui_useConsumableMenu>("poison_type", poison_type);
		Messenger.CoAddListener<InventoryCell, gui_useConsumableMenu>("curse_type", curse_type);
		
		Messenger.CoAddListener("compas_type", compas_type);
		Messenger.CoAddListener("lantern_type", lantern_type);
		Messenger.CoAddListener("treasureMap_type", treasureMap_type);
		
		// armor_type ignores its int argument.
		Messenger.CoAddListener<int>("armor_type", armor_type);
		
		// Bound as a plain listener rather than a coroutine, so the flag changes as soon as the
		// message arrives.
		Messenger.AddListener<bool>("isUsingRune", boolRuneUse);
	}
	
	//deactivate
	void OnDisable(){
		
	}
	
	void boolRuneUse(bool b){
		
		isUsingRune = b;
		
	}
	
	//init scripts and values 
	void Awake(){
		use = this;
	}
	
	IEnumerator curse_type(InventoryCell invCell, gui_useConsumableMenu _guiMenu){
		
		// This early exit does not go through endAbility, so the cast view is never raised.
		if(isUsingRune) yield break;
		// The cast view is fully set up before input polling starts.
		yield return StartCoroutine (abilityScreenHandler());
		
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		monster m = null;	
		// Polls once per frame until the mouse button is released. The first release ends the rune
		// either way, so a miss, a closed tile or a non-monster tile cancels it without spending a
		// charge.
		while(true){
		if(Input.GetMouseButtonUp(0)){
			
			isUsingRune = true;
			
			ray = abilityCamera.camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast (ray, out hit, Mathf.Infinity, abilityLayer)) {
				
				// The tile index is the second '_'-separated part of the collider name: a collider
				// named a_12 resolves to TileList[12].
				string[] words = hit.collider.name.Split('_'); 
				cellTile tile = dungeonManager.use.TileList[Convert.ToInt32(words[1])];
				
					// Only opened tiles holding a monster are valid targets.
					if(tile!=null && tile._contains == cellTile.CONTAINS.monster && tile.opened){
					
					 m = tile.container.GetComponent<monster>();
					
					// A magic-resistant monster only gets the resistance splash. The charge is
					// kept, and control falls through to the cancelling endAbility below.
					if(m.abilities == monster.ABILITIES.magicResistance){
						StartCoroutine(guiController.use.showTextSplash(m.transform.position, "resistance"));
					}
					
					if(m!= null && m.abilities != monster.ABILITIES.magicResistance){
						
						Instantiate(res.fxs["skull"], new Vector3(m.transform.position.x, m.transform.position.y, -9f), Quaternion.identity);
						// The debuff grows with dungeon depth: on tempDungeonNum 23 it adds 1 +
						// floor(2.3) = 3.
						m.attackDebufs+= 1+Mathf.FloorToInt(gameState.Instance.tempDungeonNum*0.1f);
																
						// Only a successful cast marks magicUsed and spends one charge.
						dungeonManager.use.magicUsed = true;
						invCell.amount--;
						// endAbility is started rather than awaited, so this coroutine exits at
						// once while the 0.1 s wait runs on its own.
						StartCoroutine(endAbility());
						yield break;
						}					
					}
			}				
		
			StartCoroutine(endAbility());
			yield break;
		}
		yield return true;
		}
	}
	
	/// <summary>
	/// Uses the same targeting flow as curse_type; a hit adds three poison steps and starts the
	/// monster's Poisoned coroutine.
	/// </summary>
	IEnumerator poison_type(InventoryCell invCell, gui_useConsumableMenu _guiMenu){
			
		if(isUsingRune) yield break;
		yield return StartCoroutine (abilityScreenHandler());
		
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		monster m = null;	
		while(true){
		if(Input.GetMouseButtonUp(0)){
			
			isUsingRune = true;
			
			ray = abilityCamera.camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast (ray, out hit, Mathf.Infinity, abilityLayer)) {
				
				string[] words = hit.collider.name.Split('_'); 
				cellTile tile = dungeonManager.use.TileList[Convert.ToInt32(words[1])];
				
				if(tile!=null && tile._contains == cellTile.CONTAINS.monster && tile.opened){
				
					 m = tile.container.GetComponent<monster>();
					
					if(m.abilities == monster.ABILITIES.magicResistance){
						StartCoroutine(guiController.use.showTextSplash(m.transform.position, "resistance"));
					}
						
					if(m!= null && m.abilities != monster.ABILITIES.magicResistance){
						
						Instantiate(res.fxs["skull"], new Vector3(m.transform.position.x, m.transform.position.y, -9f), Quaternion.identity);
						m.poisonSteps +=3;
						// Runs on gameState.Instance rather than on this component, so it outlives
						// this coroutine.
						gameState.Instance.StartCoroutine(m.Poisoned());
						
						dungeonManager.use.magicUsed = true;
						invCell.amount--;
						StartCoroutine(endAbility());
						yield break;
						}					
					}
			}			
			
			StartCoroutine(endAbility());
			yield break;
		}
		yield return true;
		}
	}

	/// <summary>
	/// Shared exit for the runes. After 0.1 s it clears isUsingRune, broadcasts cancel_rune, counts
	/// one more scroll used and fades the cast view out. scrollsUsed also rises on cancelled
	/// clicks, because those paths call this too.
	/// </summary>
	public IEnumerator endAbility(){
		yield return new WaitForSeconds(0.1f);
		isUsingRune = false;
		
		Messenger.CoBroadcast("cancel_rune");
		
		gameState.Instance.scrollsUsed ++;
		yield return StartCoroutine (abilityScreenHandlerOff());
	}
	
	/// <summary>
	/// Recomputes attack for each non-null active mob, the same work as checkArmor, but run as a
	/// message coroutine.
	/// </summary>
	IEnumerator armor_type(int val){
		
		foreach(monster m in dungeonManager.use.activeMobs.Values){
			if(m != null){
				m.calcAtt();
			}	
		}	
		
		yield return 0;		
	}
	
	public void checkArmor(){
		
		foreach(monster m in dungeonManager.use.activeMobs.Values){
			if(m != null){
				m.calcAtt();
			}	
		}	
			
	}
	
	/// <summary>
	/// Marks each unopened chest and loot bag that has no icon yet with a sprite from sprDatas[5].
	/// The icons sit at z 5.5 and fade from transparent to 0.7 alpha over 0.3 s.
	/// </summary>
	IEnumerator treasureMap_type(){
		
		GameObject sprObjPrefab = Resources.Load("sprObj") as GameObject;
		GameObject o = null;
		
		foreach(cellTile tile in dungeonGenerator.use.cellTilesList){
				
			if(tile._contains == cellTile.CONTAINS.chest){
				
				if(!tile.opened && tile.iconSpriteObj == null){
					o = Instantiate(sprObjPrefab, new Vector3(tile.selfObject.transform.position.x, tile.selfObject.transform.position.y, 5.5f), Quaternion.identity) as GameObject;
					tk2dSprite spr = o.GetComponent<tk2dSprite>();
					spr.SwitchCollectionAndSprite (dungeonManager.use.sprDatas[5],22);
					spr.scale =new Vector3(1f, 1f, 1f);
					spr.color = new Color(0f, 0f, 0f, 0f);
			
					StartCoroutine (tween.use.alpha(spr, 0.7f, 0.3f));
					// Storing the icon on the tile makes the iconSpriteObj == null check skip it
					// on later uses, so repeated maps add no duplicates.
					tile.iconSpriteObj = o;
				}
			}
			
			else if(tile._contains == cellTile.CONTAINS.lootBag){
				
				if(!tile.opened && tile.iconSpriteObj == null){
					o = Instantiate(sprObjPrefab, new Vector3(tile.selfObject.transform.position.x, tile.selfObject.transform.position.y, 5.5f), Quaternion.identity) as GameObject;
					tk2dSprite spr = o.GetComponent<tk2dSprite>();
					spr.SwitchCollectionAndSprite (dungeonManager.use.sprDatas[5],23);
					spr.scale =new Vector3(1f, 1f, 1f);
					spr.color = new Color(0f, 0f, 0f, 0f);
			
					StartCoroutine (tween.use.alpha(spr, 0.7f, 0.3f));
					tile.iconSpriteObj = o;
				}
			}		
		}
			
		
		yield return 0;				
	}
	
	/// <summary>
	/// Shows a master-key icon on the tile of each living mob that is not ranged, holds a key, and
	/// stands on an unopened tile with no icon yet.
	/// </summary>
	IEnumerator compas_type(){
		
		GameObject sprObjPrefab = Resources.Load("sprObj") as GameObject;
		GameObject o = null;
		
		foreach (monster m in dungeonManager.use.allMobs){
			
			if(!m.isPerished && !m.parentTile.opened && m.weaponType != monster.WEAPONTYPE.ranged && m.hasKey && m.parentTile.iconSpriteObj == null){
				o = Instantiate(sprObjPrefab, new Vector3(m.parentTile.selfObject.transform.position.x, m.parentTile.selfObject.transform.position.y, 5.5f), Quaternion.identity) as GameObject;
				tk2dSprite spr = o.GetComponent<tk2dSprite>();
			
				// The frame set here is replaced at once by the name lookup on the next line.
				spr.SwitchCollectionAndSprite (dungeonManager.use.sprDatas[3], 0);
				spr.spriteId = spr.GetSpriteIdByName("masterKeyNormal");
				spr.scale =new Vector3(1f, 1f, 1f);
				spr.color = new Color(1f, 1f, 1f, 0f);
				StartCoroutine (tween.use.alpha(spr, 1, 0.3f));
				m.parentTile.iconSpriteObj = o;
			}	
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// Sets haveLantern on the dungeon manager, then marks each unopened trap tile without an icon
	/// with a skull sprite at 1.3 scale.
	/// </summary>
	IEnumerator lantern_type(){
		
		GameObject sprObjPrefab = Resources.Load("sprObj") as GameObject;
		GameObject o = null;
		
		dungeonManager.use.haveLantern = true;
		
		foreach(cellTile tile in dungeonGenerator.use.cellTilesList){
				
			if(tile._contains == cellTile.CONTAINS.trap){
				
				if(!tile.opened && tile.iconSpriteObj == null){
					o = Instantiate(sprObjPrefab, new Vector3(tile.selfObject.transform.position.x, tile.selfObject.transform.position.y, 5.5f), Quaternion.identity) as GameObject;
					tk2dSprite spr = o.GetComponent<tk2dSprite>();
				
					spr.SwitchCollectionAndSprite (dungeonManager.use.sprDatas[5],0);
					spr.spriteId = spr.GetSpriteIdByName("skull");
					spr.scale =new Vector3(1.3f, 1.3f, 1.3f);
					spr.color = new Color(0f, 0f, 0f, 0f);
					StartCoroutine (tween.use.alpha(spr, 1, 0.3f));
					tile.iconSpriteObj = o;
				}	
			}			
		}
			
		yield return 0;			
	}
	
	/// <summary>
	/// Needs no target and does not check isUsingRune. It spends the charge and waits for
	/// endAbility to finish before flagging the hero invisible to all mobs and unblocking the
	/// active ones.
	/// </summary>
	IEnumerator invisibility_type(InventoryCell invCell, gui_useConsumableMenu _guiMenu){
		
		invCell.amount--;		
		yield return StartCoroutine(endAbility());
		
		foreach(monster m in dungeonManager.use.allMobs){
			m.heroInvisible = true;
		}
		
		foreach(monster m in dungeonManager.use.activeMobs.Values){
			m.deblock();
		}
	}  
	
	/// <summary>
	/// Spends the charge and waits for endAbility to finish before broadcasting menu_dungeonPassed.
	/// </summary>
	IEnumerator angelBoots_type(InventoryCell invCell, gui_useConsumableMenu _guiMenu){
		
		invCell.amount--;
		yield return StartCoroutine(endAbility());
		
		Messenger.CoBroadcast("menu_dungeonPassed");
	}
	
	/// <summary>
	/// Uses the same targeting flow as curse_type; a hit adds three freeze steps and starts Freeze
	/// on gameState.Instance, with no hit effect spawned.
	/// </summary>
	IEnumerator icePrison_type(InventoryCell invCell, gui_useConsumableMenu _guiMenu){
			
		if(isUsingRune) yield break;
		yield return StartCoroutine (abilityScreenHandler());
		
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		monster m = null;	
		while(true){
		if(Input.GetMouseButtonUp(0)){
			
			isUsingRune = true;
			
			ray = abilityCamera.camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast (ray, out hit, Mathf.Infinity, abilityLayer)) {
				
				string[] words = hit.collider.name.Split('_'); 
				cellTile tile = dungeonManager.use.TileList[Convert.ToInt32(words[1])];
				
				if(tile!=null && tile._contains == cellTile.CONTAINS.monster && tile.opened){
				
					m = tile.container.GetComponent<monster>();
					
					if(m.abilities == monster.ABILITIES.magicResistance){
						StartCoroutine(guiController.use.showTextSplash(m.transform.position, "resistance"));
					}
					
					if(m!= null && m.abilities != monster.ABILITIES.magicResistance){
						m.freezeSteps +=3;
						gameState.Instance.StartCoroutine(m.Freeze());
						
						
					    dungeonManager.use.magicUsed = true;
						invCell.amount--;
						StartCoroutine(endAbility());
						yield break;
						}					
					}
			}
						
			StartCoroutine(endAbility());
			yield break;			
		}
		yield return true;
		}
	}
	
	/// <summary>
	/// Uses the targeting flow of curse_type. Resistant monsters and sheep get the resistance
	/// splash and cost nothing; any other monster is changed by Polymorph and one charge is spent.
	/// </summary>
	IEnumerator polymorph_type(InventoryCell invCell,gui_useConsumableMenu _guiMenu){
		
		if(isUsingRune) yield break;
		yield return StartCoroutine (abilityScreenHandler());
		
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		monster m = null;	
		while(true){
		if(Input.GetMouseButtonUp(0)){
			
			isUsingRune = true;
			
			ray = abilityCamera.camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast (ray, out hit, Mathf.Infinity, abilityLayer)) {
				
				string[] words = hit.collider.name.Split('_'); 
				cellTile tile = dungeonManager.use.TileList[Convert.ToInt32(words[1])];
				
				if(tile!=null && tile._contains == cellTile.CONTAINS.monster && tile.opened){
				
					m = tile.container.GetComponent<monster>();
					
					if(m != null){
						if(m.abilities == monster.ABILITIES.magicResistance || m.monsterName == monster.MONSTERNAME.sheep){
							StartCoroutine(guiController.use.showTextSplash(m.transform.position, "resistance"));
						}
						else{
							m.Polymorph();

						    dungeonManager.use.magicUsed = true;	
							invCell.amount--;
							StartCoroutine(endAbility());
							yield break;
						}
					}
					
				}					
			}
			
			StartCoroutine(endAbility());
			yield break;
			
		}
		yield return true;
		}
	}	
	
	/// <summary>
	/// Moves the clicked monster to a random tile from playerManager's openTilesList; resistant and
	/// arena monsters are refused.
	/// </summary>
	IEnumerator moveEnemy_type(InventoryCell invCell, gui_useConsumableMenu _guiMenu){
				
		if(isUsingRune) yield break;
		yield return StartCoroutine (abilityScreenHandler());
		
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		monster m = null;	
		while(true){
		if(Input.GetMouseButtonUp(0)){
			
			isUsingRune = true;
			
			ray = abilityCamera.camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast (ray, out hit, Mathf.Infinity, abilityLayer)) {
				
				string[] words = hit.collider.name.Split('_'); 
				cellTile tile = dungeonManager.use.TileList[Convert.ToInt32(words[1])];
				
				if(tile!=null && tile._contains == cellTile.CONTAINS.monster && tile.opened){
				
					
					m = tile.container.GetComponent<monster>();
					
					if(m.abilities == monster.ABILITIES.magicResistance || m.isArena){
						StartCoroutine(guiController.use.showTextSplash(m.transform.position, "resistance"));
					}
					else if(m!= null && m.abilities != monster.ABILITIES.magicResistance  && !m.isArena){
							
						List <cellTile> tempTiles = playerManager.use.openTilesList;			
					
						// With no open tiles the rune ends without spending a charge. This also
						// keeps teleport from indexing an empty list.
						if(tempTiles.Count<=0){
							StartCoroutine(endAbility());
							yield break;
						}
						
						teleport(m, tempTiles);
						
						dungeonManager.use.magicUsed = true;	
						invCell.amount--;
						StartCoroutine(endAbility());
						yield break;
						}					
				}			
			}
			
			StartCoroutine(endAbility());
			yield break;
		}
		yield return true;
		}
	}		
	
	/// <summary>
	/// Draws an index in [0, Count), because the int overload of Random.Range excludes its upper
	/// bound: with 3 tiles it draws 0, 1 or 2. It then moves the monster and removes that index
	/// from openTilesList. In moveEnemy_type tempTiles is that same list, so the used tile cannot
	/// be drawn again.
	/// </summary>
	public void teleport(monster m, List <cellTile> tempTiles){
		
		int rndmTileIndex = UnityEngine.Random.Range(0, tempTiles.Count);
							
		cellTile teleportPos = tempTiles[rndmTileIndex];
		
		m. ChangePosition(teleportPos);
		
		playerManager.use.openTilesList.RemoveAt(rndmTileIndex);
	}
	
	/// <summary>
	/// Halves the target's hp, rounded up, then chains damage to each other active, non-resistant
	/// mob, scaled from the target's remaining hp.
	/// </summary>
	IEnumerator thunder_type(InventoryCell invCell, gui_useConsumableMenu _guiMenu){
			
		if(isUsingRune) yield break;
		yield return StartCoroutine (abilityScreenHandler());
		
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		monster m = null;	
		while(true){
		if(Input.GetMouseButtonUp(0)){
			
			isUsingRune = true;
			
			ray = abilityCamera.camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast (ray, out hit, Mathf.Infinity, abilityLayer)) {
				
				string[] words = hit.collider.name.Split('_'); 
				cellTile tile = dungeonManager.use.TileList[Convert.ToInt32(words[1])];
				
				if(tile!=null && tile._contains == cellTile.CONTAINS.monster && tile.opened){
				
					
					 m = tile.container.GetComponent<monster>();
					
					
					if(m.abilities == monster.ABILITIES.magicResistance){
						StartCoroutine(guiController.use.showTextSplash(m.transform.position, "resistance"));
					}
					
					// A resistant target takes no damage itself, but the chain below still runs
					// and the charge is spent.
					if(m!= null){
					
						Instantiate(res.fxs["fx_thunder"], new Vector3(m.transform.position.x, m.transform.position.y, -9f), Quaternion.identity);
						int totalDamage = Mathf.CeilToInt(m.hp*0.5f);
						
						if(m.abilities != monster.ABILITIES.magicResistance){
							m.hp -= totalDamage;	
							guiController.use.StartCoroutine(guiController.use.showDamage(m.transform.position, totalDamage));
						}
						
						// Works on a copy of activeMobs, so the target can be dropped from the
						// chain without changing the shared dictionary.
						Dictionary<int, monster> tempDict = new Dictionary<int, monster>(dungeonManager.use.activeMobs);
						tempDict.Remove(m.cellID);
						
						float atVal = 0.4f;
						
						foreach(monster otherMob in tempDict.Values){
							if(otherMob.abilities != monster.ABILITIES.magicResistance){
								// Each chained hit uses the target's reduced hp and a factor that
								// starts at 0.4 and drops by 0.1 per hit, with a floor of 0.15. A
								// target at 13 hp takes 7 and keeps 6; the mobs visited next take
								// 3, 2, 2, 1, then 1 each.
								totalDamage = Mathf.CeilToInt(m.hp*atVal);
								atVal-=0.1f;
								atVal = Mathf.Clamp(atVal, 0.15f, 0.5f);
								otherMob.hp -= totalDamage; 
								guiController.use.StartCoroutine(guiController.use.showDamage(otherMob.transform.position, totalDamage));
								Instantiate(res.fxs["fx_thunder"], new Vector3(otherMob.transform.position.x, otherMob.transform.position.y, -9f), Quaternion.identity);
							}
						}

						dungeonManager.use.magicUsed = true;	
						invCell.amount--;
						StartCoroutine(endAbility());
						yield break;
						}					
					}
			}
			
			StartCoroutine(endAbility());
			yield break;
			}
		yield return true;
		}
	}			
	
	/// <summary>
	/// Uses the same targeting flow as curse_type. Damage is the item's damageValue plus three
	/// quarters of tempDungeonNum, rounded down.
	/// </summary>
	IEnumerator fireballRune_type(InventoryCell invCell, gui_useConsumableMenu _guiMenu){
			
		if(isUsingRune) yield break;
		
		yield return StartCoroutine (abilityScreenHandler());
		
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		monster m = null;	
		while(true){		
		if(Input.GetMouseButtonUp(0)){
			
			isUsingRune = true;
			
			ray = abilityCamera.camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast (ray, out hit, Mathf.Infinity, abilityLayer)) {
				
				string[] words = hit.collider.name.Split('_'); 
				cellTile tile = dungeonManager.use.TileList[Convert.ToInt32(words[1])];
				
				if(tile!=null && tile._contains == cellTile.CONTAINS.monster && tile.opened){
				
					 m = tile.container.GetComponent<monster>();
					
					if(m.abilities == monster.ABILITIES.magicResistance){
						StartCoroutine(guiController.use.showTextSplash(m.transform.position, "resistance"));
					}
						
					if(m!= null && m.abilities != monster.ABILITIES.magicResistance){
						
						Instantiate(res.fxs["fx_fireAOE"], new Vector3(m.transform.position.x, m.transform.position.y, -9f), Quaternion.identity);
						// Example: damageValue 5 on tempDungeonNum 6 gives 5 + floor(4.5) = 9.
						int totalDamage =invCell._item.damageValue+ Mathf.FloorToInt(gameState.Instance.tempDungeonNum*0.75f);
						m.hp -= totalDamage;
						guiController.use.StartCoroutine(guiController.use.showDamage(m.transform.position, totalDamage));
						
						invCell.amount--;
						dungeonManager.use.magicUsed = true;
						StartCoroutine(endAbility());
						yield break;
						}					
					}
				}			
			
			StartCoroutine(endAbility());
			yield break;
			}
		yield return true;
		}
	}			
	
	/// <summary>
	/// Needs no target. It sets usingFirstStrike, starts firstStrikeBoost on the hero script so it
	/// runs on that object, spends the charge and ends through endAbility.
	/// </summary>
	IEnumerator firstStrikeRune_type(InventoryCell invCell,gui_useConsumableMenu _guiMenu){
		if(isUsingRune) yield break;
		
		usingFirstStrike = true;
		gameState.Instance.hScript.StartCoroutine(gameState.Instance.hScript.firstStrikeBoost());
		invCell.amount--;
		dungeonManager.use.magicUsed = true;
		StartCoroutine(endAbility());
			
		yield break;
	}	
	
	/// <summary>
	/// Needs no target. It sets usingPowerBoost, starts powerBoost on the hero script, marks
	/// magicUsed, spends the charge and ends through endAbility.
	/// </summary>
	IEnumerator powerRune_type(InventoryCell invCell, gui_useConsumableMenu _guiMenu){
		
		if(isUsingRune) yield break;
		
		usingPowerBoost = true;
		gameState.Instance.hScript.StartCoroutine(gameState.Instance.hScript.powerBoost());
		
		dungeonManager.use.magicUsed = true;
		invCell.amount--;
		
		StartCoroutine(endAbility());
		
		yield break;
	}
	
	private void DestroyExplosion(tk2dAnimatedSprite sprite, int clipId){
		sprite.animationCompleteDelegate = null;
		Destroy(sprite.gameObject);
	}
	
	/// <summary>
	/// Undoes abilityScreenHandler. It fades blackBg out over 0.05 s, removes the cast prompt,
	/// returns each active mob to temp_pos, pushes its stats back to z -8 and puts its tile
	/// hierarchy back on layer 0.
	/// </summary>
	IEnumerator abilityScreenHandlerOff(){
		
		StopCoroutine("tween.use.alpha");
		yield return StartCoroutine (tween.use.alpha(dungeonManager.use.blackBg, 0f, 0.05f));
		
		// The broadcast is sent only when destroy_castInformer has an entry in the event table.
		if(Messenger.eventTable.ContainsKey("destroy_castInformer")){
			Messenger.Broadcast<string>("destroy_castInformer", "castInformer");	
		}
		
		foreach(monster m in dungeonManager.use.activeMobs.Values){
			m.selfTransform.position = m.temp_pos;
			m.mStats.position = new Vector3(m.mStats.position.x, m.mStats.position.y, -8f);
			changeLayer(m.parentTile.selfObject, 0);
		}
		yield return true;
	}
	
	/// <summary>
	/// Waits one frame, then shows the blinking prompt tagged castInformer. It lifts every active
	/// mob to z 0, its stats to z -9.5 and its tile hierarchy onto layer 15.
	/// </summary>
	IEnumerator abilityScreenHandler(){
		
		yield return true;
		
		tween.use.showText("Choose enemy to cast", "castInformer", new Vector3(320, 20, 1), tween.TEXTSHOW_MODE.blink);
		
		foreach(monster m in dungeonManager.use.activeMobs.Values){
			m.selfTransform.position = new Vector3(m.selfTransform.position.x, m.selfTransform.position.y, 0);
			m.mStats.position = new Vector3(m.mStats.position.x, m.mStats.position.y, -9.5f);
			changeLayer(m.parentTile.selfObject, 15);
		}
		
	}
	
	/// <summary>
	/// GameObject.layer is set per object and is not inherited, so the layer is applied to g and,
	/// recursively, to every descendant.
	/// </summary>
	private void changeLayer(GameObject g, int layerVal){
		g.layer = layerVal;
		
		foreach(Transform t in g.transform){
			
			t.gameObject.layer = layerVal;
			changeLayer(t.gameObject, layerVal);
		}
	}
	
}
