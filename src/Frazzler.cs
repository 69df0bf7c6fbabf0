/*
 * Runs a hazard that kills the player on contact only while it is switched on and the player is
 * wall-jumping. Start switches it off. Update tints the sprite dim blue when idle and bright when
 * in use, and hides the sprite and collider once its Health is dead.
 */
using UnityEngine;

public class Frazzler : MonoBehaviour {

	public Health health;
	private bool inUse;
	public tk2dSprite theSprite;

	// Use this for initialization
	void Start () {

		Activate(false);

	}
	
	// Update is called once per frame
	void Update () {
	
		if (health.isDead) {
			collider.enabled = false;
			renderer.enabled = false;
		}

		if (!inUse) {
			theSprite.color = new Color(0.2f, 0.2f, 1f, 0.6f);
		}
		else {
			theSprite.color = new Color(0.2f, 0.8f, 1f, 1f);
		}

	}

	void OnTriggerEnter(Collider other) {
		
		if (!inUse) {
			return;
		}

		if(other.gameObject.tag == "Player") {

			SolviLiaCharacterController c = other.transform.GetComponent<SolviLiaCharacterController>();
			// Contact in any other player state does no harm.
			if (c.CharacterState == CharacterState.WallJump) {
				c.playerHealth.DoHit(100, transform, null, 40f);
			}

		}
	}


	public void Activate(bool on) {
		inUse = on;
	}
	
}
