using UnityEngine;

public class ObjectCountRule : MonoBehaviour {

	public int MaxPerRoom = 1;
	
	// Use this for initialization
	void Start () {
		Destroy(this);
	}
}
