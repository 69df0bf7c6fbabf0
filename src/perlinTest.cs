/*
 * Rocks the object about local Z: Perlin noise over time, centred to ±1 and scaled by multiply2
 * and dir, gives degrees; multiply sets the speed.
 */
using UnityEngine;

public class perlinTest : MonoBehaviour {

	public float multiply;
	public float multiply2;
	public float dir;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        float rot = (Mathf.PerlinNoise(2, Time.timeSinceLevelLoad * multiply) - 0.5f) * 2f * multiply2 * dir;
        transform.localRotation = Quaternion.Euler(0, 0, rot);
	}
}
