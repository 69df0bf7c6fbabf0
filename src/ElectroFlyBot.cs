/*
 * Controls a flying bot that, once seen on screen, casts a ray straight down and strikes the
 * surface below with a lightning effect. It makes idle strikes every few seconds, and real hits on
 * the player when hostile or on Character-layer targets when friendly. doneLightningHit blocks
 * further strikes until the hideLightning coroutine hides the bolt and clears the flag about 1.7
 * seconds later. Death switches off the propeller loop, light and effects once, and OnHackComplete
 * revives it.
 */
using UnityEngine;
using System.Collections;

public class ElectroFlyBot : MonoBehaviour {

	public SkeletonAnimation ourAnim;
	public Health ourHealth;

	public SkeletonAnimation ourFXAnim;

	private bool registeredAsDead;

	public Baddy thisBaddy;

	public GoombaAttack ourAttack;

	public Transform ourTransform;

	public ParticleSystem ourFX;

	public Light ourLight;

	public Lightning ourLightning;

	public LayerMask mask;

	public ParticleSystem smoulderFX;
	public ParticleSystem elecHit;
	
	bool doneLightningHit;

	float timeToLightFlicker;

	float randomStrike;

	float lastRayLength;

	void Start() {
		ourAnim.state.SetAnimation(1, "Propellor_01", true);
	}

	void Update() {
		if( thisBaddy.RendererHasBeenVisible == false ) {
			return;
		}

		if( ourHealth.isDead == true && registeredAsDead == false ) {
			ourAnim.state.SetAnimation(1, "Propellor_01", false);
			ourLight.enabled = false;
			ourFX.Stop();
			registeredAsDead = true;
		} else {
			// Flicker: a random intensity from 0 to 1.5, held for 0.01 to 0.2 seconds.
			timeToLightFlicker -= 1f * Time.deltaTime;
			if( timeToLightFlicker <= 0f ) {
				ourLight.intensity = Random.Range(0f, 1.5f);
				timeToLightFlicker = Random.Range(0.01f, 0.2f);
			}
		}

		// A bot that is not interactable hides its bolt and stays ready to strike again.
		if( ourHealth.isInteractable() == false ) {
			ourLightning.Show(false);
			doneLightningHit = false;
			return;
		}

		if( doneLightningHit == true ) {
			return;
		}

		// lastRayLength comes from the previous frame's ray; a surface within 4 units hides the
		// bolt.
		if( lastRayLength <= 4f ) {
			ourLightning.Show(false);
			doneLightningHit = false;
		}

		RaycastHit hit;
		if( Physics.Raycast(ourLightning.transform.position, Vector3.down, out hit, 12f, mask) == true ) {

			// Measured from one unit below the bot; when hostile, anything within 3 units is
			// ignored.
			lastRayLength = Vector3.Distance( transform.position + new Vector3(0f, -1f, 0f), hit.point);

			if( lastRayLength <= 3f && !thisBaddy.friendly ) {
				return;
			}

			randomStrike -= 1f * Time.deltaTime;

			if( randomStrike <= 0f ) {
				ourLightning.Setup( new Vector3(hit.point.x, hit.point.y, ourLightning.transform.position.z), 0.01f, 0.02f, 10f, 14f, 6);

				if( inHideLightning == false ) {
					StartCoroutine("hideLightning");
				}
				
				doneLightningHit = true;

				// Random.Range with ints excludes the maximum, so the next idle strike waits 2 or
				// 3 seconds.
				randomStrike = Random.Range(2, 4);

				AudioController.Play("ElectricArc", transform.position, null);
			}



			// A hostile bot only hurts a visible player; a hit also triggers a blackout and leaves
			// smoulder effects attached to the struck object.
			if( hit.collider.gameObject.name.StartsWith("Player") && !thisBaddy.friendly && thisBaddy.playerHealth.characterController.playerVisibility.GetVisibility() == true ) {
				ourLightning.Setup( new Vector3(hit.point.x, hit.point.y, ourLightning.transform.position.z), 0.01f, 0.02f, 10f, 14f, 6);

				if( inHideLightning == false ) {
					StartCoroutine("hideLightning");
				}
				
				thisBaddy.playerHealth.DoHit( 100f, transform, null, 10f);
				AudioController.Play("ElectricHit", transform.position, null);

				doneLightningHit = true;

				FindObjectOfType<LightningBlackoutManager>().DoBlackout();

				ParticleSystem tempFX = (ParticleSystem)Instantiate( smoulderFX, hit.transform.position, Quaternion.identity );
				tempFX.transform.SetParent( hit.transform );
				Instantiate( elecHit, hit.transform.position, Quaternion.identity );
			}

			// A friendly bot strikes any Character-layer collider and uses up one of the attack's
			// friendly attacks.
			if( hit.collider.gameObject.layer == LayerMask.NameToLayer("Character") && thisBaddy.friendly) {
				ourLightning.Setup( new Vector3(hit.point.x, hit.point.y, ourLightning.transform.position.z), 0.01f, 0.02f, 10f, 14f, 6);

				if( inHideLightning == false ) {
					StartCoroutine("hideLightning");
				}
				
				hit.collider.GetComponent<Health>().DoHit( 100f, transform, null, 20f);
				AudioController.Play("ElectricHit", transform.position, null);
				
				ourAttack.friendlyAttacksRemaining--;
				doneLightningHit = true;
				
				Instantiate( elecHit, hit.transform.position, Quaternion.identity );
			}
		}
	}

	bool inHideLightning;
	/// <summary>
	/// The bolt shows for 0.7 seconds, then one more second passes before strikes are allowed
	/// again; inHideLightning keeps a second copy from starting when two strikes land in one frame.
	/// </summary>
	IEnumerator hideLightning() {
		inHideLightning = true;
		yield return new WaitForSeconds(0.7f);
		ourLightning.Show(false);
		yield return new WaitForSeconds(1f);
		doneLightningHit = false;
		inHideLightning = false;
	}

	/// <summary>
	/// Revives the bot with health 1 and re-arms it, so the next Update can strike again.
	/// </summary>
	public void OnHackComplete() {
		ourAnim.state.SetAnimation(1, "Propellor_01", true);
		ourFX.Stop ();
		ourLight.enabled = true;
		doneLightningHit = false;
		registeredAsDead = false;

		ourHealth.SetHealth( 1f );
		ourHealth.isDead = false;
	}
}
