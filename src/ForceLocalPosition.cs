/*
 * Holds the local position at its Start value plus an offset, reapplied every frame so the offset
 * can change at run time.
 */
using UnityEngine;

public class ForceLocalPosition : MonoBehaviour {

	public Vector3 offset;
	public Transform rotationToTrack;
	Vector3 initialLocalPosition;

	// Use this for initialization
	void Start () {
		// Whatever was assigned in the inspector is replaced by the root of the hierarchy.
		rotationToTrack = transform.root;
		initialLocalPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		transform.localPosition = initialLocalPosition + offset;
	}
}
