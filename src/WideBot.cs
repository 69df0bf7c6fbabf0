/*
 * Per-frame death and turn reactions for a wide robot enemy.
 */
using UnityEngine;

public class WideBot : MonoBehaviour {

	public Rigidbody myRigidbody;
	public Health myHealth;

	bool RegisteredAsDead = false;
	public Light ourDeadLight;

	public CharacterDirection prevDir;
	public Baddy thisBaddy;
	public SkeletonAnimation ourAnim;

	void Update () {

		// Dead bodies standing in an exploding tile are removed.
		if(myHealth.isDead == true && thisBaddy.ourTile != null) {
			if(thisBaddy.ourTile.inExplosion) {
				Destroy(gameObject);
			}
		}

		// If Dead, and havent been registered as dead, enable the warning light
		if(myHealth.isDead == true && RegisteredAsDead == false) {
			ourDeadLight.enabled = true;
			RegisteredAsDead = true;
		}
		
		// Turn plays on track 5 once per direction change, layered over other tracks.
		if(thisBaddy.direction != prevDir) {
			ourAnim.state.SetAnimation(5, "Turn", false);
		}
		prevDir = thisBaddy.direction;
	}
}
