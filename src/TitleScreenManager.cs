/*
 * Forces the scene's ambient light to the chosen colour every frame.
 */
using UnityEngine;

public class TitleScreenManager : MonoBehaviour {

	public Color AmbientColour;
	
	void Start () {
	}
	
	[ExecuteInEditMode]
	void Update () {
		// Set every frame, so any change to AmbientColour shows up immediately.
		RenderSettings.ambientLight = AmbientColour;
	}
}
