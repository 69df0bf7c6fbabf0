using UnityEngine;

public class NullParentOnStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
		transform.parent = null;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
