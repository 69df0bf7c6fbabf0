/*
 * Plays the credits once per save, triggered from PostLoad. DoCredits steps through paired job
 * titles and names, fading each pair in for three seconds and out for two. Update eases the canvas
 * alpha toward the current fade target every frame. While pause is set, the canvas fades to zero
 * and the sequence holds at its next wait point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Credits : MonoBehaviour
{

	/// <summary>
	/// Humans must have at least as many entries as JobTitles, because both are indexed together.
	/// </summary>
	public List<string> JobTitles;
	public List<string> Humans;
	public CanvasGroup canvasGroup;
	
	public Text Jobs_text;
	public Text Humans_text;
	private int pos = 0;
	private bool FadeIn = false;
	public PlayerData playerData;
	public bool pause = false;
	
	public void PostLoad(){
		if (!playerData.SeenCredits){
			// The seen flag is set right away, so the credits will not start again for this save.
			StartCoroutine("DoCredits");
			playerData.SeenCredits = true;
		}
	}
	
	void Update(){
		if (!pause){
			canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, (FadeIn ? 1 : 0), 0.2f);
		}
		else {
			canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 0f, 0.25f);
		}
	}
	
	IEnumerator DoCredits(){
		
		yield return new WaitForSeconds(3f);
		
		while (pos < JobTitles.Count){
			Jobs_text.text = JobTitles[pos];
			Humans_text.text = Humans[pos];
			FadeIn = true;
			// These pause loops only hold at the boundaries between waits; a pause that begins
			// during a WaitForSeconds lets that wait finish first.
			while (pause){
				yield return null;
			}
			yield return new WaitForSeconds(3f);
			FadeIn = false;
			while (pause){
				yield return null;
			}
			yield return new WaitForSeconds(2f);
			while (pause){
				yield return null;
			}
			pos++;
		}
		
	}
}
