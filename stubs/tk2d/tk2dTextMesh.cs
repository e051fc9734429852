// Stand-in for the 2D Toolkit text mesh: blank art; text, colour, scale and maxChars are kept, and Commit makes the text the one shown.
using UnityEngine;

/// <summary>
/// A text drawn with a font. Nothing is drawn: setting text does not change what is shown;
/// Commit does, and shownText is the text at the last Commit. The text a prefab or level gives
/// is shown from the start: the first Awake commits it.
/// maxChars is kept but does not shorten the shown text.
/// </summary>
public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Vector3 scale = new Vector3(1f, 1f, 1f);
	public int maxChars = 0;
	public tk2dFontData font;

	private string shown = "";

	/// <summary>The text at the last Commit (what is on screen).</summary>
	public string shownText {
		get { return shown; }
	}

	void Awake() {
		Commit();
	}

	/// <summary>Makes the current text the one shown.</summary>
	public void Commit() {
		shown = text == null ? "" : text;
	}
}
