/*
 * Raises the object at start by a random amount from 0 to maxStartOffset.y.
 */
using UnityEngine;

public class SkyThing : MonoBehaviour {

	public Vector3 maxStartOffset;

	void Start () {

		transform.localPosition += new Vector3( 0, Random.Range(0, maxStartOffset.y ), 0 );
	
	}
}
