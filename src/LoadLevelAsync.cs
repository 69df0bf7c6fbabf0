/*
 * Loads the named level after WaitFor seconds, or immediately when EscToLoad is set and cInput reports Escape pressed.
 */
using UnityEngine;
using System.Collections;

public class LoadLevelAsync : MonoBehaviour {

	public float WaitFor;
	public string levelName;
	public bool EscToLoad;


	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(WaitFor);

		Application.LoadLevel(levelName);
	}
	
	// Update is called once per frame
	void Update () {

		if(EscToLoad && cInput.GetKeyDown("Escape")){
			Application.LoadLevel(levelName);
		}



	}
}
