/*
 * Adds Perlin noise of level time, scaled by multiplier, to the start local scale on every axis
 * whose axis component is positive.
 */
using UnityEngine;

public class PerlinScale : MonoBehaviour {
	public Vector3 axis;

	Vector3 initialScale;

	public float multiplier = 1;

	// Use this for initialization
	void Start () {
		initialScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		// Starting from the current scale keeps the unselected axes as they are.
		Vector3 newScale = transform.localScale;
			
		//x
			if(axis.x > 0){
				// Every axis reads the same noise sample, so the selected axes grow and shrink
				// together.
				newScale.x = initialScale.x + Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0) * multiplier;	
			}
			if(axis.y > 0){
				newScale.y = initialScale.y + Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0) * multiplier;	
			}
			if(axis.z > 0){
				newScale.z = initialScale.z + Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0) * multiplier;	
			}
			transform.localScale = newScale;
		
	}
}
