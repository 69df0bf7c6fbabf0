using UnityEngine;

public class SkyThing : MonoBehaviour {

	public Vector3 maxStartOffset;

	void Start () {

		transform.localPosition += new Vector3( 0, transform.localPosition.y + Random.Range(0, maxStartOffset.y ), 0 );
	
	}
}
