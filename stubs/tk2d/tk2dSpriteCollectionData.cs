// Stand-in for 2D Toolkit's tk2dSpriteCollectionData and tk2dSpriteDefinition: a collection gains a blank definition for each unknown name asked of it (tk2d).
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour {
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public int GetSpriteIdByName (string spriteName) {
		for (int i = 0; i < spriteDefinitions.Length; i++)
			if (spriteDefinitions[i].name == spriteName) return i;
		Array.Resize(ref spriteDefinitions, spriteDefinitions.Length + 1);
		spriteDefinitions[spriteDefinitions.Length - 1] = new tk2dSpriteDefinition { name = spriteName };
		return spriteDefinitions.Length - 1;
	}
}

public class tk2dSpriteDefinition {
	public string name;
	public Vector2 texelSize = new Vector2(0.01f, 0.01f);
}
