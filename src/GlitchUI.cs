using UnityEngine;

public class GlitchUI : MonoBehaviour {

	public CanvasGroup theCanvasGroup;

	public float multiplier;
	public float randomer;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		theCanvasGroup.alpha = 1f + ((Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0) - randomer) * multiplier);
	}
}
