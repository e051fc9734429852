using UnityEngine;

/// <summary>
/// The menu that uses a consumable of the action bar (noteMenus/menu_useConsumable): the item's
/// name and description, a use button and a cancel button. The cell tapped raises the item's
/// event with this menu; opening and closing come from base_messenger.
/// </summary>
public class gui_useConsumableMenu : notifyMenu_message {
}
