// Stand-in for the 2D Toolkit sprite collection: blank art, no pictures; every sprite name exists and gets an id.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite collection without pictures. Any name asked for exists: the first time a name is
/// asked for it gets the next id (0, 1, 2, ...). NameOf gives a name back from its id.
/// </summary>
public class tk2dSpriteCollectionData : Object {
	[SerializeField] private List<string> names = new List<string>();

	/// <summary>The names given ids so far; a name's index is its id.</summary>
	public IList<string> spriteNames {
		get { return names.AsReadOnly(); }
	}

	/// <summary>The id of the sprite with this name; a new name gets the next id.</summary>
	public int GetSpriteIdByName(string name) {
		if (name == null) name = "";
		int id = names.IndexOf(name);
		if (id < 0) {
			names.Add(name);
			id = names.Count - 1;
		}
		return id;
	}

	/// <summary>The name of sprite id, or "" for an id no name has been given yet.</summary>
	public string NameOf(int id) {
		if (id < 0 || id >= names.Count) return "";
		return names[id];
	}
}
