/*
 * Each frame writes the light's intensity divided by divideBy into the sibling LensFlare's
 * brightness, so intensity 2 with divideBy 4 gives 0.5.
 */
using UnityEngine;

public class TieLensFlareToLightIntensity : MonoBehaviour {

    public Light theLight;
    LensFlare ourFlare;

    public float divideBy = 1;
	// Use this for initialization
	void Start () {
        ourFlare = GetComponent<LensFlare>();
	}
	
	// Update is called once per frame
	void Update () {
        ourFlare.brightness = theLight.intensity / divideBy;
	}
}
