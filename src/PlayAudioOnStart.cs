using UnityEngine;
using System.Collections;

public class PlayAudioOnStart : MonoBehaviour {

	public float minDelay;
	public float maxDelay;

	IEnumerator Start () {
		yield return new WaitForSeconds( UnityEngine.Random.Range( minDelay, maxDelay ));
		audio.Play();
	}

	// Update is called once per frame
	void Update () {
	
	}
}
