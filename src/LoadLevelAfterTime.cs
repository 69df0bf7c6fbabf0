/*
 * Start waits timeToWait seconds and then loads LevelToLoad. While AllowSkipping is set, pressing
 * Jump, Escape or Action loads it at once.
 */
using UnityEngine;
using System.Collections;

public class LoadLevelAfterTime : MonoBehaviour {
	public float timeToWait;
	public string LevelToLoad;
	public bool AllowSkipping = true;

	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(timeToWait);
	    Application.LoadLevel(LevelToLoad);
	}
	
	// Update is called once per frame
	void Update () {
		if(AllowSkipping)
		{
			if(cInput.GetButtonDown("Jump") || cInput.GetButtonDown ("Escape") || cInput.GetButtonDown("Action"))
			{
				Application.LoadLevel(LevelToLoad);
			}
		}
	
	}
}
