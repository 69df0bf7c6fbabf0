/*
 * Fires bursts of MiniDrones from a Spine barrel bone. Each frame Update counts the non-null
 * entries in launchedBaddies, and DoAttack declines to start while that count is at
 * MaxLaunchedAtATime or a burst is already running. Otherwise, once the Attacking cooldown is at
 * or below zero, DoAttack starts the DoAttackActual coroutine, which plays the shoot animation
 * AmountToLaunch times and then returns the baddy to walking. MomentOfAttack spawns one drone near
 * the barrel with a random velocity and records it in launchedBaddies. Taking a hit, or a stop
 * request, cancels the burst through StopLaunching.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaunchAttack : EnemyAttack
{
	public int AmountToLaunch = 3;
	public float TimeBetweenLaunches = 0.8f;
	
	public MiniDrone ObjectToLaunch;
	public Vector3 minInitialLaunchVelocity;
	public Vector3 maxInitialLaunchVelocity;
	public Vector3 LaunchPosOffset;
	
	/// <summary>
	/// Counts the shoot animations played in the current burst, and is reset to zero both when the
	/// burst ends and in StopLaunching.
	/// </summary>
	private int LaunchCount = 0;
	
	public int MaxLaunchedAtATime = 6;
	/// <summary>
	/// Drones destroyed elsewhere stay in the list but compare equal to null under Unity's
	/// equality, so only live drones are counted here.
	/// </summary>
	private int ActiveInListCount;
	public List<MiniDrone> launchedBaddies;
	
	public SkeletonAnimation ourAnimation;
	
	private Health playerHealth;
	
	public GameObject AttackFX;
	
	public Spine.Bone BarrelEnd;

	// Use this for initialization
	protected override void Start ()
	{
		launchedBaddies = new List<MiniDrone>();
		BarrelEnd = ourAnimation.skeleton.FindBone("BarrelEnd");
		base.Start();
	}
	
	public Vector3 GetBarrelPos()
	{
		
		// Bone coordinates are scaled by the animation transform, so a mirrored skeleton mirrors
		// the barrel, e.g. worldX 1.5 at scale.x -1 gives -1.5; callers add transform.position.
		float x = BarrelEnd.worldX * ourAnimation.transform.localScale.x;
		float y = BarrelEnd.worldY * ourAnimation.transform.localScale.y;
		
		return new Vector3(x, y, 0);
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		
		if (ourHealth.InHitState == true)
		{
			StopLaunching();
			// DoAttack only starts a burst when Attacking is at or below zero, so a hit imposes
			// three times the normal wait.
			Attacking = AttackingCooldown * 3;
		}
		
		if (ShouldStopAttackCoroutine == true)
		{
			StopLaunching();
			ShouldStopAttackCoroutine = false;
		}
		
		int count = 0;
		foreach (Baddy b in launchedBaddies)
		{
			if (b != null)
			{
				count++;
			}
		}
		
		ActiveInListCount = count;
		
		base.Update();
	}
	
	public override void DoAttack (GameObject target)
	{
		if (ActiveInListCount >= MaxLaunchedAtATime)
		{
			return;
		}
		
		// Stops a second coroutine from starting while a burst already holds the Attacking
		// behaviour.
		if (thisBaddy.GetBehaviour() == BaddyBehaviour.Attacking)
		{
			return;
		}
		
		base.DoAttack (target);
		if (playerHealth == null)
		{
			playerHealth = thisBaddy.playerHealth;
		}
		
		if (thisBaddy.health.isDead == false && thisBaddy.health.InHitState == false)
			{
				if (Attacking <= 0)
				{
					StartCoroutine("DoAttackActual");
				}
			}
	}
	
	public override void MomentOfAttack()
	{
		
		// Spawn point is our position plus the barrel offset plus up to 0.5 units of jitter on x
		// and y.
		MiniDrone drone = thisBaddy.baddyPlacementManager.PlaceBaddyAt(ObjectToLaunch, transform.position + GetBarrelPos() + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0), CharacterDirection.Left) as MiniDrone;
		
		drone.Setup(this);
		drone.transform.rigidbody.velocity = new Vector3(Random.Range(minInitialLaunchVelocity.x, maxInitialLaunchVelocity.x), Random.Range(minInitialLaunchVelocity.y, maxInitialLaunchVelocity.y), 0);
		
		launchedBaddies.Add(drone);
		
		if (AttackFX != null)
		{
			Instantiate(AttackFX, transform.position + LaunchPosOffset, Quaternion.identity);
		}
	}
	
	private IEnumerator DoAttackActual()
	{
		Attacking = AttackingCooldown;
		
		thisBaddy.Stop();
		thisBaddy.SetBehaviour(BaddyBehaviour.Attacking);
		// With 3 launches 0.8s apart, the animations play at 0, 0.8 and 1.6s. The loop exits at
		// 2.4s, the baddy stops at 2.9s and walks at 3.1s.
		while(LaunchCount < AmountToLaunch)
		{
			ourAnimation.state.SetAnimation(0, "Shoot_01", false);
			LaunchCount += 1;
			
			yield return new WaitForSeconds(TimeBetweenLaunches);
		}
		
		yield return new WaitForSeconds(0.5f);
		thisBaddy.SetBehaviour(BaddyBehaviour.Stopped);
		yield return new WaitForSeconds(0.2f);
		thisBaddy.SetBehaviour(BaddyBehaviour.Walking);
		
		LaunchCount = 0;
	}
	
	public void ResetAttack()
	{
		StopCoroutine("DoAttackActual");
		// Clearing the cooldown lets the next DoAttack begin a burst at once if its other checks
		// pass.
		Attacking = 0;
	}
	
	private void StopLaunching()
	{
		StopCoroutine("DoAttackActual");
		LaunchCount = 0;
		// Only undoes the behaviour the coroutine set; any other behaviour is left alone.
		if (thisBaddy.GetBehaviour() == BaddyBehaviour.Attacking)
		{
			thisBaddy.SetBehaviour(BaddyBehaviour.Walking);
		}
	}
}
