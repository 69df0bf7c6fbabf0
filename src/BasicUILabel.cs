/*
 * A screen-space UI label that other code styles and positions. It can track a world transform
 * every frame, float upward after a delay, and blip out once its lifetime runs out. FixToPosition
 * and SetToPosition both convert a world position to a screen point with a null camera, then add
 * the offset in local space. Removal always goes through the GUIBlipDestroy component.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BasicUILabel : MonoBehaviour
{
	public Text theText;
	public Image theImage;
	public CanvasGroup ourCanvasGroup;
	public GlitchSize glitchSize;

	public RectTransform ourTransform;
	private Vector3 initialLocalScale;

	private Transform fixToTransformPos;
	private Vector3 fixToOffset;

	private bool hasLifeTime;
	private float lifeTime;
	public GUIBlipDestroy ourBlipDestroy;

	public float delayBeforeMoving;
	private float delayCount;

	private bool shouldMove;
	private float moveSpeed = 1f;

	// Use this for initialization
	void Start ()
	{
		// Excite jitters around this scale, so it must be captured before Excite is called.
		initialLocalScale = ourTransform.localScale;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (fixToTransformPos != null)
		{
			// The position is overwritten every frame, so the offset has to be re-added each time.
			ourTransform.position = RectTransformUtility.WorldToScreenPoint(null, fixToTransformPos.position);
			ourTransform.localPosition += fixToOffset;
		}

		if (shouldMove)
		{
			delayCount -= 1f * Time.deltaTime;

			if (delayCount <= 0)
			{
				// Lerps y 10% of the way toward a point moveSpeed*9*deltaTime higher, which works
				// out to about 0.9*moveSpeed units per second.
				ourTransform.localPosition = new Vector3 (ourTransform.localPosition.x, Mathf.Lerp(ourTransform.localPosition.y, 
					transform.localPosition.y + moveSpeed * 9f * Time.deltaTime, 0.1f), ourTransform.localPosition.z);
			}
		}

		if (hasLifeTime)
		{
			lifeTime -= 1f * Time.deltaTime;

			// Waits an extra 0.3 seconds after the lifetime reaches zero before blipping out.
			if (lifeTime <= -0.3f)
			{
				ourBlipDestroy.BlipOut();
			}
		}
	}

	public void RemoveLabel()
	{
		ourBlipDestroy.BlipOut();
	}

	public void SetText(string t)
	{
		theText.text = t;
	}

	public void SetBGColour(Color c)
	{
		theImage.color = c;
	}

	public void SetTextColour(Color c)
	{
		theText.color = c;
	}

	public void SetToGlitchSize(bool on)
	{
		glitchSize.enabled = on;
	}

	public void Excite()
	{
		// Picks a random x and y scale within 10% of the original.
		ourTransform.localScale = new Vector3(UnityEngine.Random.Range(initialLocalScale.x * 0.9f, initialLocalScale.x * 1.1f), UnityEngine.Random.Range(initialLocalScale.y * 0.9f, initialLocalScale.y * 1.1f), 1f);
	}

	public void SetCanvasAlpha(float f)
	{
		ourCanvasGroup.alpha = f;
	}

	public void FixToPosition(Transform toFixTo, Vector3 offset)
	{
		fixToTransformPos = toFixTo;
		fixToOffset = offset;
	}

	public void SetToPosition(Transform SetTo, Vector3 offset)
	{
		ourTransform.position = RectTransformUtility.WorldToScreenPoint(null, SetTo.position);
		ourTransform.localPosition += offset;
	}

	public void DestroyAfterTime(float t)
	{
		lifeTime = t;
		hasLifeTime = true;
	}

	public void MoveUp(float delay, float s)
	{
		delayBeforeMoving = delay;
		delayCount = delay;
		moveSpeed = s;
		shouldMove = true;
	}
}
