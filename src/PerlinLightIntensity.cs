/*
 * Drives a light's intensity with Perlin noise around its starting value. A non-zero flickerChance
 * also makes it randomly toggle the light.
 */
using UnityEngine;

public class PerlinLightIntensity : MonoBehaviour {

	float initialIntensity;

	public float randomer;
	public Light lightComponent;
	public float randomMultiplier = 1;

	public float flickerChance;

	// Use this for initialization
	void Start () {
		initialIntensity = lightComponent.intensity;
	}
	
	// Update is called once per frame
	void Update () {
		// The noise is roughly 0–1. Setting randomer to 0.5 centres the swing on the start value,
		// and randomMultiplier sets the amplitude.
		lightComponent.intensity = initialIntensity + (Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0) - randomer) * randomMultiplier;

		if(flickerChance != 0){
			if(Random.Range(0f,1f) < flickerChance){
				lightComponent.enabled = !lightComponent.enabled;
			}	
		}
		
		
	}
}
