/*
 * Plays the startup logo sequence in one coroutine: the idle animation on track 1, the switch-on
 * sound after one second, the blip-in animation with the renderer enabled a second later, and
 * after three more seconds the switch-off sound and blip-out.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour {

    public SkeletonAnimation sfgLogo;
    public AudioSource SwitchOn;
    public AudioSource SwitchOff;
    // Use this for initialization
    void Start () {
        Screen.showCursor = false;
        Screen.lockCursor = true;
        StartCoroutine("SolviLiaLogo");
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator SolviLiaLogo()
    {
        sfgLogo.state.SetAnimation(1, "Idle_01", true);
        yield return new WaitForSeconds(1);
        SwitchOn.Play();
        yield return new WaitForSeconds(1);
        sfgLogo.state.SetAnimation(0, "BlipIn", false);
        sfgLogo.renderer.enabled = true;
        yield return new WaitForSeconds(3);
        SwitchOff.Play();
        SwitchOn.Stop();
        sfgLogo.state.SetAnimation(0, "BlipOut", false);
    }
}
