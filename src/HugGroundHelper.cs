/*
 * Component with empty Start and Update; attaching it changes nothing.
 */
using UnityEngine;

public class HugGroundHelper : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}
}
