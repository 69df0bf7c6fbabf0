/*
 * On any collision, plays a looping stun animation, stops the baddy and, after StunTime seconds,
 * sets its behaviour to setBehaviourAfter.
 */
using UnityEngine;
using System.Collections;

public class StunOnLand : MonoBehaviour
{
	public SkeletonAnimation ourAnim;
	public string playAnim;
	public float StunTime;
	public Baddy thisBaddy;
	public BaddyBehaviour setBehaviourAfter;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	public void OnCollisionEnter(Collision other)
	{
		ourAnim.state.SetAnimation(0, playAnim, true);
		thisBaddy.SetBehaviour(BaddyBehaviour.Stopped);
		// Restarting the coroutine makes each new collision begin the full stun time again.
		StopCoroutine("DoWait");
		StartCoroutine("DoWait");
	}

	IEnumerator DoWait()
	{
		yield return new WaitForSeconds(StunTime);
		thisBaddy.SetBehaviour(setBehaviourAfter);
	}
}
