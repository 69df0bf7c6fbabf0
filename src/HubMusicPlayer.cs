/*
 * Plays one of seven radio clips, Radio1 to Radio7 since the int upper bound is excluded, after a
 * random wait of 40 to 179 seconds and two seconds of static.
 */
using UnityEngine;
using System.Collections;

public class HubMusicPlayer : MonoBehaviour {

	public AudioSource musicPlayer;
	public AudioSource radioStatic;

	// Use this for initialization
	void Start () {
		// The coroutine stops at its first wait, so the clip assigned below is in place well
		// before Play.
		StartCoroutine ("PlayRadio");
		int radioChoice = Random.Range( 1, 8 );
		musicPlayer.clip = Resources.Load( "Audio/Music/Airship/Radio"+radioChoice) as AudioClip;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator PlayRadio () {
		yield return new WaitForSeconds( Random.Range( 40, 180 ));
		radioStatic.Play();
		yield return new WaitForSeconds( 2f );
		musicPlayer.Play();
	}
}
