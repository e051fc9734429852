// Stand-in for the 2D Toolkit sprites (base, plain and sliced): blank art; colour, scale, sprite id and dimensions are kept as values.
using UnityEngine;

/// <summary>
/// A sprite drawn from a sprite collection. Nothing is drawn: the collection, sprite id, colour
/// and scale are kept, and spriteName tells the current sprite's name.
/// The state sits in public fields, so that Instantiate copies it.
/// </summary>
public class tk2dBaseSprite : MonoBehaviour {
	/// <summary>The sprite collection (a prefab or level may set it to `blank`).</summary>
	public tk2dSpriteCollectionData collection;

	public int spriteId = 0;
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Vector3 scale = new Vector3(1f, 1f, 1f);

	/// <summary>
	/// The name of the current sprite in its collection ("" when it has none).
	/// Setting it selects the sprite by name (set the collection first, if any).
	/// </summary>
	public string spriteName {
		get { return collection == null ? "" : collection.NameOf(spriteId); }
		set { spriteId = GetSpriteIdByName(value); }
	}

	/// <summary>The id of the named sprite in this sprite's collection (a blank one is made if there is none).</summary>
	public int GetSpriteIdByName(string name) {
		if (collection == null) collection = new tk2dSpriteCollectionData();
		return collection.GetSpriteIdByName(name);
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId) {
		collection = newCollection;
		spriteId = newSpriteId;
	}
}

/// <summary>A plain sprite.</summary>
public class tk2dSprite : tk2dBaseSprite {
}

/// <summary>A sliced (nine-patch) sprite: it also keeps its dimensions.</summary>
public class tk2dSlicedSprite : tk2dBaseSprite {
	public Vector2 dimensions = new Vector2(0f, 0f);
}
