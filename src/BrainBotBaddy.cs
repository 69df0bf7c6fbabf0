/*
 * GoombaBaddy that reacts to heard noise. HeardPlayer records where the noise was and starts one
 * MoveToNoise sequence at a time. The sequence pauses, plays a spot animation and turns toward the
 * latest noise. It then walks at speed 10 with seeking arms for four seconds and restores vision
 * and speed.
 */
using System.Collections;
using UnityEngine;

public class BrainBotBaddy : GoombaBaddy
{
	public SkeletonAnimation ourAnim;
	public Ear ourEar;
	public EnemyAttack ourAttack;
	private float initialVisionDistance;
	private float initialMovementSpeed;
	private bool inHeardLoop;
	private bool movingToNoise;
	private Vector3 latestNoisePos;
	private bool deathShown;
	
	protected override void Start()
	{
		base.Start();
		ourAnim.state.SetAnimation(10, "Bubbles", true);
		initialVisionDistance = VisionDistance;
		initialMovementSpeed = movementSpeed;
	}
	
	protected override void Update()
	{
		base.Update();
		if (health.isDead && !deathShown)
		{
			ourAnim.state.SetAnimation(2, "ArmsSeeking_01", false);
			ourAnim.state.SetAnimation(10, "Bubbles", false);
			audio.Stop();
			deathShown = true;
		}
		if (health.isDead)
		{
			return;
		}
		if (inHeardLoop)
		{
			// Eases vision toward 14 by 1% of the gap each frame, e.g. from 10 to 10.04, so the
			// rate depends on frame rate.
			ourFOV.visionDistance = Mathf.Lerp(ourFOV.visionDistance, 14f, 0.01f);
		}
	}
	
	public void HeardPlayer(Vector3 pos)
	{
		if (health.isDead)
		{
			return;
		}
		latestNoisePos = pos;
		// Later noises during the sequence only update latestNoisePos, which the turn step reads.
		if (!inHeardLoop && !movingToNoise)
		{
			movingToNoise = true;
			StartCoroutine("MoveToNoise");
		}
	}
	
	private IEnumerator MoveToNoise()
	{
		SetBehaviour(BaddyBehaviour.Stopped);
		yield return new WaitForSeconds(0.1f);
		ourAnim.state.SetAnimation(0, "SpotPlayer_01", false);
		yield return new WaitForSeconds(1f);
		if (latestNoisePos.x < transform.position.x)
		{
			direction = CharacterDirection.Left;
		}
		else
		{
			direction = CharacterDirection.Right;
		}
		inHeardLoop = true;
		yield return new WaitForSeconds(1f);
		movementSpeed = 10f;
		ourAnim.state.SetAnimation(2, "ArmsSeeking_01", true);
		SetBehaviour(BaddyBehaviour.Walking);
		yield return new WaitForSeconds(4f);
		inHeardLoop = false;
		// Restores from VisionDistance captured in Start, not from the FOV's own earlier value.
		ourFOV.visionDistance = initialVisionDistance;
		movementSpeed = initialMovementSpeed;
		movingToNoise = false;
	}
}
