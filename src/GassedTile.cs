/*
 * Runs a gas cloud that poisons the player. On the first player entry it turns on double-vision
 * and hue effects on the main camera, then starts coughing and deals a fatal hit 25 seconds later.
 * Separately, the trigger closes after 6.5 seconds, and the object can be destroyed 60 seconds
 * after that.
 */
using UnityEngine;
using System.Collections;

public class GassedTile : MonoBehaviour {

	private PlayerHealth playerHealth;
	private bool gassed;
	private bool dying;
	public bool DestroyAfterTime = true;
	// Use this for initialization
	void Start () {
		StartCoroutine("DeactivateGas");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other) {

		// Each gas tile poisons only once.
		if (gassed) {
			return;
		}

		if (!enabled) {
			return;
		}

		if(other.tag == "Player") {

			playerHealth = other.GetComponent<PlayerHealth>();

			CC_DoubleVision d = Camera.main.GetComponent<CC_DoubleVision>();
			d.enabled = true;
			d.amount = 2;

			CC_HueSaturationValue h = Camera.main.GetComponent<CC_HueSaturationValue>();
			h.enabled = true;
			h.saturation = -36;
			h.hue = 64;

			StartCoroutine("SlowGasDeath");
			gassed = true;
		}

	}


	IEnumerator SlowGasDeath() {

		dying = true;
		StartCoroutine("Cough");
		yield return new WaitForSeconds(25);
		dying = false;
		playerHealth.DoHit(100, transform, null, 5f);

	}

	IEnumerator Cough() {

		// SlowGasDeath clears dying just before its hit, which ends this loop after the current
		// wait.
		while(dying) {
			AudioController.Play("GasCough", transform.position);
			yield return new WaitForSeconds(Random.Range(0.3f, 0.8f));
		}

	}


	IEnumerator DeactivateGas() {

		yield return new WaitForSeconds(6.5f);
		collider.enabled = false;
		yield return new WaitForSeconds(60);
		if (DestroyAfterTime) {
			Destroy(gameObject);
		}
	}
}
