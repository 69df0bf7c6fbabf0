/*
 * Eases Time.timeScale between normal speed and a slow-motion speed, timing the ease in real
 * seconds. EnterBulletTime sets the target speed and ramp lengths, and for a positive duration
 * starts a CountDown coroutine that later calls ExitBulletTime. Update turns count into the blend
 * value t each frame and does nothing while paused.
 */
using UnityEngine;
using System.Collections;

public class BulletTime : MonoBehaviour 
{

	public float timeSpeed = 0.1f;
	public float quicknessOut = 0.01f;
	float t = 0;
	float count;
	public float quicknessIn;
	public bool inBulletTime;
	
	float bulletTimeDuration;

	public PauseManager pauseManager;

	void Update()
	{
		if (pauseManager != null && pauseManager.IsPaused())
		{
			return;
		}
		
		if (inBulletTime)
		{
			t = Mathf.Clamp01(1 - count/quicknessIn);
		}
		else
		{
			t = Mathf.Clamp01(count/quicknessOut);
			// once fully out of bullet time, restore normal timescale
			if (t == 0)
			{
				Time.timeScale = 1f;
				Time.fixedDeltaTime = 0.02f;
				return;
			}
		}
		
		// if the state is moving toward "in bullet time", then set it to the bullet time speed
		// otherwise, set the state to have a timespeed of 1
		Time.timeScale = Mathf.Lerp(1f, timeSpeed, t);
		// Scaling the physics step with timeScale keeps fixed updates per real second constant;
		// timeScale 0.1 gives a step of 0.002.
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
		// Dividing the scaled delta by timeScale turns it back into real seconds, so the ramps
		// take the same real time however slow the game runs.
		if (count > 0) count -= Time.deltaTime/Time.timeScale;
	}
	
	public void EnterBulletTime(float btFinalSpeed, float amountOfTimeToGetToBulletTime, float amountOfTimeToGetOutOfBulletTime, float duration)
	{
		if (inBulletTime) return;
		inBulletTime = true;
		timeSpeed = btFinalSpeed;
		quicknessIn = amountOfTimeToGetToBulletTime;
		quicknessOut = amountOfTimeToGetOutOfBulletTime;
		count = quicknessIn;
		bulletTimeDuration = duration;
		StopCoroutine("CountDown");
		if (duration > 0) StartCoroutine("CountDown");
	}
	
	public void ExitBulletTime()
	{
		inBulletTime = false;
		timeSpeed = 1f;
		count = quicknessOut;
	}
	
	IEnumerator CountDown()
	{
		yield return new WaitForSeconds(bulletTimeDuration);
		ExitBulletTime();
	}
}
