/*
 * Loads Map_01 additively, then checks once per frame until the scene's MapObjectSpawner reports
 * isFinished, and then destroys this object.
 */
using UnityEngine;
using System.Collections;

public class LoadMap : MonoBehaviour {
	private float loadIconAngle;
	
	IEnumerator Start() {
		AsyncOperation async = Application.LoadLevelAdditiveAsync("Map_01");
		yield return async;
		
		MapObjectSpawner mapo = FindObjectOfType<MapObjectSpawner>();
		
		while (!mapo.isFinished)
		{
			Vector3 rot = new Vector3(transform.localRotation.x, transform.localRotation.y, loadIconAngle);
			loadIconAngle -= 3;
			
			yield return null;
		}
		
		Debug.Log("Loaded level, MapO is finished.");
		
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
