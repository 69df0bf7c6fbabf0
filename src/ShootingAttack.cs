/*
 * An enemy attack that spots a target, pauses, charges for a while and switches to the attacking
 * behaviour once the target is inside a distance band, then fires either a projectile effect or a
 * raycast shot. DoAttack starts DoSpotPlayer once per sighting. That coroutine stops the baddy for
 * WaitAfterSpot seconds, sets isCharging and starts EndCharge, which clears isCharging two seconds
 * later. While isCharging is set, Update calls ChargeToRange each frame, and ChargeToRange may
 * start DoAttackActual. Going Idle restores the speed and clears spottedPlayer, so the next
 * sighting repeats the whole sequence.
 */
using UnityEngine;
using System.Collections;

public class ShootingAttack : EnemyAttack 
{
	public float chargeSpeed = 20;
	public float rangeToCloseTo = 6;
	public float MinRangeToShootAt = 4;
	public GameObject damageZone;

	public LayerMask seeingMask;
	/// <summary>
	/// Movement speed read in Start; it is restored when a charge ends, an attack starts or the
	/// baddy goes Idle.
	/// </summary>
	private float initialSpeed;
	private bool isCharging;
	public float WaitAfterSpot = 0.5f;
	public GameObject AttackFX;
	public Vector3 AttackFXOffset;
	public string AttackAudio;
	public SkeletonAnimation ourAnim;
	/// <summary>
	/// Public, but Start overwrites it with the skeleton bone lookup, so an inspector value is not
	/// kept.
	/// </summary>
	public Spine.Bone BarrelEnd;
	public ShootingType shootingType;
	
	/// <summary>
	/// Probability in 0..1 that a raycast shot hits a player whose state is not Default, Hacking or
	/// RiggingBomb; with 0.2, about one such shot in five lands.
	/// </summary>
	public float ChanceToHitIfStupid = 0.2f;

	private Spine.Bone WeaponHolder;
	private SolviLiaCharacterController playerCharacterController;
	private Spine.Bone Barrel;

	public Light GunLight;
	public GameObject BulletHitPrefab;
	public tk2dSlicedSprite BulletStreakPrefab;
	public LayerMask GunMask;

	/// <summary>
	/// Lets DoAttack start DoSpotPlayer only once per sighting; it is cleared when the baddy goes
	/// Idle.
	/// </summary>
	private bool spottedPlayer;
	/// <summary>
	/// Set when DoAttack passes its checks and cleared in MomentOfAttack; if the baddy dies while
	/// it is set, Update plays Hit_01 on tracks 0 and 1 to cut the attack off.
	/// </summary>
	private bool inAttack;
	/// <summary>
	/// When set, the ray goes straight left or right by facing instead of along the weapon bone,
	/// and a right-facing streak uses RightAdditionalAngle.
	/// </summary>
	public bool RaycastOverrideBasedOnDir;
	public float LeftAdditionalAngle;
	public float RightAdditionalAngle = 180;
	
	protected override void Start ()
	{
		base.Start();
		initialSpeed = thisBaddy.movementSpeed;
		BarrelEnd = ourAnim.skeleton.FindBone("BarrelEnd");
		WeaponHolder = ourAnim.skeleton.FindBone("WeaponHolder");
	}
	
	protected override void Update ()
	{
		base.Update();
		if (!thisBaddy.health.isInteractable()) //If we are killed, we stop
		{
			// Stopping the spot coroutine keeps a dead baddy from later setting isCharging and
			// starting a charge.
			StopCoroutine("DoSpotPlayer");
			
			if (inAttack) //If we get killed during an attack, stop attack
			{
				ourAnim.state.SetAnimation(0, "Hit_01", false);
				ourAnim.state.SetAnimation(1, "Hit_01", false);
				inAttack = false;
			}
		}
		else
		{
			if (isCharging)
			{
				ChargeToRange();
			}
		}
		
		if (thisBaddy.GetBehaviour() == BaddyBehaviour.Idle)
		{
			thisBaddy.movementSpeed = initialSpeed;
			spottedPlayer = false;
		}
	}
	
	public override void DoAttack(GameObject target)
	{
		// Calls made while attacking, dead or waking up are ignored, so repeated calls during an
		// attack don't restart it.
		if (thisBaddy.GetBehaviour() == BaddyBehaviour.Attacking ||
			!thisBaddy.health.isInteractable() ||
			thisBaddy.GetBehaviour() == BaddyBehaviour.WakeUp)
		{
			return;
		}
		
		inAttack = true;
		
		base.DoAttack(target);
		if (!spottedPlayer)
		{
			StartCoroutine("DoSpotPlayer");
			spottedPlayer = true;
		}
	}

	private void ChargeToRange()
	{
		if (thisBaddy.GetBehaviour() == BaddyBehaviour.Attacking)
			return;

		thisBaddy.SetBehaviour(BaddyBehaviour.Running);
		thisBaddy.movementSpeed = chargeSpeed;
		// The target must lie between MinRangeToShootAt and rangeToCloseTo: with the defaults, a
		// distance of 5 starts the attack and 3 or 7 does not. Attacking must also have reached
		// zero or below.
		if (Target != null && Vector3.Distance(Target.transform.position, transform.position) <= rangeToCloseTo && Vector3.Distance(Target.transform.position, transform.position) >= MinRangeToShootAt && thisBaddy.GetBehaviour() != BaddyBehaviour.Attacking && Attacking <= 0f)
		{
			StartCoroutine("DoAttackActual");
		}
	}

	private IEnumerator DoAttackActual()
	{
		// Arms the cooldown that ChargeToRange checks with Attacking <= 0.
		Attacking = AttackingCooldown;
		thisBaddy.Stop();
		thisBaddy.movementSpeed = initialSpeed;
		thisBaddy.SetBehaviour(BaddyBehaviour.Attacking);
		yield return null;
	}
	
	public override void EndAttack()
	{
		base.EndAttack();
		// With Target null, ChargeToRange cannot start another attack until a new target is set.
		Target = null;
		thisBaddy.SetBehaviour(BaddyBehaviour.Walking);
	}

	private IEnumerator DoSpotPlayer()
	{
		thisBaddy.SetBehaviour(BaddyBehaviour.SpotPlayer);
		thisBaddy.Stop();
		yield return new WaitForSeconds(WaitAfterSpot);
		
		isCharging = true;
		StartCoroutine("EndCharge");
	}

	public override void MomentOfAttack()
	{
		// A left-facing baddy mirrors the spawned effect through an x scale of -1.
		if (shootingType == ShootingType.Projectiles && AttackFX != null)
		{
			GameObject attackFXObject;
			attackFXObject = (GameObject) Instantiate(AttackFX, transform.position + GetBarrelPos(), Quaternion.identity);
			attackFXObject.transform.localScale = new Vector3(thisBaddy.direction == CharacterDirection.Left ? -1 : 1, 1, 1);
		}
		
		if (shootingType == ShootingType.BulletStreak)
		{
			RaycastGunfire();
		}
		if (AttackAudio != string.Empty)
		{
			AudioController.Play(AttackAudio, transform);
		}
		inAttack = false;
	}

	/// <summary>
	/// After two seconds the baddy goes back to walking at its initial speed, unless an attack has
	/// begun by then; isCharging is cleared in either case.
	/// </summary>
	private IEnumerator EndCharge()
	{
		yield return new WaitForSeconds(2.0f);
		
		if (thisBaddy.GetBehaviour() != BaddyBehaviour.Attacking)
		{
			thisBaddy.movementSpeed = initialSpeed;
			thisBaddy.SetBehaviour(BaddyBehaviour.Walking);
		}
		isCharging = false;
	}
	
	public Vector3 GetBarrelPos()
	{
		// Bone world coordinates are scaled by the animation transform's local scale, so a
		// negative x scale mirrors the offset; the result is added to transform.position.
		float posX = BarrelEnd.worldX * ourAnim.transform.localScale.x;
		float posY = BarrelEnd.worldY * ourAnim.transform.localScale.y;
		
		return new Vector3(posX, posY, 0);
	}
	
	private void RaycastGunfire()
	{
		// Caches the player controller on first use and skips the shot if none is available.
		if (playerCharacterController == null)
		{
			playerCharacterController = thisBaddy.playerHealth.characterController;
			if (playerCharacterController == null)
				return;
		}
		if (GetTarget() == null)
			{return;}
		
		// The bone rotation is in degrees; a rotation of 90 gives vec (0, 1, 0), which points
		// straight up.
		float angle = WeaponHolder.rotation * Mathf.Deg2Rad;
		
	    Vector3 vec = new Vector3((float)System.Math.Cos(angle), 
	                              (float)System.Math.Sin(angle),
	                              0f);
		
		if (RaycastOverrideBasedOnDir)
		{
			vec = thisBaddy.direction == CharacterDirection.Left ? Vector3.left : Vector3.right;
		}                 
		
		RaycastHit hit;
		Vector3 pos = transform.position + GetBarrelPos();
		// Matching the target's z keeps the ray in the target's plane.
		pos.z = GetTarget().transform.position.z;
		if (Physics.Raycast(pos, vec, out hit, Mathf.Infinity, GunMask))
		{
			GameObject objectWeHit = hit.collider.gameObject;
			if (objectWeHit.tag == "Player" && !thisBaddy.friendly)
			{
				// A player in Default, Hacking or RiggingBomb is always hit; any other state rolls
				// ChanceToHitIfStupid.
				if (playerCharacterController.CharacterState == CharacterState.Default ||
					playerCharacterController.CharacterState == CharacterState.Hacking ||
					playerCharacterController.CharacterState == CharacterState.RiggingBomb)
				{
					thisBaddy.playerHealth.DoHit(100.0f, transform, null, 20.0f);
				}
				else // they are doing something, so we have a random chance at hitting them
				{
					if (Random.Range(0.0f, 1.0f) < ChanceToHitIfStupid)
					{
						thisBaddy.playerHealth.DoHit(100.0f, transform, null, 20.0f);
					}
				}
			}
			else if (hit.collider != collider && !objectWeHit.name.StartsWith("RoofSlope") && !objectWeHit.name.StartsWith("Slope"))
			{
				if (Random.Range(0.0f, 1.0f) < 0.3f)
				{
					Health objectHealth = hit.collider.GetComponent<Health>();
					if (objectHealth != null)
					{
						objectHealth.DoHit(100.0f, transform, null, 20.0f);
					}
				}
			}
			
			
			// The distance is measured in the baddy's own z plane, so a depth difference does not
			// lengthen the streak.
			float dist = Vector3.Distance(transform.position, new Vector3(hit.point.x, hit.point.y, transform.position.z));

			float angleToUse = LeftAdditionalAngle;
			if (RaycastOverrideBasedOnDir && thisBaddy.direction == CharacterDirection.Right)
			{
				angleToUse = RightAdditionalAngle;
			}

			tk2dSlicedSprite starStreak = (tk2dSlicedSprite) Instantiate(BulletStreakPrefab,
			                                                             transform.position + GetBarrelPos(),
			                                                             Quaternion.Euler(new Vector3(0, 0, WeaponHolder.rotation + angleToUse)));
			// Streak width in sprite units is distance divided by texel width; for example, 12 /
			// 0.5 gives 24.
			starStreak.dimensions = new Vector2(dist / starStreak.CurrentSprite.texelSize.x, starStreak.dimensions.y);
			
			Instantiate(BulletHitPrefab, hit.point, Quaternion.identity);
			AudioController.Play("BulletRicochet", transform);
		}
		else
		{
			// On a miss the streak length is VisionDistance plus a random integer from 0 to 14,
			// since the integer Random.Range excludes its maximum.
			float dist = thisBaddy.VisionDistance + Random.Range(0, 15);

			float angleToUse = LeftAdditionalAngle;
			if (RaycastOverrideBasedOnDir && thisBaddy.direction == CharacterDirection.Right)
			{
				angleToUse = RightAdditionalAngle;
			}

			tk2dSlicedSprite starStreak = (tk2dSlicedSprite) Instantiate(BulletStreakPrefab,
			                                                             transform.position + GetBarrelPos(),
			                                                             Quaternion.Euler(new Vector3(0, 0, WeaponHolder.rotation + 90 + Random.Range(-8, 8) + angleToUse)));
			starStreak.dimensions = new Vector2(dist / starStreak.CurrentSprite.texelSize.x, starStreak.dimensions.y);
		}
	}
}
