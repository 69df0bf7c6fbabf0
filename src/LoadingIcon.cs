/*
 * Spins the object about its local z axis while shouldRotate is set, and keeps its x and y euler
 * angles.
 */
using UnityEngine;

public class LoadingIcon : MonoBehaviour {

	public bool shouldRotate;
	public float speed;

	float angle;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(shouldRotate){
			Vector3 eulerAngle = new Vector3(
				transform.localEulerAngles.x,
				transform.localEulerAngles.y,
				angle
			);

			transform.localRotation = Quaternion.Euler(eulerAngle);
			// The speed is added once per frame and is not scaled by time.
			angle+=speed;
		}
	}
}
