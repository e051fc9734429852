using UnityEngine;

/// <summary>
/// A chest on a tile.
/// </summary>
public class chest : baseObject {
}
