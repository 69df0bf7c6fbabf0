/*
 * Moves a UI Image's alpha around its start value with Perlin noise, shifted by randomer and
 * scaled by randomMultiplier.
 */
using UnityEngine;

public class PerlinUIImageAlpha : MonoBehaviour {

	public UnityEngine.UI.Image theSprite;

	float StartingAlpha;

	public float randomer;
	public float randomMultiplier = 1;

	// Use this for initialization
	void Start () {
		StartingAlpha = theSprite.color.a;
	}
	
	// Update is called once per frame
	void Update () {
		float alpha = StartingAlpha + (Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0) - randomer) * randomMultiplier;
		// Color is a struct, so it is copied, edited and assigned back.
		Color temp = theSprite.color;
		temp.a =  alpha;
		theSprite.color = temp;
		
	}
}
