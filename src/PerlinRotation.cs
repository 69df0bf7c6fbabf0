/*
 * Sets the z rotation each frame to its start angle plus Perlin noise of level time, shifted by
 * randomer and scaled by randomMultiplier.
 */
using UnityEngine;

public class PerlinRotation : MonoBehaviour {

	float initialAngle;

	public float randomer;
	public float randomMultiplier = 1;

	// Use this for initialization
	void Start () {
		initialAngle = transform.rotation.eulerAngles.z;
	}
	
	// Update is called once per frame
	void Update () {
		// x and y are taken from the current world rotation, so only z is driven.
		Vector3 angle = transform.rotation.eulerAngles;
		angle.z =  initialAngle + (Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0) - randomer) * randomMultiplier;
		transform.rotation = Quaternion.Euler(angle);
		
	}
}
