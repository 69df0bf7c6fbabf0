/*
 * Tracks hit points for any damageable object and turns hits into damage, knock-back, effects,
 * sound and a short hit state that blocks further hits. DoHit is the entry point: it drops the hit
 * under god mode, death, an ongoing hit state, invincibility or a repeated damage zone, then
 * applies damage and starts the Hit coroutine, which calls the overridable EndHit after the stun
 * time. Death is flagged in Update once health reaches zero, so isDead lags the fatal hit by up to
 * a frame.
 */
using System;
using UnityEngine;
using System.Collections;

public class Health : MonoBehaviour {

	public float StartingHealth = 100f;
	/// <summary>
	/// Overwritten with StartingHealth in Start; ChangeHealth and SetHealth write it without
	/// clamping.
	/// </summary>
	float health = 100f;

	public bool isDead = false;
	public bool regenerateHealth = false;

	public string SoundOnHit = "MetalHit";

	public float StunTime = 1f;
	public bool NeverStun = false;

	public bool InHitState = false;
	public bool OnlyHurtByExplosion = false;

	public float angleOnHit = 30;

	public GameObject HitFX;
	public Vector3 HitFXOffset;

	public GameObject SteamReleaseOnHit;
	public Vector3 SteamReleaseOffset;

	public GameObject BotPartsReleaseOnHit;
	public Vector3 BotPartsReleaseOffset;

	private DamageZone lastDamageZone;

	public bool isInvincible = false;
	public float BankCashOnDeathMultiplier = 0f;

	public bool ReleaseRigidBodyZOnDeath = true;

	public Rigidbody myRigidbody;
	public Transform myTransform;

	public bool DestroyIfDead = false;

	public bool GodMode = false;

	public Transform ourAttacker = null;

	protected virtual void Start () {

		health = StartingHealth;

		if(myRigidbody == null) {
			myRigidbody = rigidbody;
		}
		if(myTransform == null) {
			myTransform = transform;
		}
	}

	protected virtual void Update () {

		if(regenerateHealth) {
			RegenerateHealth();
		}

		if(isDead && DestroyIfDead) {
			Destroy(gameObject);
		}

		// While invincible the death flag is held back even if health is at or below zero.
		if(health <= 0f && !isDead && !isInvincible) {
			isDead = true;
		}
	}

	void RegenerateHealth() {

		// Regeneration never revives: at zero or below, health stays where it is.
		if(health <= 0f)
			return;

		if(health < StartingHealth) {
			health += 4f * Time.deltaTime;
		}
		// Snaps to full within one point of the cap, so with StartingHealth 100, health goes from
		// 99.2 straight to 100.
		if(health > StartingHealth - 1f) {
			health = StartingHealth;
		}
	}

	IEnumerator Hit() {

		if(!NeverStun) {
			yield return new WaitForSeconds(StunTime);
		}
		else {
			yield return new WaitForSeconds(0.4f);
		}

		EndHit();
	}

	public float GetHealth() {
		return health;
	}

	public bool isInteractable() {

		if(isDead || InHitState) {
			return false;
		}

		return true;
	}

	public void DoHit(float healthReductionOnAttack, Transform attacker, DamageZone damageZone, float force) {

		if(GodMode) {
			return;
		}

		// Only the most recent zone is remembered, so one zone hits once until another zone lands
		// a hit; a null zone never blocks.
		if(damageZone != null && damageZone == lastDamageZone) {
			return;
		}

		if(isDead) {
			return;
		}

		if(InHitState) {
			return;
		}

		if(isInvincible) {
			return;
		}

		// If this health is only hurt if its hurt by an explosion, double check the damage zone is that
		if(OnlyHurtByExplosion && damageZone != null) {

				if(!damageZone.isExplosion) {
					return;
				}
		}



		if(attacker != null) {
			ourAttacker = attacker;
		}

		health -= healthReductionOnAttack;

		// Knock back
		if(attacker != null) {
		
			Vector3 knock = new Vector3(0f, force / 4f, 0f);
			// Pushes away from the attacker: an attacker to the right gives negative x. With force
			// 20 the knock is (±20, 5, 0).
			knock.x = attacker.position.x > myTransform.position.x ? -force : force;

			if(myRigidbody != null && !myRigidbody.isKinematic) {
				myRigidbody.velocity = knock;
			}
		}

		// Tilt the character away from the attacker on death
		if(health <= 0f) {

			if(gameObject.layer == LayerMask.NameToLayer("Character") || gameObject.layer == LayerMask.NameToLayer("Player")) {

				if(attacker != null) {
					if(attacker.transform.position.x < myTransform.position.x) {
						// The sign of angleOnHit flips for attackers on the left, tilting the body
						// away from them.
						angleOnHit = angleOnHit * -1f;
					}

					// A 2% chance of bullet time when the killer's object is named Player.
					if(attacker.gameObject.name == "Player" && UnityEngine.Random.Range(0f, 1f) <= 0.02f) {
						Camera.main.GetComponent<BulletTime>().EnterBulletTime(0.05f, 0.01f, 0.001f, 0.05f);
					}
				}

				transform.eulerAngles = new Vector3(0f, 0f, angleOnHit);
			}
		}

		// Do Fancy Effects
		if(HitFX != null ) {
			Instantiate(HitFX, myTransform.position + HitFXOffset, Quaternion.identity);
		}
		if(SteamReleaseOnHit != null ) {
			Instantiate(SteamReleaseOnHit, myTransform.position + SteamReleaseOffset, Quaternion.identity);
		}
		if(BotPartsReleaseOnHit != null ) {
			Instantiate(BotPartsReleaseOnHit, myTransform.position + BotPartsReleaseOffset, Quaternion.identity);
		}

		// wake up
		if(name.StartsWith("Window") == false) {
			if(myRigidbody != null) {
				myRigidbody.isKinematic = false;
				myRigidbody.WakeUp();

				if(health <= 0f) {
					if(ReleaseRigidBodyZOnDeath) {
						myRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
					}
				}
			}
		}

		// Spawn Sound
		if(SoundOnHit != string.Empty) {
			AudioController.Play(SoundOnHit, base.transform.position, null);
		}




		// Stopping by name first means only one Hit timer runs at a time.
		StopCoroutine("Hit");
		InHitState = true;
		StartCoroutine("Hit");

		// Recorded last, so a zone is remembered only for hits that got through.
		if(damageZone != null)
			lastDamageZone = damageZone;
	}

	protected virtual void EndHit() {
		
		InHitState = false;
	}

	public void ChangeHealth(float byAmount) {
		health += byAmount;
	}

	public void SetHealth(float to) {
		health = to;
	}
}
