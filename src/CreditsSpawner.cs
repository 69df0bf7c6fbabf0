/*
 * Plays the credits scene. After CreditsDelay it spawns one scrolling label per credit line, 1.4
 * seconds apart with 4 seconds between groups, and tints each group's first line with
 * specialColour; the music starts after WaitForMusic. Spawning the last line starts slowing the
 * clock hands. Once that label has scrolled above 250 local units and the music has stopped, the
 * title screen loads, and Escape or gamepad start skips straight there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreditsSpawner : MonoBehaviour
{
	public AudioSource musicPlayer;
	public float CreditsDelay;

	private int position = 0;
	private int group = 0;

	public List<CreditsGroup> allCredits;

	public CreditsLabel creditsLabel;
	public Color specialColour;

	public Transform parentCanvas;

	private Transform finalCredit;

	public SimpleRotate clockHand1;
	public SimpleRotate clockHand2;

	private bool stopClock;

	private bool loadingTitle;

	public float WaitForMusic = 2f;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine("DoCredits");
		StartCoroutine("DoMusic");
	}
	
	// Update is called once per frame
	void Update ()
	{
		// loadingTitle ensures the title load is requested only once.
		if (!loadingTitle && 
		    finalCredit != null)
		{
			if (finalCredit.localPosition.y > 250f &&
			    !musicPlayer.isPlaying)
			{
				loadingTitle = true;
				Application.LoadLevel("TitleScreen");
			}
		}
		if (stopClock)
		{
			// Eases each hand 0.5% toward zero per frame, so the slowdown depends on frame rate.
			clockHand1.speed = Mathf.Lerp(clockHand1.speed, 0, 0.005f);
			clockHand2.speed = Mathf.Lerp(clockHand2.speed, 0, 0.005f);
		}

		if (cInput.GetButtonDown("Escape") || cInput.GetButtonDown("GamepadStart"))
		{
			Application.LoadLevel("TitleScreen");
		}
	}

	private IEnumerator DoCredits()
	{
		yield return new WaitForSeconds(CreditsDelay);

		while(group < allCredits.Count)
		{
			while(position < allCredits[group].theCredits.Count)
			{

				// Spawned at a fixed point and then parented to the canvas.
				CreditsLabel thisLabel = Instantiate(creditsLabel, new Vector3(300, 100, 0), Quaternion.identity) as CreditsLabel;
				if (position == 0)
				{
					thisLabel.bg.color = specialColour;
				}
				thisLabel.theText.text = allCredits[group].theCredits[position];
				thisLabel.transform.SetParent(parentCanvas);

				if (group == allCredits.Count - 1 && 
				    position == allCredits[group].theCredits.Count - 1)
				{
					// Only the last line of the last group is tracked for the scene exit.
					finalCredit = thisLabel.transform;
					if (!stopClock)
					{
						stopClock = true;
					}
				}

				position++;
				yield return new WaitForSeconds(1.4f);
			}

			position = 0;

			group++;
			yield return new WaitForSeconds(4f);
		}
	}

	private IEnumerator DoMusic()
	{
		yield return new WaitForSeconds(WaitForMusic);
		musicPlayer.Play();
	}
}

[System.Serializable]
public class CreditsGroup
{
	/// <summary>
	/// Lines are shown in order, and the first one gets the special colour.
	/// </summary>
	public List<string> theCredits;
}
