/*
 * Damages whatever enters its trigger, or only objects whose name starts with "Player" when
 * onlyHurtPlayer is set, and switches its own collider off once the owner's Health is dead.
 */
using UnityEngine;

public class DangerZone : MonoBehaviour {

	public Health ourHealth;

	public bool TriggerStay;
	public bool onlyHurtPlayer = true;

	public string SFXToPlay = "Stab";

	public int DamageToDo = 100;

	public float DamageForce = 5f;

	void Update() {
		if( ourHealth != null && ourHealth.isDead == true && collider.enabled == true ) {
			collider.enabled = false;
		}
	}

	public void OnTriggerEnter( Collider other ) {
		DoHurt( other );
	}

	void DoHurt( Collider other ) {
		if( onlyHurtPlayer == true ) {
			if( other.gameObject.name.StartsWith("Player") == true ) {
				Ouch( other );
			}
		} else {
			Ouch( other );
		}
	}

	/// <summary>
	/// The target needs a Health and a Rigidbody, and both it and the owner (if any) must be
	/// interactable; only then are the sound, a DamageToDo hit and the rigidbody wake-up applied.
	/// </summary>
	void Ouch( Collider other ) {
		Health health = other.transform.GetComponent<Health>();
		if( health == null ) {
			return;
		}

		if( health.isInteractable() == false ) {
			return;
		}
		
		if( ourHealth != null && ourHealth.isInteractable() == false ) {
			return;
		}

		if( other.rigidbody == null ) {
			return;
		}
		
		if( SFXToPlay != string.Empty ) {
			AudioController.Play (SFXToPlay, transform.position, null);
		}
		
		health.DoHit (DamageToDo, transform, null, DamageForce);
		if( health.myRigidbody != null ) {
			health.myRigidbody.WakeUp();
		}
	}
}
