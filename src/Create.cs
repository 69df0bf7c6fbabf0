/*
 * Test harness driven by Inspector toggles. It spawns copies of a prefab, destroys the newest
 * copy, or unloads unused assets.
 */
using UnityEngine;
using System.Collections.Generic;

public class Create : MonoBehaviour {

	public GameObject test;
	public bool createNew;
	public bool removeNow;
	public bool unloadNow;
	public List<GameObject> testItems = new List<GameObject>();
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Each toggle resets itself after acting, so one tick in the Inspector performs one
		// action.
		if (createNew) {
			createNew = false;
			GameObject p = Instantiate(test) as GameObject;
			testItems.Add(p);
		}
		
		if (removeNow) {
			removeNow = false;
			// Removes the most recent instance, so repeated removals go in reverse order of
			// creation.
			if (testItems.Count > 0) {
				Destroy (testItems[testItems.Count-1].gameObject);
				testItems.RemoveAt(testItems.Count-1);
			}
		}
		
		if (unloadNow) {
			unloadNow = false;
			Resources.UnloadUnusedAssets();
		}
	}
}
