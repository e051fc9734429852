// Stand-in for the 2D Toolkit font data: blank art; a component on a font prefab, with no glyphs.
using UnityEngine;

public class tk2dFontData : MonoBehaviour {
}
