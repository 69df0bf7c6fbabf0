/*
 * Destroys an object once it leaves view, but only after it has been seen at least once.
 */
using UnityEngine;

public class DestroyWhenOutOfView : MonoBehaviour {

	private bool HasBeenInView;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The flag stops objects that spawn off-screen from being destroyed before they first
		// become visible.
		if (renderer.isVisible)
			HasBeenInView = true;
		if (HasBeenInView && !renderer.isVisible)
			Destroy(gameObject);
	}
}
