/*
 * Adds Perlin noise of level time, scaled by multiplier, to the start position on every axis whose
 * axis component is positive.
 */
using UnityEngine;

public class PerlinPosition : MonoBehaviour {
	public Vector3 axis;

	Vector3 initialPosition;

	public float multiplier = 1;

	// Use this for initialization
	void Start () {
		initialPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// Starting from the current position leaves unselected axes free for other code to move.
		Vector3 newPosition = transform.position;
			

			if(axis.x > 0){
				// Every axis samples the same noise point, so the selected axes move together.
				newPosition.x = initialPosition.x + Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0) * multiplier;	
			}
			if(axis.y > 0){
				newPosition.y = initialPosition.y + Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0) * multiplier;	
			}
			if(axis.z > 0){
				newPosition.z = initialPosition.z + Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0) * multiplier;	
			}
			
			transform.position = newPosition;
		
	}
}
