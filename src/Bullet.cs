/*
 * Moves a physics projectile and settles what happens when it hits something. Start sets the
 * rigidbody velocity, mirrored by the sign of the parent's or its own localScale.x, and can
 * schedule a timed self-destruct. OnCollisionEnter checks whether the other collider's name starts
 * with "Player" and reads the two player flags to choose one outcome: a damaging hit, sticking to
 * the player, or a harmless burst. Deflect reads the owner stored by SetOwner, so SetOwner has to
 * run first.
 */
using UnityEngine;
using System.Collections;

public class Bullet : MonoBehaviour {

	private bool deflected;
	private GameObject owner;
	public Vector3 velocity;
	public bool GetVelFromLocalScale = true;
	public GameObject ImpactFX;
	public bool DestroyOnCollision = true;
	public bool onlyHurtsPlayer;
	public bool doesntHurtPlayer;
	public string PlayerImpactSoundFX = "BulletImpactFlesh";
	public float DestroyAfterTime;
	public int DamageAmount = 10;
	public ParticleSystem trailFX;
	public Vector3 PlayerStickOffset;
	public SkeletonAnimation ourAnim;
	private bool doneImpactNoise;

	void Start () {

		if (GetVelFromLocalScale) {
			if (transform.parent != null) {
				// Only x is scaled, so a mirrored parent flips the horizontal direction; for
				// example velocity (20,0,0) with parent scale x -1 gives (-20,0,0).
				rigidbody.velocity = new Vector3(velocity.x*transform.parent.localScale.x, velocity.y, velocity.z);
			}
			else {
				rigidbody.velocity = new Vector3(velocity.x*transform.localScale.x, velocity.y, velocity.z);
			}
		}

		if (DestroyAfterTime != 0f) {
			// A DestroyAfterTime of 0 means only a collision can remove the bullet.
			StartCoroutine("CountdownToDestroy");
		}

	}

	IEnumerator CountdownToDestroy() {

		yield return new WaitForSeconds(DestroyAfterTime);
		if (trailFX != null) {
			// Detaching the trail keeps it from being destroyed along with the bullet.
			trailFX.transform.parent = null;
		}
		Destroy(gameObject);

	}

	void OnCollisionEnter(Collision other) {

		if (other.collider.transform.gameObject.name.StartsWith("Player")) {
			// A bullet that is nearly still does not hurt the player, unless doesntHurtPlayer is
			// set; in that case it falls through to the burst branch below.
			if (rigidbody.velocity.magnitude <=0.1f && !doesntHurtPlayer) {
				return;
			}
		}

		if (other.collider.transform.gameObject.name.StartsWith("Player") && !doesntHurtPlayer &&
		    !doneImpactNoise) {
			AudioController.Play(PlayerImpactSoundFX, transform.position);
			// The flag keeps the flesh sound and the sticking to the first player contact.
			doneImpactNoise = true;

			if (PlayerStickOffset != Vector3.zero) {
				// The bullet is parented to the player, its countdown is cancelled and its
				// rigidbody removed, so it stays attached at PlayerStickOffset.
				transform.parent = other.collider.transform;
				transform.localRotation = other.collider.transform.localRotation;
				transform.localPosition = PlayerStickOffset;
				StopCoroutine("CountdownToDestroy");
				ourAnim.state.SetAnimation(0, "Caught", true);
				Destroy(rigidbody);
			}
		}

		// Player-only bullets that hit anything else burst without calling Health.
		if (onlyHurtsPlayer && !other.collider.transform.gameObject.name.StartsWith("Player")) {

			if (DestroyOnCollision) {
				if (ImpactFX != null) {
					Instantiate(ImpactFX, transform.position, Quaternion.identity);
				}
				Destroy(gameObject);
			}

			return;
		}


		if (doesntHurtPlayer && other.collider.transform.gameObject.name.StartsWith("Player")) {
			
			if (DestroyOnCollision) {
				if (ImpactFX != null) {
					Instantiate(ImpactFX, transform.position, Quaternion.identity);
				}
				Destroy(gameObject);
			}

			return;
		}



		// From here on the hit counts, and the velocity is zeroed so that a bullet kept alive by
		// DestroyOnCollision false stops where it struck.
		rigidbody.velocity = Vector3.zero;

		Health health = other.transform.GetComponent<Health>();
		if (health != null) {
			// The parent transform is passed as the attacker.
			health.DoHit(DamageAmount, transform.parent, null, 10);
		}

		if (ImpactFX != null) {
			Instantiate(ImpactFX, transform.position, Quaternion.identity);
		}

		if (DestroyOnCollision) {
			Destroy(gameObject);
		}

	}

	public void Deflect() {

		if (deflected) {
			return;
		}
		deflected = true;
		// The factor lies between -0.5 and -1.5, so the bullet reverses at half to one-and-a-half
		// times its speed, and only the first call does this.
		rigidbody.velocity = rigidbody.velocity*(Random.Range(-0.5f, -1.5f));
		// Passing false stops physics from ignoring contacts between this bullet and its owner, so
		// a deflected shot can strike the shooter.
		Physics.IgnoreCollision(collider, owner.collider, false);
	}

	public void SetOwner(GameObject g) {
		owner = g;
	}

}
