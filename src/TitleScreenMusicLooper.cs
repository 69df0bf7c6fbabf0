using UnityEngine;
using System.Collections;

/// <summary>
/// this loops the title screen track, because the Special Player cant on his own
/// </summary>
public class TitleScreenMusicLooper : MonoBehaviour {

	public AudioClip loopingAudio;

	// this stops the 0 condition from happening for a couple of seconds, which makes sure that the audio source has time to start
	private int checkForLoop;

	// Use this for initialization
	public IEnumerator Start () {
		yield return new WaitForSeconds( 0.5f );
		audio.Play ();
		yield return new WaitForSeconds( 5f );
		checkForLoop = 1;
	
	}

	// when the main music finish, set to looping audio, and play again
	void Update () {
		if (!audio.isPlaying && checkForLoop == 1) {

			audio.clip = loopingAudio;
			audio.loop = true;
			audio.Play ();
			checkForLoop = 2;
		}
	
	}
}
