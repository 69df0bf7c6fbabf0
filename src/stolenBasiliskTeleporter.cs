/*
 * Removes this object within 270 units of the airship, first stopping and detaching the boost
 * particles so they outlive it.
 */
using UnityEngine;

public class stolenBasiliskTeleporter : MonoBehaviour {
    public Transform theAirship;
    public ParticleSystem boostFX;

    void Start() {
    }


    void Update() {
        if (Vector3.Distance(transform.position, theAirship.position) < 270) {
            boostFX.enableEmission = false;
            boostFX.transform.parent = null;
            Destroy(gameObject);
        }
    }
}
