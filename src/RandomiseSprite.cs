/*
 * Sets the sprite once at start to a name drawn at random from PotentialSpriteNames, each equally
 * likely.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomiseSprite : MonoBehaviour {

	public List<string> PotentialSpriteNames;
	public tk2dSprite theSprite;

	
	void Start () {

		int spriteChoice = Random.Range (0, PotentialSpriteNames.Count);
		theSprite.SetSprite (PotentialSpriteNames [spriteChoice]);
	}
}
