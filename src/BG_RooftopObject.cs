/*
 * Tints a rooftop object once at start to the ambient light's hue and saturation at a fixed low
 * brightness of 0.2, applied to the tk2d sprite if set, otherwise to every Spine slot.
 */
using UnityEngine;

public class BG_RooftopObject : MonoBehaviour {

	public tk2dSprite ourSprite;
	public SkeletonAnimation ourSkeleton;
	private float brightness = 0.2f;

	void Start () {		
		if (ourSprite != null) {
			TintTK2d();
			return;
		}
		if ( ourSkeleton != null ) {
			TintSpine();
			return;
		}
		
		
	}

	private void TintTK2d() {		
		HSBColor InteriorColour = HSBColor.FromColor( RenderSettings.ambientLight );
		InteriorColour.b = brightness;
		ourSprite.color = InteriorColour.ToColor ();
	}

	private void TintSpine() {		
		HSBColor InteriorColour = HSBColor.FromColor( RenderSettings.ambientLight );
		InteriorColour.b = brightness;
		
		// Only red, green and blue are set, so each slot keeps its own alpha.
		foreach (Spine.Slot slot in ourSkeleton.skeleton.slots) {
			slot.r = InteriorColour.ToColor().r;
			slot.g = InteriorColour.ToColor().g;
			slot.b = InteriorColour.ToColor().b;
		}
	}
}
