/*
 * After a random wait between MinWait and MaxWait, plays theAnim once on track 0 and emits
 * particles. It repeats with a fresh random wait each time, or stops after the first play when
 * OnceOnly is set. Unless IgnoreEvents is set, every Spine event plays the animation named after
 * that event on track 0. The SkeletonAnimation must be on the same object.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class SpinePlayAnimRandomly : MonoBehaviour
{
	public string theAnim;
	private SkeletonAnimation ourAnim;
	public float MinWait;
	public float MaxWait;
	public ParticleSystem particles;
	
	public int NumParticlesToEmitOnEvent;
	public bool OnceOnly;
	public bool IgnoreEvents;

	bool inAction = true;
	void Start ()
	{
		ourAnim = GetComponent<SkeletonAnimation>();

		if(!IgnoreEvents)
			ourAnim.state.Event += EventHandler;
		
		StartCoroutine("DoAnim");
	}

	void Update ()
	{
	
	}

	public void EventHandler (Spine.AnimationState state, int trackIndex, Spine.Event e) 
	{
		ourAnim.state.SetAnimation(0, e.Data.Name, false);
	}

	IEnumerator DoAnim()
	{
		yield return new WaitForSeconds(Random.Range(MinWait, MaxWait));

		while(inAction)
		{
			ourAnim.state.SetAnimation(0, theAnim, false);
			
			if(particles != null)
			{
				particles.Emit(NumParticlesToEmitOnEvent);
			}

			// Clearing inAction ends the loop after the wait that follows.
			if(OnceOnly)
				inAction = false;

			yield return new WaitForSeconds(Random.Range(MinWait, MaxWait));
		}
	}
}
