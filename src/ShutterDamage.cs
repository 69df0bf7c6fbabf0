/*
 * Trigger on a SecurityShutter that deals a 100-damage hit to Character or WallBaddy objects that
 * have Health, but only while the shutter is falling fast.
 */
using UnityEngine;

public class ShutterDamage : MonoBehaviour {

    public SecurityShutter ourShutter;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        // A hit needs a downward SmoothDamp velocity of at least 3 units per second.
        if (ourShutter.moveVel.y > -3f) { return; }
        if (other.gameObject.layer == LayerMask.NameToLayer("Character") || other.gameObject.layer == LayerMask.NameToLayer("WallBaddy"))
        {
            Health h = other.gameObject.GetComponent<Health>();
            if (h != null)
            {
                h.DoHit(100, transform, null, 10f);
            }
        }
    }
}
