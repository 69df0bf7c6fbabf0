/*
 * Keeps a Text's real content. Each frame it writes that content back, then with probability
 * ChanceOfGarble swaps one character for a random capital letter. Text set by other code that
 * matches neither the saved original nor the last garbled output becomes the new original. Any
 * TurnOffAfterTime other than -1 sets the chance to zero after that many seconds.
 */
using UnityEngine;
using System.Collections;

public class GarbleText : MonoBehaviour
{

	private string ourCoreText;
	private string ourGarbledText;

	public UnityEngine.UI.Text theText;

	public float ChanceOfGarble = 0.13f;

	public int TurnOffAfterTime = -1;

	// Use this for initialization
	void Start ()
	{
		ourCoreText = theText.text;
		if (TurnOffAfterTime != -1)
		{
			StartCoroutine("StopGarble");
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		CheckCoreText();
		// Restores the real text before garbling, so at most one character differs from the
		// original in any frame.
		theText.text = ourCoreText;
		GarbleTheText();
	}

	private IEnumerator StopGarble()
	{
		yield return new WaitForSeconds(TurnOffAfterTime);
		ChanceOfGarble = 0f;
	}

	private void CheckCoreText()
	{
		// Comparing against both strings keeps the garbled output from being adopted as the
		// original.
		if (theText.text != ourCoreText && theText.text != ourGarbledText)
		{
			ourCoreText = theText.text;
		}
	}

	private void GarbleTheText()
	{
		ourGarbledText = ourCoreText;

		if (ourGarbledText.Length > 0 && UnityEngine.Random.Range(0f, 1f) < ChanceOfGarble)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(ourGarbledText);
			// The integer upper bound is exclusive, so the last character is never replaced.
			int killcount = UnityEngine.Random.Range(0, ourGarbledText.Length - 1);
			sb.Remove(killcount, 1);

			int r = UnityEngine.Random.Range(0, 26);
			char c = (char)((int)'a' + r);
			sb.Insert(killcount, c.ToString().ToUpper());

			ourGarbledText = sb.ToString();
		}

		theText.text = ourGarbledText;
	}
}
