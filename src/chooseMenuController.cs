/*
 * Keeps the dungeon number and its label in step. At start it keeps the game state alive across
 * scene loads, starts it, and shows its current dungeon level.
 */
using UnityEngine;

public class chooseMenuController : MonoBehaviour {

	public tk2dTextMesh dungeonNumText;
	private int _dungeonNum = 1;

	public int dungeonNum{
		get{
			return _dungeonNum;
		}set{
			_dungeonNum = value;
			dungeonNumText.text = "Dungeon: "+_dungeonNum.ToString();
			dungeonNumText.Commit();
		}
	}

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameState.Instance);
		gameState.Instance.startState();
		dungeonNum = gameState.Instance.currentDungeonLevel;
	}
}
