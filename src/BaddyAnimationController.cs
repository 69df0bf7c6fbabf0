/*
 * Turns the Baddy's behaviour state into Spine animations: Update compares the current behaviour
 * with last frame's and starts a new animation only on a change. Looping body animations go on
 * track 0. One-shot overlays such as attack, spot-player and jump go on track 1, so they play over
 * the base motion.
 */
using Spine;
using UnityEngine;

public class BaddyAnimationController : MonoBehaviour
{
	public Baddy thisBaddy;
	private BaddyBehaviour lastState;
	public SkeletonAnimation ourAnimation;
	public string IdleAnimationName = "Idle_01";
	public string WalkAnimationName = "Walking_01";
	public string RunAnimationName = "Running_01";
	public string DeathAnimationName = "Dead_01";
	public string HitAnimationName = "Hit_01";
	public string AttackAnimationName = "Attack_01";
	public string SpotPlayerAnimationName = "SpotPlayer_01";
	public string WakeUpAnimationName = "WakeUp_01";
	public string JumpAnimationName = "Jump_01";
	public float IdleTimeScale = 1f;
	public float WalkingTimeScale = 1f;
	/// <summary>
	/// When false, Update returns before recording lastState, so re-enabling starts a new animation
	/// if the behaviour changed meanwhile.
	/// </summary>
	public bool ShouldProcessAnimations = true;
	public bool loopDeathAnim;
	private float animSpeed;
	
	// Use this for initialization
	private void Start()
	{
	}
	
	// Update is called once per frame
	private void Update()
	{
		if (!ShouldProcessAnimations)
		{
			return;
		}
		if (lastState != thisBaddy.GetBehaviour())
		{
			StartNewAnimation();
		}
		else
		{
			UpdateAnimation();
		}
		// Recorded after the comparison, so each change triggers StartNewAnimation once.
		lastState = thisBaddy.GetBehaviour();
	}
	
	/// <summary>
	/// Replays the animation for the current behaviour even if it has not changed.
	/// </summary>
	public void ResetAnimation()
	{
		StartNewAnimation();
	}
	
	private void UpdateAnimation()
	{
	}
	
	/// <summary>
	/// Plays the attack overlay on track 1 whatever the current behaviour is.
	/// </summary>
	public void Attack()
	{
		ourAnimation.state.SetAnimation(1, AttackAnimationName, false);
	}
	
	/// <summary>
	/// An empty name skips that state. TimeScale is set only for Stopped and Walking, so other
	/// states keep the last scale set; Running after Walking, for example, plays at
	/// WalkingTimeScale.
	/// </summary>
	private void StartNewAnimation()
	{
		switch (thisBaddy.GetBehaviour())
		{
		case BaddyBehaviour.Stopped:
			if (IdleAnimationName != string.Empty)
			{
				ourAnimation.state.SetAnimation(0, IdleAnimationName, true);
				ourAnimation.state.TimeScale = IdleTimeScale;
			}
			break;
		case BaddyBehaviour.Walking:
			if (WalkAnimationName != string.Empty)
			{
				ourAnimation.state.SetAnimation(0, WalkAnimationName, true);
				ourAnimation.state.TimeScale = WalkingTimeScale;
			}
			break;
		case BaddyBehaviour.Running:
			if (RunAnimationName != string.Empty)
			{
				ourAnimation.state.SetAnimation(0, RunAnimationName, true);
			}
			break;
		case BaddyBehaviour.Hit:
			if (HitAnimationName != string.Empty)
			{
				ourAnimation.state.SetAnimation(0, HitAnimationName, true);
			}
			break;
		case BaddyBehaviour.WakeUp:
			if (WakeUpAnimationName != string.Empty)
			{
				ourAnimation.state.SetAnimation(0, WakeUpAnimationName, false);
			}
			break;
		case BaddyBehaviour.Dead:
			if (DeathAnimationName != string.Empty)
			{
				ourAnimation.state.SetAnimation(0, DeathAnimationName, loopDeathAnim);
			}
			break;
		case BaddyBehaviour.Attacking:
			if (AttackAnimationName != string.Empty)
			{
				ourAnimation.state.SetAnimation(1, AttackAnimationName, false);
			}
			break;
		case BaddyBehaviour.SpotPlayer:
			if (SpotPlayerAnimationName != string.Empty)
			{
				ourAnimation.state.SetAnimation(1, SpotPlayerAnimationName, false);
			}
			break;
		case BaddyBehaviour.Jumping:
			if (JumpAnimationName != string.Empty)
			{
				ourAnimation.state.SetAnimation(1, JumpAnimationName, false);
			}
			break;
		}
	}
	
	public void SetAttachment(string slot, string attachmentName)
	{
		ourAnimation.skeleton.SetAttachment(slot, attachmentName);
	}
}
