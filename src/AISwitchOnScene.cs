/*
 * Plays the ending where the Basilisk switches on, then loads the Credits scene. Start launches
 * five coroutines that all run at once, each timed from scene start. Lights come on at 2, 3 and 5
 * seconds. The Basilisk activates at 5 seconds. The camera moves to its second target at 10
 * seconds and its third at 12. The bars slide in at 18 seconds, and the text types out from 20
 * seconds. cameraState is the shared field that ties the camera, the Basilisk timeline and the
 * bars together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;
using UnityEngine.UI;

public class AISwitchOnScene : MonoBehaviour {

	public List<Light> lights;
	public List<Light> bgLights;
	public List<tk2dSprite> bgRenderers;
	public GameObject Jewel;
	public RawImageTextureScroll texScroll;
	public UnityEngine.Transform CanvasBars;
	public SkeletonAnimation BasiliskAnim;
	public CanvasGroup theFade;
	public AudioSource AI_on_audio;
	private Vector3 initialCamPos;
	public Text theText;
	private string theString;
	public Bloom bloom;
	/// <summary>
	/// HandleCamera keeps looping while this is true, and nothing here clears it, so the camera
	/// keeps easing toward its current target until the scene unloads.
	/// </summary>
	private bool cameraMove = true;
	private float CamSpeed = 10;
	/// <summary>
	/// One velocity is shared by all three camera targets, so when cameraState changes the camera
	/// keeps its current motion instead of starting from rest.
	/// </summary>
	private Vector3 CamVel;
	private int cameraState = 0;

	// Use this for initialization
	void Start () {
		initialCamPos = Camera.main.transform.position;
		theString = "> The Devil's Basilisk has been activated.\n> GAME OVER.";
		StartCoroutine("HandleCamera");
		StartCoroutine("SwitchOnLights");
		StartCoroutine("ActivateBasilisk");
		StartCoroutine("DoBars");
		StartCoroutine("ShowText");
	}
	
	// Update is called once per frame
	void Update () {
		// Either button skips the rest of the cutscene.
		if (cInput.GetButtonDown("Escape") || cInput.GetButtonDown("GamepadStart")) {
			Application.LoadLevel("Credits");
		}
	}

	IEnumerator HandleCamera () {
		while (cameraMove) {
			if (cameraState == 0) {
				// A smoothing time of 10 seconds makes this first push-in slow; the later targets
				// use 2 seconds.
				Camera.main.transform.localPosition = Vector3.SmoothDamp(Camera.main.transform.localPosition, initialCamPos + new Vector3(0, 10, -45), ref CamVel, CamSpeed);
			}
			if (cameraState == 1) {
				Camera.main.transform.localPosition = Vector3.SmoothDamp(Camera.main.transform.localPosition, initialCamPos + new Vector3(-50, 10, -2000), ref CamVel, 2);
			}
			if (cameraState == 2) {
				// A fixed 0.2 blend each frame eases the bloom settings toward their targets, so
				// the speed depends on the frame rate.
				bloom.flareRotation = Mathf.Lerp(bloom.flareRotation, 0, 0.2f);
				bloom.bloomIntensity = Mathf.Lerp(bloom.bloomIntensity, 0.14f, 0.2f);
				Camera.main.transform.localPosition = Vector3.SmoothDamp(Camera.main.transform.localPosition, initialCamPos + new Vector3(-50, 140, -2000), ref CamVel, 2);
			}
			yield return null;
		}
	}

	IEnumerator SwitchOnLights () {
		yield return new WaitForSeconds(2);
		lights[0].enabled = true;
		lights[0].audio.Play();
		bgRenderers[0].color = new Color(0.6f, 0.7f, 1, 1);
		yield return new WaitForSeconds(1);
		lights[1].enabled = true;
		lights[1].audio.Play();
		bgRenderers[1].color = new Color(0.6f, 0.7f, 1, 1);
		yield return new WaitForSeconds(2);
		lights[2].enabled = true;
		lights[2].audio.Play();
		// Each frame closes 4% of the remaining gap to 1. Starting from 0, the intensity passes
		// 0.5 after about 17 frames, because 0.96^17 is about 0.5.
		while (lights[2].intensity < 0.5f) {
			lights[2].intensity = Mathf.Lerp(lights[2].intensity, 1, 0.04f);
			yield return null;
		}
	}

	IEnumerator ActivateBasilisk () {
		yield return new WaitForSeconds(5);
		foreach (Light l in bgLights) {
			l.intensity = 0.3f;
		}
		AI_on_audio.Play();
		BasiliskAnim.state.SetAnimation(0, "Activate", false);
		Jewel.SetActive(true);
		yield return new WaitForSeconds(5);
		Debug.Log("cam state 1");
		// HandleCamera reads this on its next frame, so the camera target switches 5 seconds after
		// activation and again 2 seconds later.
		cameraState = 1;
		yield return new WaitForSeconds(2);
		Debug.Log("cam state 2");
		cameraState = 2;
	}

	IEnumerator DoBars () {
		yield return new WaitForSeconds(18);
		CanvasBars.audio.Play();
		// By 18 seconds cameraState is already 2, so this loop runs every frame from then on. Each
		// frame the bars move halfway to x = 0.4, keeping their y and z.
		while (cameraState == 2) {
			CanvasBars.localPosition = Vector3.Lerp(CanvasBars.localPosition, new Vector3(0.4f, CanvasBars.localPosition.y, CanvasBars.localPosition.z), 0.5f);
			yield return null;
		}
	}

	IEnumerator ShowText () {
		yield return new WaitForSeconds(20);
		int letter = 0;
		theText.text = string.Empty;
		// Adds one character every 0.06 seconds with a typewriter sound. After the last character
		// it waits 10 seconds, then loads Credits.
		while (letter < theString.Length) {
			theText.text += theString[letter];
			letter++;
			AudioController.Play("Typewriter", transform);
			yield return new WaitForSeconds(0.06f);
		}
		yield return new WaitForSeconds(10);
		Application.LoadLevel("Credits");
	} 
}
