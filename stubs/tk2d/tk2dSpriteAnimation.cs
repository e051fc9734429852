// Stand-in for the 2D Toolkit sprite animation library: blank art, clips without frames; every clip name exists and gets an id.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An animation library whose clips have no frames. Any clip name asked for exists: the first
/// time a name is asked for it gets the next clip id (0, 1, 2, ...).
/// </summary>
public class tk2dSpriteAnimation : Object {
	[SerializeField] private List<string> names = new List<string>();

	/// <summary>The clip names given ids so far; a name's index is its clip id.</summary>
	public IList<string> clipNames {
		get { return names.AsReadOnly(); }
	}

	/// <summary>The id of the clip with this name; a new name gets the next id.</summary>
	public int GetClipIdByName(string name) {
		if (name == null) name = "";
		int id = names.IndexOf(name);
		if (id < 0) {
			names.Add(name);
			id = names.Count - 1;
		}
		return id;
	}

	/// <summary>The name of clip id, or "" for an id no name has been given yet.</summary>
	public string NameOf(int id) {
		if (id < 0 || id >= names.Count) return "";
		return names[id];
	}
}
