using UnityEngine;

/// <summary>
/// The menu that uses a consumable of the action bar; it goes with the rune events.
/// </summary>
public class gui_useConsumableMenu : MonoBehaviour {
}
