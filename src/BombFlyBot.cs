/*
 * Turns a FloatingBaddy into a homing bomb. After its Ear hears a noise, a red light comes on, and
 * one second later the FloatingBaddy component is disabled. From then on this script steers toward
 * the last noise and faces it. While dangerous, any collision sets off a 1 by 1 blast.
 */
using System.Collections;
using UnityEngine;

public class BombFlyBot : MonoBehaviour
{
	public Ear ourEar;
	public FloatingBaddy thisBaddy;
	private bool dangerous;
	public ExplodingObject explodingBit;
	public Light ourDangerLight;
	public Transform ourBody;
	private bool registeredAsDead;
	private bool hacked;
	
	private void Update()
	{
		// Keeps the body awake outside the hit state.
		if (!thisBaddy.health.InHitState && rigidbody.IsSleeping())
		{
			rigidbody.WakeUp();
		}
		if (thisBaddy.health.isDead)
		{
			return;
		}
		if (ourEar.HeardNoise && thisBaddy.enabled && !dangerous)
		{
			dangerous = true;
			ourDangerLight.color = Color.red;
			ourDangerLight.enabled = true;
			StartCoroutine("GoDangerous");
		}
		if (!thisBaddy.enabled)
		{
			thisBaddy.MoveToTarget(ourEar.LastNoisePosition);
			if (ourEar.LastNoisePosition.x < transform.position.x)
			{
				ourBody.localScale = new Vector3(1f, 1f, 1f);
			}
			else
			{
				ourBody.localScale = new Vector3(-1f, 1f, 1f);
			}
		}
	}
	
	private IEnumerator GoDangerous()
	{
		yield return new WaitForSeconds(1f);
		thisBaddy.enabled = false;
	}
	
	private void OnCollisionEnter(Collision other)
	{
		if (!dangerous)
		{
			return;
		}
		explodingBit.GoBang(1, 1, 100, thisBaddy.tileMap);
	}
	
	public void OnHackComplete()
	{
		ourEar.enabled = false;
		hacked = true;
	}
}
