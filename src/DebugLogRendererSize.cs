using UnityEngine;

public class DebugLogRendererSize : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		Debug.Log (renderer.bounds.extents);
	}
}
