/*
 * Wobbles an object's scale at random. Each interval it picks a target of InitialScale times
 * random x and y factors, then eases toward it at a random per-frame rate; it stops while
 * shouldGlitchSize is false.
 */
using UnityEngine;

public class GlitchSize : MonoBehaviour
{

	public Vector3 InitialScale;

	public bool shouldGlitchSize = true;
	
	public float MinNextScale_x = 1.2f;
	public float MaxNextScale_x = 1.4f;
	
	public float MinNextScale_y = 1.3f;
	public float MaxNextScale_y = 1.4f;
	
	public float MinSpeedToNext = 0.05f;
	public float MaxSpeedToNext = 0.5f;

	public float MinTimeToResize = 0.01f;
	public float MaxTimeToResize = 0.7f;
	
	private float timeToNextResize;

	private Vector3 nextScale;
	private float nextSpeed;

	// Use this for initialization
	void Start ()
	{
		// Overwrites any InitialScale set in the inspector with the scale at start.
		InitialScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!shouldGlitchSize)
		{
			return;
		}

		if (timeToNextResize <= 0)
		{
			// For example, an initial scale of 1 with factors 1.3 and 1.35 gives a target of (1.3,
			// 1.35, 1).
			nextScale = new Vector3(InitialScale.x * UnityEngine.Random.Range(MinNextScale_x, MaxNextScale_x), 
			                        InitialScale.y * UnityEngine.Random.Range(MinNextScale_y, MaxNextScale_y), 
			                        1f);
			timeToNextResize = UnityEngine.Random.Range(MinTimeToResize, MaxTimeToResize);
			nextSpeed = UnityEngine.Random.Range(MinSpeedToNext, MaxSpeedToNext);
		}
		else
		{
			// Unscaled time multiplied by timeScale freezes the countdown at timeScale 0, while
			// the lerp below still runs.
			timeToNextResize -= 1f * Time.unscaledDeltaTime * Time.timeScale;
			transform.localScale = Vector3.Lerp(transform.localScale, nextScale, nextSpeed);
		}
	}
}
