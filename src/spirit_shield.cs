using UnityEngine;

/// <summary>
/// A shield that takes monsters' hits in the hero's place while it has lives.
/// </summary>
public class spirit_shield : MonoBehaviour {
	public int lives;
}
