using UnityEngine;

/// <summary>
/// The player's profile (staticLoader._gameProfile).
/// </summary>
public class profile {
}
