/*
 * Pins the world position every frame to where it was at Start.
 */
using UnityEngine;

public class FixPosition : MonoBehaviour {

	Vector3 initialPos;

	// Use this for initialization
	void Start () {
		initialPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = initialPos;
	}
}
