// Stand-in for the 2D Toolkit text mesh: blank art; text, colour, scale and maxChars are kept, and Commit makes the text the one shown.
using UnityEngine;

/// <summary>
/// A text drawn with a font. Nothing is drawn: setting text does not change what is shown;
/// Commit does, and shownText is the text at the last Commit. The text a prefab or level gives
/// is shown from the start: the first Awake commits it.
/// maxChars is kept but does not shorten the shown text.
/// </summary>
public class tk2dTextMesh : MonoBehaviour {
	[SerializeField] protected string _text = "";
	[SerializeField] protected Color _color = new Color(1f, 1f, 1f, 1f);
	[SerializeField] protected Vector3 _scale = new Vector3(1f, 1f, 1f);
	[SerializeField] protected int _maxChars = 0;
	[SerializeField] protected tk2dFontData _font;

	private string shown = "";
	private bool awoken = false;

	public string text {
		set { _text = value; }
	}

	public Color color {
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale {
		get { return _scale; }
		set { _scale = value; }
	}

	public int maxChars {
		set { _maxChars = value; }
	}

	public tk2dFontData font {
		set { _font = value; }
	}

	/// <summary>The text at the last Commit (what is on screen).</summary>
	public string shownText {
		get { return shown; }
	}

	void Awake() {
		if (awoken) return;
		awoken = true;
		Commit();
	}

	/// <summary>Makes the current text the one shown.</summary>
	public void Commit() {
		shown = _text == null ? "" : _text;
	}
}
