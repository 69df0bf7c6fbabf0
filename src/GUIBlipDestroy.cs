/*
 * Shows and hides a UI element with a squash effect. BlipOut collapses the element's height toward
 * zero while widening it, then deactivates or destroys it. BlipIn cancels a running collapse,
 * restores the start scale and reactivates the object. isDisappearing marks a collapse in
 * progress.
 */
using UnityEngine;
using System.Collections;

public class GUIBlipDestroy : MonoBehaviour
{

	public bool isDisappearing;
	public bool justDeactivate = true;

	public GlitchSize ourGlitchSize;

	private Vector3 initialLocalScale;

	// Use this for initialization
	void Start ()
	{
		initialLocalScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void BlipIn()
	{
		if (isDisappearing)
		{
			// Stops the collapse by the name it was started with.
			StopCoroutine("DoBlipOut");
			isDisappearing = false;
		}

		transform.localScale = initialLocalScale;
		ourGlitchSize.shouldGlitchSize = true;

		gameObject.SetActive(true);
	}

	public void BlipOut()
	{
		// A coroutine can only start on an active object.
		if (!isDisappearing && gameObject.activeSelf)
		{
			StartCoroutine("DoBlipOut");
		}
		else
		{
			isDisappearing = false;
		}
	}

	private IEnumerator DoBlipOut()
	{
		isDisappearing = true;
		ourGlitchSize.shouldGlitchSize = false;
		while (transform.localScale.y > 0.001f)
		{
			// Moves 80% toward zero height and 2.2 times the width each frame; from a height of 1
			// it falls below 0.001 in 5 frames.
			transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(initialLocalScale.x * 2.2f, 0, 1), 0.8f);
			yield return null;
		}
		isDisappearing = false;
		if (justDeactivate)
		{
			gameObject.SetActive(false);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
