/*
 * Swaps the sprite's collection for a per-level part set loaded from Resources.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorPiece : MonoBehaviour {

	public List<string> PotentialSpriteNames;
	
	public tk2dSprite ourSprite;
	
	public void Setup(int Level)
	{
		string collectionName;
		// Level 1 gets the warehouse set; any other value gets the house set.
		switch(Level)
		{
		case 1: collectionName = "LevelPartSets/WarehousePartsData"; break;
		default: collectionName = "LevelPartSets/HousePartsData"; break;
		}

		ourSprite.Collection = Resources.Load(collectionName, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
	}
}
