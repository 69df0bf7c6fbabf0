/*
 * Update polls the system clock and at 59:44 past each hour starts BB once; BB plays the attached
 * audio, waits 16 seconds, then strikes one chime every 4 seconds and re-arms the flag.
 */
using UnityEngine;
using System.Collections;
using System;

public class BigBen : MonoBehaviour {

	public PlayerData playerData;

	private bool doneChimes = false;

	private DateTime now;
	private int count=0;
	private int ChimeCount; 

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		now = System.DateTime.Now;

		if (now.Minute == 59 && now.Second == 44 && doneChimes == false)
		{
			doneChimes = true;
			StartCoroutine("BB");
		}

	}

	IEnumerator BB()
	{
		float chimeVol = 1f;
		// Chimes the coming hour in 12-hour form, so 14:59 gives 15, which is reduced to 3 chimes.
		ChimeCount = now.Hour + 1;
		if (ChimeCount > 12)
			ChimeCount -=12;

		if (playerData.GetLevel() == 2)
		{
			audio.volume = 0.3f;
			chimeVol = 0.6f;
		}
		else if (playerData.GetLevel() == 1 || playerData.GetLevel() == 4)
		{
			audio.volume = 0.5f;
			chimeVol = 0.8f;
		}

		audio.Play();

		yield return new WaitForSeconds(16f);

		while (count < ChimeCount)
		{
			AudioController.Play("BigBenChime",transform, chimeVol,0,0);
			count++;
			yield return new WaitForSeconds(4f);
		}

		count = 0;
		doneChimes = false;
	}
}
