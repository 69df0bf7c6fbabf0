/*
 * Gives players cover while they stand inside this object's trigger.
 */
using UnityEngine;

public class CoverParticles : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnParticleCollision(GameObject other) {
	}

	void OnTriggerStay (Collider other) {
		if (other.tag == "Player") {
			// Sent on every physics step that the player stays in the trigger, with this object as
			// the argument. DontRequireReceiver means no error is raised when nothing handles
			// AddCover.
			other.gameObject.SendMessage("AddCover",this.gameObject,SendMessageOptions.DontRequireReceiver);
		}
	}
}
