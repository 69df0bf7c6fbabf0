/*
 * Flashes a full-screen black image once DoBlackout is called. A coroutine picks a new target
 * alpha at short random intervals, and Update eases the image's alpha toward that target until the
 * blackout ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class LightningBlackoutManager : MonoBehaviour {

	
	public Image lightningBlackout;
	
	public bool Blackout = false;
	
	int BlackoutCount = 0;
	float flickSpeed = 1.0f;
    public float NextAlpha = 1f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Blackout){
			// With flickSpeed at 0.8 to 0.9, each frame closes most of the gap to NextAlpha, so
			// each flicker is close to a snap.
			lightningBlackout.color = new Color(0f,0f,0f,Mathf.Lerp(lightningBlackout.color.a,NextAlpha,flickSpeed));
		}
	}
	
	public void DoBlackout()
	{
		if(Blackout == false){
			Blackout = true;
			BlackoutCount = 0;
			NextAlpha = 0f;
			StartCoroutine("FlickerBlackout");
		}else{
			return;	
		}
	}
	
	public bool InBlackoutAlready()
	{
		return Blackout;	
	}
	
	/// <summary>
	/// Switches the target between opaque and a random alpha of 0 to 0.6, waiting 0.01 to 0.1 s
	/// between switches. On the sixth pass BlackoutCount exceeds 5, which ends the loop and clears
	/// the image.
	/// </summary>
	IEnumerator FlickerBlackout(){
		while(Blackout == true){
			if(NextAlpha != 1f){
				NextAlpha = 1.0f;
			}else{
				NextAlpha = Random.Range(0f,0.6f);
			}
			flickSpeed = Random.Range(0.8f,0.9f);
			BlackoutCount++;
			if(BlackoutCount > 5){
				Blackout = false;
			}
			yield return new WaitForSeconds(Random.Range(0.01f,0.1f));
		}
		lightningBlackout.color = new Color(0f,0f,0f,0f);
	}
}
