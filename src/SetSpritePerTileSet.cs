using UnityEngine;

public class SetSpritePerTileSet : MonoBehaviour {

	public tk2dSprite theSprite;

	//Swap the sprite to the same one from the current tile set
	public void Setup (TileManager t) {

		theSprite.SetSprite(t.TileSet,theSprite.CurrentSprite.name);
	}
	void Update ()
    {
	
	}
}
