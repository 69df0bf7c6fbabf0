/*
 * Drives a progress bar with a label placed over a world position. SetProgress writes straight to
 * the image's fill amount, which Unity clamps to the range 0 to 1. Open and Close are guarded by
 * isOpen, so repeated calls do not replay the blip animation.
 */
using UnityEngine;
using Vectrosity;
using UnityEngine.UI;

public class UseProgressUI : MonoBehaviour
{
	public Text theText;
	public Image theProgressImage;
	public Transform targetTransform;
	public RectTransform ourRectTransform;
	public Vector3 offset;
	public GUIBlipDestroy ourBlipOut;
	public bool isOpen;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetProgress(float f)
	{
		theProgressImage.fillAmount = f;
	}

	public void SetText(string s)
	{
		theText.text = s;
	}

	public void SetPosition(Vector3 pos, Vector3 offset)
	{
		ourRectTransform.position = RectTransformUtility.WorldToScreenPoint(null, pos + offset);
		// After screen placement, local z is forced to -1.
		ourRectTransform.localPosition = new Vector3(ourRectTransform.localPosition.x, ourRectTransform.localPosition.y, -1);
	}

	public void Open()
	{
		if (isOpen)
			return;

		isOpen = true;
		ourBlipOut.BlipIn();
	}

	public void Close()
	{
		if (!isOpen)
			return;

		isOpen = false;
		ourBlipOut.BlipOut();
	}
}
