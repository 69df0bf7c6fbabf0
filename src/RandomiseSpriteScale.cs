/*
 * Gives a 2D Toolkit sprite one shared random x and y scale at Start, keeps its z, and so
 * preserves its proportions.
 */
using UnityEngine;

public class RandomiseSpriteScale : MonoBehaviour {

	public tk2dSprite theSprite;

	public float theScaleMin;
	public float theScaleMax;

	// Use this for initialization
	void Start () {

		float __newScale = Random.Range(theScaleMin,theScaleMax);

		theSprite.scale = new Vector3(
			__newScale,
			__newScale,
			theSprite.scale.z
		);
	}
}
