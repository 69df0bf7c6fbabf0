/*
 * Makes a light flicker by stepping its intensity part of the way toward the maximum or the
 * minimum target, alternating between the two.
 */
using UnityEngine;

public class FlickerLight : MonoBehaviour {

	public Light theLight;
	public float flickerChange = 0.8f;
	bool lightOn = true;	
	public float MaxIntensity = 5f;
	public float MinIntensity = 0.3f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(theLight == null){
			Debug.Log("Object " + gameObject.name + " needs light setting");
		}else{
			// A random 0–1 roll must beat flickerChange, so 0.8 gives about a 20% chance of a step
			// each frame.
			if(Random.Range(0f,1f) > flickerChange){
				theLight.intensity = Mathf.Lerp(
					theLight.intensity,
					lightOn ? MaxIntensity : MinIntensity, 
					Random.Range(0.1f, 0.4f)
				);
				lightOn = !lightOn;
			}			
		}
	}
}
