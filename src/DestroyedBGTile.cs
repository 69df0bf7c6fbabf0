/*
 * Sets both sprite and shadow to the wall sprite numbered by the tile value.
 */
using UnityEngine;

public class DestroyedBGTile : MonoBehaviour {

	public tk2dSprite ourSprite, ourShadow;
	
	public void Setup(int tileValue)
	{
		ourSprite.SetSprite("Wall_1_" + tileValue);
		ourShadow.SetSprite("Wall_1_" + tileValue);
	}
}
