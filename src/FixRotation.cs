/*
 * Records the world rotation in Awake and restores it each frame whenever something else has
 * changed it.
 */
using UnityEngine;

public class FixRotation : MonoBehaviour {

	private Quaternion rotation;

	// Use this for initialization
	void Awake () {
		rotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.rotation != rotation) {
			transform.rotation = rotation;
		}
	}
}
