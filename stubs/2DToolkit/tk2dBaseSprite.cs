// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite and kin): components holding their sprite, colour and scale; no art.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One sprite of a collection; only its name is known here.</summary>
public class tk2dSpriteDefinition
{
	public string name;
}

/// <summary>A sprite collection (art atlas). There is no art, so it holds nothing.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour { }

public class tk2dBaseSprite : MonoBehaviour
{
	// One collection for every sprite: a name gets an id on its first use; id 0 is the blank sprite.
	static readonly List<tk2dSpriteDefinition> sDefinitions = new List<tk2dSpriteDefinition> { new tk2dSpriteDefinition { name = "" } };

	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int SortingOrder;
	public int spriteId;

	public tk2dSpriteDefinition CurrentSprite { get { return sDefinitions[spriteId]; } }

	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }

	public bool SetSprite(string spriteName)
	{
		int id = sDefinitions.FindIndex(d => d.name == spriteName);
		if (id < 0)
		{
			id = sDefinitions.Count;
			sDefinitions.Add(new tk2dSpriteDefinition { name = spriteName });
		}
		spriteId = id;
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}

public class tk2dTiledSprite : tk2dBaseSprite { }
