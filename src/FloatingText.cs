/*
 * Popup text that waits delayBeforeMoving seconds, then drifts upward each frame and blips out 0.6
 * seconds after it starts moving.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour
{
	public CanvasGroup thePanel;
	public float delayBeforeMoving;
	private float delayCount;

	public UnityEngine.UI.Text ourLabel;
	public UnityEngine.UI.Image TextBG;

	public GUIBlipDestroy ourBlipDestroy;

	// Use this for initialization
	void Start ()
	{
		if (thePanel == null)
		{
			thePanel = GetComponent<CanvasGroup>();
		}

		delayCount = delayBeforeMoving;
	}
	
	// Update is called once per frame
	void Update ()
	{
		delayCount -= 1f * Time.deltaTime;

		if (delayCount <= 0)
		{
			// Moves up a tenth of a unit per frame, so the speed depends on frame rate.
			transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, transform.position.y + 1, 0.1f), transform.position.z);
		}

		// Keeps calling BlipOut every frame once past the threshold.
		if (delayCount <= -0.6f)
		{
			ourBlipDestroy.BlipOut();
		}
	}

	public void SetText(string s)
	{
		ourLabel.text = s;
	}

	public void SetBGColour(Color c)
	{
		TextBG.color = c;
	}

	public void SetTextColour(Color c)
	{
		ourLabel.color = c;
	}
} 
