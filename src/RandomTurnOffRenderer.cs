using UnityEngine;

public class RandomTurnOffRenderer : MonoBehaviour {

	public float IfUnder;

	// Use this for initialization
	void Start () {
		if (Random.Range (0f, 1f) < IfUnder) {
			renderer.enabled = false ;
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
