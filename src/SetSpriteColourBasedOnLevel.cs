using UnityEngine;
using System.Collections.Generic;

public class SetSpriteColourBasedOnLevel : MonoBehaviour {

	public tk2dSprite theSprite;

    public List<Color> levelColours;

	//Colour the sprite for the given level
	public void Setup (int Level) {
		theSprite.color = levelColours[Level];
	}
}
