/*
 * Destroys a particle effect's object once its particles have had time to finish.
 */
using UnityEngine;

public class DestroyParticleOnceCompleted : MonoBehaviour {

	private ParticleSystem theSystem;

	void Start () {
        Debug.Log("This system needs the GetComponent removing");
		theSystem = GetComponent<ParticleSystem>();
	}

	void Update () {
		// The delay is the emission duration plus the start lifetime, so a particle emitted at the
		// very end can still live out its life.
		Destroy(gameObject, theSystem.startLifetime + theSystem.duration);
	}
}
