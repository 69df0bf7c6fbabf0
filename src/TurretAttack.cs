/*
 * Turret enemy attack: DoAttack starts a firing coroutine that plays a wind-up animation, loops
 * the firing animation for ourAttackTime seconds, then returns the baddy to walking. Shots come
 * from Spine animation events: each FireActual event plays the gun sound and casts a ray along the
 * weapon holder bone, damaging the player or, by chance, whatever else it hits, and spawns a
 * bullet streak sized to the hit distance. Update cancels the sequence when the turret turns
 * friendly toward a player target or is hit mid-fire, and inFiringSequence keeps only one sequence
 * running.
 */
using UnityEngine;
using System;
using System.Collections;

public class TurretAttack : EnemyAttack {

	public GameObject damageZone;
	public SkeletonAnimation ourAnim;
	public GameObject bullet;
	public int bulletCount;
	
	Spine.Bone WeaponHolder;
	
	SolviLiaCharacterController playerCharacterController;

	Spine.Bone Barrel;

	public Light GunLight;

	public GameObject BulletHitPrefab;
	public tk2dSlicedSprite BulletStreakPrefab;
	public LayerMask GunMask;

	bool registeredAsDead = false;

	public float ourAttackTime = 4f;

	float attackTime;
	bool inFiringSequence = false;

	public bool RaycastOverrideBasedOnDir = false;

	public float ChanceToHitIfStupid = 0.2f;

	public float LeftAdditionalAngle = 0f;
	public float RightAdditionalAngle = 180f;

	protected override void Start() {
		WeaponHolder = ourAnim.skeleton.FindBone("WeaponHolder");

		// Shots are fired only through this subscription, so the firing animation must carry
		// FireActual events.
		ourAnim.state.Event += EventHandler;

		base.Start();
	}

	protected override void Update() {
		// Friendly turrets stand down as soon as their target is the player.
		if(thisBaddy.friendly && GetTarget() != null && GetTarget().tag == "Player") {
			StopCoroutine("DoAttackingSequence");
			ourAnim.state.SetAnimation(0, "EndAttack", false);
			inFiringSequence = false;
			thisBaddy.SetBehaviour(BaddyBehaviour.Walking);
		}

		if(ourHealth.InHitState && inFiringSequence) {
			StopCoroutine("DoAttackingSequence");
			ourAnim.state.SetAnimation(0, "EndAttack", false);
			inFiringSequence = false;
		}

		base.Update();
	}

	IEnumerator DoAttackingSequence() {
		thisBaddy.SetBehaviour(BaddyBehaviour.Attacking);

		attackTime = ourAttackTime;

		ourAnim.state.SetAnimation(0, "PrepareToFire_01", true);
		yield return new WaitForSeconds(0.8f);
		ourAnim.state.SetAnimation(0, "TurretAttack_01", true);

		// Counts down by frame time, so the firing loop lasts ourAttackTime seconds regardless of
		// frame rate.
		while(attackTime > 0f) {
			attackTime -= 1f * Time.deltaTime;
			yield return null;
		}

		// Replaying the firing animation without looping lets it finish; clearing the flag lets
		// DoAttack start a new sequence.
		ourAnim.state.SetAnimation(0, "TurretAttack_01", false);
		inFiringSequence = false;
		thisBaddy.SetBehaviour(BaddyBehaviour.Walking);
	}

	public void EventHandler(Spine.AnimationState state, int trackIndex, Spine.Event e) {

		if(e.Data.Name == "FireActual") {

			AudioController.Play("PoliceMiniGun", transform);

			RaycastGunfire();
		}

		else if(e.Data.Name == "LightOff") {
		}
	}

	void RaycastGunfire() {

		if(playerCharacterController == null) {
			// Cached from the player's Health on the first shot; without it no shot is fired.
			playerCharacterController = thisBaddy.playerHealth.characterController;
			if(playerCharacterController == null)
				return;
		}

		if(GetTarget() == null)
			return;

		// Spine rotation is in degrees; the direction lies in the x-y plane, so 90 degrees points
		// straight up.
		float ang = WeaponHolder.rotation * Mathf.Deg2Rad;
		Vector3 dir = new Vector3(Mathf.Cos(ang), Mathf.Sin(ang), 0f);

		if(RaycastOverrideBasedOnDir) {
			dir = thisBaddy.direction == CharacterDirection.Left ? Vector3.left : Vector3.right;
		}

		Vector3 gunPos = transform.position + GetBarrelPos();
		// Moving the origin to the target's depth keeps the ray in the player's plane.
		gunPos.z = GetTarget().transform.position.z;

		// check if the gun is so far in the wall that this is pointless
		if(thisBaddy.tileMap.GetMapTypeFromPosition(gunPos) == TileType.Wall) {
			return;
		}

		RaycastHit hit;
		if(Physics.Raycast(gunPos, dir, out hit, Mathf.Infinity, GunMask)) {

			// shot hit the player
			if(hit.collider.gameObject.tag == "Player" && !thisBaddy.friendly) {

				// In these states a hit is certain; in any other state the player is hit only with
				// chance ChanceToHitIfStupid, 0.2 by default.
				if(playerCharacterController.CharacterState == CharacterState.Normal || playerCharacterController.CharacterState == CharacterState.Hacking || playerCharacterController.CharacterState == CharacterState.RiggingBomb) {
					thisBaddy.playerHealth.DoHit(100, transform, null, 20f);
				}
				else {
					if(UnityEngine.Random.Range(0f, 1f) < ChanceToHitIfStupid) {
						thisBaddy.playerHealth.DoHit(100, transform, null, 20f);
					}
				}
			}

			// shot didnt hit the player, takes a chance to Damage the shot object if its destructible (Health)
			else if(hit.collider != collider) {

				if(UnityEngine.Random.Range(0f, 1f) < 0.7f) {
					Health h = hit.collider.GetComponent<Health>();
					if(h != null) {
						h.DoHit(20, transform, null, 20f);
					}
				}
			}

			// Measured in the turret's depth plane from its origin, not from the barrel.
			float dist = Vector3.Distance(transform.position, new Vector3(hit.point.x, hit.point.y, transform.position.z));

			float adding = LeftAdditionalAngle;
			if(RaycastOverrideBasedOnDir && thisBaddy.direction == CharacterDirection.Right) {
				adding = RightAdditionalAngle;
			}

			tk2dSlicedSprite bullStreak = Instantiate(BulletStreakPrefab, transform.position + GetBarrelPos(), Quaternion.Euler(new Vector3(0f, 0f, WeaponHolder.rotation + adding))) as tk2dSlicedSprite;
			// Streak width in sprite units is distance over texel width, so 10 units with a texel
			// width of 0.05 gives 200.
			bullStreak.dimensions = new Vector2(dist / bullStreak.CurrentSprite.texelSize.x, bullStreak.dimensions.y);


			// Spawn Ricochet
			Instantiate(BulletHitPrefab, hit.point, Quaternion.identity);

			// Spawn ricochet sound
			AudioController.Play("BulletRicochet", transform);
		}

		// Didnt Hit
		else {
			// The bullet didnt hit anything, so give it a decent trail.
			float trail = thisBaddy.VisionDistance + UnityEngine.Random.Range(0, 15);

			float adding = LeftAdditionalAngle;
			if(RaycastOverrideBasedOnDir && thisBaddy.direction == CharacterDirection.Right) {
				adding = RightAdditionalAngle;
			}
			
			// A miss is drawn rotated an extra 90 degrees with an integer spread from -8 to 7
			// degrees.
			tk2dSlicedSprite bullStreak = Instantiate(BulletStreakPrefab, transform.position + GetBarrelPos(), Quaternion.Euler(new Vector3(0f, 0f, WeaponHolder.rotation + 90f + UnityEngine.Random.Range(-8,8) + adding))) as tk2dSlicedSprite;

			// Trail length is vision distance plus an integer from 0 to 14.
			bullStreak.dimensions = new Vector2(trail / bullStreak.CurrentSprite.texelSize.x, bullStreak.dimensions.y);
		}
	}

	public Vector3 GetBarrelPos() {
		// The barrel bone is looked up on first use.
		if(Barrel == null) {
			Barrel = ourAnim.skeleton.FindBone("BarrelEnd");
		}

		// Bone world position is scaled by the animation transform's local scale, giving an offset
		// from the turret origin rather than a world point.
		float xx = Barrel.worldX * ourAnim.transform.localScale.x;
		float yy = Barrel.worldY * ourAnim.transform.localScale.y;
		return new Vector3(xx, yy, 0f);
	}

	public override void DoAttack(GameObject target) {
		if(ourHealth.isDead)
			return;

		// Repeated calls while a sequence is running are ignored.
		if(!inFiringSequence) {
			inFiringSequence = true;
			StartCoroutine("DoAttackingSequence");
		}
	}
}
