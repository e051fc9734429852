/*
 * Slot-machine tile pickup. While enabled it cycles a shuffled reel of seven faces every 0.15 s,
 * and the first click freezes the reel and applies the face showing. Rewards scale with
 * gameState.Instance.tempDungeonNum. Afterwards the tile is freed, and the object waits 0.6 s,
 * spawns a poof and is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class slotScript : baseObject
{
	public enum OBJECTS
	{
		coin,
		heart,
		sword,
		trap
	}
	public OBJECTS _object;

	[SerializeField]
	private tk2dSprite objSprite;


	/// <summary>
	/// Set by the first click; it stops the reel loop and makes later clicks return at once.
	/// </summary>
	private bool isSelected;




	public override void OnEnable()
	{
		base.OnEnable();
		StartCoroutine(randomChange());
	}

	public IEnumerator randomChange()
	{
		// Three coins, two traps, one sword and one heart, so a coin shows for three of every
		// seven steps.
		List<OBJECTS> objects = new List<OBJECTS>();
		objects.Add(OBJECTS.sword);
		objects.Add(OBJECTS.coin);
		objects.Add(OBJECTS.trap);
		objects.Add(OBJECTS.coin);
		objects.Add(OBJECTS.heart);
		objects.Add(OBJECTS.trap);
		objects.Add(OBJECTS.coin);


		List<OBJECTS> RandomObjects = new List<OBJECTS>();

		// Draws entries without replacement, so each run gets a random order with the same counts.
		while(objects.Count > 0){
			int id = Random.Range(0, objects.Count);
			RandomObjects.Add(objects[id]);
			objects.RemoveAt(id);
		}

		int num = 0;

		while(!isSelected){
			_object = RandomObjects[num];
			switch(_object)
			{
				case OBJECTS.coin:
					objSprite.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[5], 13);
					break;

				case OBJECTS.heart:
					objSprite.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[5], 15);
					break;	

				case OBJECTS.sword:
					objSprite.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[5], 14);
					objSprite.scale = new Vector3(0.9f, 0.9f, 0.9f);
					break;

				case OBJECTS.trap:
					objSprite.SwitchCollectionAndSprite(dungeonManager.use.sprDatas[5], 11);
					objSprite.scale = new Vector3(0.9f, 0.9f, 0.9f);
					break;							
			}

			num++;

			// Wraps after index 6, the last of the seven entries, and repeats the same shuffled
			// order.
			if(num > 6){
				num = 0;
			}

			yield return new WaitForSeconds(0.15f);
		}
	}

	public override IEnumerator clicked ()
	{
		yield return 0;
		if(isSelected){
			yield break;
		}

		isSelected = true;

		switch(_object)
		{
			case OBJECTS.coin:
				// Example: tempDungeonNum 5 gives ceil(1.25) = 2, so 3 + 4 = 7 coins; depth 4
				// gives 5 coins.
				int coinAmount = 3 + 2 * Mathf.CeilToInt(gameState.Instance.tempDungeonNum * 0.25f);
				guiController.use.createCurrencyInformer(coinAmount, "coins");
				guiController.use.createLootInfo(coinAmount, "coins", gameObject.transform.position, "+ ");
				break;

			case OBJECTS.heart:
				// Same step without the base: depth 1 gives ceil(0.25) = 1, so 2 hearts.
				int amount = 2 * Mathf.CeilToInt(gameState.Instance.tempDungeonNum * 0.25f);
				dungeonManager.use.heartAmount += amount;
				guiController.use.StartCoroutine(guiController.use.createBubles(guiController.valTYPE.hearts, gameObject.transform.position));
				guiController.use.createLootInfo(amount, "hearts", gameObject.transform.position, "+ ");
				break;	

			case OBJECTS.sword:
				guiController.use.StartCoroutine(guiController.use.createBubles(guiController.valTYPE.swords, gameObject.transform.position));
				dungeonManager.use.baseAt++;
				guiController.use.createLootInfo(1, "swords", gameObject.transform.position, "+ ");
				break;

			case OBJECTS.trap:
				Instantiate(res.fxs["skull"], new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -9), Quaternion.identity);
				// Uses ceil, so dungeon 5 costs 1 + 2 = 3 hearts; trap rounds down instead and
				// costs 2 for the same depth.
				int val = 1 + Mathf.CeilToInt(gameState.Instance.tempDungeonNum * 0.25f);
				dungeonManager.use.heartAmount -= val;
				gameState.Instance.trapsFallen ++;
				break;				
		}

		// The tile is marked empty at once, before the 0.6 s delay.
		parentTile._contains = cellTile.CONTAINS.nothing;
		parentTile.filled = false;

		yield return new WaitForSeconds(0.6f);
		dungeonManager.use.poofEffectPool.Spawn(new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -8), Quaternion.identity);
		Destroy(gameObject);
	}
}
