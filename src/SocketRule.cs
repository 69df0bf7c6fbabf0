using UnityEngine;

public class SocketRule : MonoBehaviour {

	public int Chance = 1;
	
	// Use this for initialization
	void Start () {
		Destroy(this);
	}
}
