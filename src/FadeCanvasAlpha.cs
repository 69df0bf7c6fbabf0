/*
 * Fades a CanvasGroup from startAlpha towards EndAlpha after DelayTime seconds. Start sets the
 * starting alpha and picks the rising or falling coroutine by comparing the two values. Each
 * coroutine eases with SmoothDamp until it is within 0.01 of the target, then snaps to it.
 */
using UnityEngine;
using System.Collections;

public class FadeCanvasAlpha : MonoBehaviour
{

	public float DelayTime;
	public float EndAlpha = 1;
	public float AlphaTime = 6;
	public float startAlpha;
	private float alphaVel = 0;
	
	public CanvasGroup group;

    // Use this for initialization
    void Start()
    {
		if(group == null){
			group = GetComponent<CanvasGroup>();
		}
		// The group is forced to startAlpha before the delay, so it shows that value for the whole
		// wait.
		group.alpha = startAlpha;
		
		if(startAlpha < EndAlpha){
			StartCoroutine("DoAlpha");
		}
		else{
			StartCoroutine("DoAlphaDown");
		}
    }

    // Update is called once per frame
    void Update()
    {

    }
	
	IEnumerator DoAlpha(){
		yield return new WaitForSeconds(DelayTime);
		
		// SmoothDamp only approaches the target, so the loop stops 0.01 short and the line after
		// it sets the exact value.
		while(group.alpha < EndAlpha-0.01f){
			group.alpha = Mathf.SmoothDamp(group.alpha, EndAlpha, ref alphaVel, AlphaTime);
			yield return null;
		}
		group.alpha = EndAlpha;
	}
	
	IEnumerator DoAlphaDown(){
		yield return new WaitForSeconds(DelayTime);
		
		while(group.alpha > EndAlpha+0.01f){
			group.alpha = Mathf.SmoothDamp(group.alpha, EndAlpha, ref alphaVel, AlphaTime);
			yield return null;
		}
		group.alpha = EndAlpha;
	}
	
	/// <summary>
	/// This stops only the rising coroutine; a falling fade keeps running.
	/// </summary>
	public void Stop(){
		StopCoroutine("DoAlpha");
	}
	
}
