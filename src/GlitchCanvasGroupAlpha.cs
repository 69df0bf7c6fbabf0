/*
 * Flickers a CanvasGroup: after random intervals between MinTimeToGlitch and MaxTimeToGlitch real
 * seconds it drops alpha to 0, then eases it back 40% of the way toward 1 each frame.
 */
using UnityEngine;

public class GlitchCanvasGroupAlpha : MonoBehaviour {

	public float MinTimeToGlitch = 0.01f;
	public float MaxTimeToGlitch = 0.7f;

	private float timeToNextGlitch;

	public CanvasGroup canvasGroup;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (timeToNextGlitch <= 0)
		{
			canvasGroup.alpha = 0f;
			timeToNextGlitch = UnityEngine.Random.Range(MinTimeToGlitch, MaxTimeToGlitch);
		}
		else
		{
			// Uses unscaled time, so the flicker continues when timeScale is 0.
			timeToNextGlitch -= 1f * Time.unscaledDeltaTime;
		}

		if (canvasGroup.alpha < 1)
		{
			canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 1f, 0.4f);
		}

	}
}
