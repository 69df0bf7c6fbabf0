/*
 * Shifts the local position once at Start by a random amount within plus or minus moveBy on each
 * axis.
 */
using UnityEngine;

public class RandomiseLocalPosition : MonoBehaviour {

	public Vector3 moveBy;
	// Use this for initialization
	void Start () {
		transform.localPosition += new Vector3(
			Random.Range(-moveBy.x, moveBy.x),
			Random.Range(-moveBy.y, moveBy.y),
			Random.Range(-moveBy.z, moveBy.z)
		);
	}
}
