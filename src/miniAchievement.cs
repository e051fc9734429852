using UnityEngine;

/// <summary>
/// A small achievement of one run (res.ma_description by id); gameOver shows the best three.
/// </summary>
public class miniAchievement {
	public string id;
	public string name;
	public int price;
}
