// Stand-in for the 2D Toolkit sprite collection and animation library: blank art, no pictures and clips without frames; every name exists and gets an id.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Blank art's names: any name asked for exists; the first time a name is asked for it gets the
/// next id (0, 1, 2, ...). NameOf gives a name back from its id ("" for an id with no name yet).
/// </summary>
public abstract class tk2dBlankNames : Object {
	[SerializeField] private List<string> names = new List<string>();

	internal int IdOf(string name) {
		if (name == null) name = "";
		int id = names.IndexOf(name);
		if (id < 0) {
			names.Add(name);
			id = names.Count - 1;
		}
		return id;
	}

	public string NameOf(int id) {
		if (id < 0 || id >= names.Count) return "";
		return names[id];
	}
}

/// <summary>A sprite collection without pictures.</summary>
public class tk2dSpriteCollectionData : tk2dBlankNames {
	public int GetSpriteIdByName(string name) {
		return IdOf(name);
	}
}

/// <summary>An animation library whose clips have no frames.</summary>
public class tk2dSpriteAnimation : tk2dBlankNames {
	public int GetClipIdByName(string name) {
		return IdOf(name);
	}
}
