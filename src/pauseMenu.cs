using UnityEngine;

/// <summary>
/// The pause menu and its buttons.
/// </summary>
public class pauseMenu : MonoBehaviour {
	public baseButton btnEnd;
	public baseButton musicBtn;
	public baseButton continueBtn;
}
