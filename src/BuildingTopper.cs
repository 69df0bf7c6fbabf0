/*
 * Chooses a rooftop sprite that fits a given width, measured in 4-unit blocks, and leaves that
 * width in Width for the caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingTopper : MonoBehaviour {

	public List<string> PotentialSpriteNames;
	public tk2dBaseSprite theSprite;
	public int Width;

	
	public bool Setup( int maxWidth ) {

		if (PotentialSpriteNames.Count > 0) {
			// Up to six random tries, which may repeat a name; when none fits, the sprite and
			// Width stay from the last try.
			for (int i = 0; i < 6; i++) {
				int spriteChoice = Random.Range (0, PotentialSpriteNames.Count);
				theSprite.SetSprite (PotentialSpriteNames [spriteChoice]);

				// Example: a bounds width of 9 gives Ceil(2.25) = 3 blocks.
				Width = Mathf.CeilToInt( theSprite.renderer.bounds.size.x / 4 );
				if (Width <= maxWidth) {
					return true;
				}
			}
		} else {
				Width = Mathf.CeilToInt( theSprite.renderer.bounds.size.x / 4 );
				if (Width <= maxWidth) {
					return true;
				}
		}

		return false;
	}

}
