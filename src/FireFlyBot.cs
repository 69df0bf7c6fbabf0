/*
 * Runs a flying fire bot that locks onto the player within 10 units and flies 1.8 times faster,
 * then gives up beyond 30 units and returns to its initial speed. Within 4 units, with a clear
 * line and not reeling from a hit, PrepForAttack plays a wind-up and then spawns a DamageZone
 * attached to the bot. Death stops any wind-up and turns off the flame, light and propeller loop
 * once; OnHackComplete restores them.
 */
using UnityEngine;
using System.Collections;

public class FireFlyBot : MonoBehaviour {

	public SkeletonAnimation ourAnim;
	public Health ourHealth;

	public SkeletonAnimation ourFireAnim;

	private bool registeredAsDead;

	public Baddy thisBaddy;

	public FloatingBaddy thisFloatingBaddy;

	public GoombaAttack ourAttack;

	public Transform ourTransform;

	public ParticleSystem ourFireFX;

	public Light ourLight;

	public LayerMask lineOfSightMask;

	private float initialSpeed;

	public ParticleSystem AttackFX;

	public DamageZone theDamageZone;

	private bool preppingForAttack;

	void Start() {
		ourAnim.state.SetAnimation(1, "Propellor_01", true);
		ourFireAnim.state.SetAnimation(2, "Fire_01", true);
		// The base speed is saved so the 1.8× chase boost can be undone.
		initialSpeed = thisFloatingBaddy.desiredFlightSpeed;
	}

	void Update() {

		if( ourHealth.isDead == true && registeredAsDead == false ) {
			StopCoroutine("PrepForAttack");
			ourAnim.state.SetAnimation(1, "Propellor_01", false);
			ourFireAnim.state.SetAnimation(2, "FireOff_01", false);
			ourLight.enabled = false;
			ourFireFX.Stop();
			registeredAsDead = true;
		}

		if( ourHealth.isDead == true ) {
			return;
		}

		// hmmm. . . let's see if targeting is even an option
		if( thisBaddy.friendly == false && ourAttack.GetTarget() == null && Vector3.Distance (ourTransform.position, thisBaddy.playerHealth.myTransform.position) <= 10f ) {
			ourAttack.SetTarget( thisBaddy.playerHealth.gameObject );
			thisFloatingBaddy.desiredFlightSpeed = initialSpeed * 1.8f;
		}

		// dude's run away - come back!
		if( thisBaddy.friendly == false && ourAttack.GetTarget() == thisBaddy.playerHealth.gameObject && Vector3.Distance (ourTransform.position, thisBaddy.playerHealth.myTransform.position) > 30f ) {
			ourAttack.SetTarget( null );
			thisFloatingBaddy.desiredFlightSpeed = initialSpeed;
		}

		// close enough to the player to bother attacking!
		if( thisBaddy.friendly == false && ourAttack.GetTarget() != null && Vector3.Distance (ourTransform.position, thisBaddy.playerHealth.myTransform.position) <= 4f && ourHealth.InHitState == false
		    && Physics.Linecast( transform.position + new Vector3(0f, 0.1f, 0f), ourAttack.GetTarget().transform.position + new Vector3(0f, 1f, 0f), lineOfSightMask ) == false && preppingForAttack == false ) {
			// Range is measured to the player, while the line of sight runs from just above the
			// bot to 1 unit above the target; preppingForAttack keeps attacks from overlapping.
			StartCoroutine("PrepForAttack");
		}
	}

	public void OnHackComplete() {
		ourAnim.state.SetAnimation(1, "Propellor_01", true);
		ourFireAnim.state.SetAnimation(2, "Fire_01", true);
		ourFireFX.Play ();
		ourLight.enabled = true;
		registeredAsDead = false;
	}

	/// <summary>
	/// 1.8 seconds of wind-up, then the burn; preppingForAttack stays set for 3 more seconds, so an
	/// attack starts at most about every 4.8 seconds.
	/// </summary>
	IEnumerator PrepForAttack() {
		preppingForAttack = true;
		ourAnim.state.SetAnimation(3, "PrepareToAttack_01", false);
		yield return new WaitForSeconds(1.8f);
		Instantiate( AttackFX, transform.position, Quaternion.identity);
		AudioController.Play ("BurnFX", transform.position, null);
		DamageZone temp = (DamageZone)Instantiate( theDamageZone, transform.position, Quaternion.identity );
		temp.transform.parent = transform;
		yield return new WaitForSeconds(3f);
		
		preppingForAttack = false;
	}
}
