using UnityEngine;

public class SolviLiaScreen : MonoBehaviour {

    public GlitchEffect glitch;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        glitch.intensity = Mathf.Lerp(glitch.intensity, 0.5f, 0.001f);
	}
}
