/*
 * Plays the failure ending. It spawns the audio controller, plays the bars' sound at 6 seconds and
 * types the game-over text one second later. Once the last character is shown, it starts a
 * blinking end character and a slow fade to black. The fade also turns the sirens down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;

public class FailAIScene : MonoBehaviour {

	public UnityEngine.GameObject theAudioController;
	public UnityEngine.Canvas barsCanvas;
	public UnityEngine.CanvasGroup blackoutCanvas;
	public List<AudioSource> NeeNaws;
	public Text theText;
	private string theString;
	private string blinkCharacter;

	// Use this for initialization
	void Start () {
		Instantiate(theAudioController, Vector3.zero, Quaternion.identity);
		// The string ends in an underscore, so BlinkSquare has a final character to swap.
		theString = "> The Devil's Basilisk has been activated_\n> GAME OVER_";
		StartCoroutine("BringUpBars");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator BringUpBars () {
		yield return new WaitForSeconds(6);
		barsCanvas.audio.Play();
		StartCoroutine("ShowText");
	}

	IEnumerator ShowText () {
		yield return new WaitForSeconds(1);
		int letter = 0;
		theText.text = string.Empty;
		while (letter < theString.Length) {
			theText.text += theString[letter];
			letter++;
			AudioController.Play("Typewriter", transform);
			yield return new WaitForSeconds(0.06f);
		}
		StartCoroutine("BlinkSquare");
		StartCoroutine("FadeToBlack");
	}

	IEnumerator BlinkSquare () {
		// The builder is filled once from the fully typed text. Each pass then replaces only its
		// last character, so the rest of the message stays as it is.
		StringBuilder s = new StringBuilder(theText.text);
		while (true) {
			// blinkCharacter starts as null, so the first pass writes an underscore over the
			// existing underscore. The square first appears half a second later.
			if (blinkCharacter == "_")
				blinkCharacter = "■";
			else
				blinkCharacter = "_";
			s.Remove(theText.text.Length-1, 1);
			s.Append(blinkCharacter);
			theText.text = s.ToString();
			yield return new WaitForSeconds(0.5f);
		}
	}

	IEnumerator FadeToBlack () {
		yield return new WaitForSeconds(2);
		// Each frame the alpha closes 2% of its gap to 1, and each siren volume closes 1% of its
		// gap to 0. The loop ends once the alpha is approximately 1.
		while (!Mathf.Approximately(blackoutCanvas.alpha, 1)) {
			blackoutCanvas.alpha = Mathf.Lerp(blackoutCanvas.alpha, 1, 0.02f);
			foreach (AudioSource a in NeeNaws) {
				a.volume = Mathf.Lerp(a.volume, 0, 0.01f);
			}
			yield return null;
		}
	}
}
