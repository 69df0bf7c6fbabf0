/*
 * Makes an enemy turn its torso back and forth on a timer, flipping its field of view each time,
 * until its attack gains a target. The Flip coroutine plays the Flip animation every flipTime
 * seconds, and that animation's FlipActual event calls DoFlipActual to toggle the torso and field
 * of view. A target stops the flipping and turns the bot toward it with the torso upright, and
 * ReturnToFlipping resumes the cycle ten seconds later if the bot is still alive.
 */
using UnityEngine;
using System.Collections;

public class FlipBot : MonoBehaviour {

	public SkeletonAnimation ourAnim;

	public int flipTime = 3;

	private bool flipping = true;

	private bool flipped;

	public Health ourHealth;

	private bool RegisteredAsDead;

	public LineFOV ourFOV;

	public Baddy thisBaddy;

	public CharacterDirection prevDirection;

	public ChargerAttack ourAttack;

	public AudioSource ourAudio;

	void Start() {
		StartCoroutine("Flip");
		ourAnim.state.Event += new Spine.AnimationState.EventDelegate(EventHandler);
	}

	public void EventHandler( Spine.AnimationState state, int trackIndex, Spine.Event e ) {
		if( e.Data.Name == "FlipActual" ) {
			DoFlipActual();
		}
	}

	void Update() {
		if( ourHealth.isDead == true && RegisteredAsDead == false ) {
			StopCoroutine("Flip");
			flipping = false;
			RegisteredAsDead = true;
			return;
		}

		if( ourHealth.isDead == true ) {
			return;
		}

		if( flipping == false ) {
			return;
		}

		// A change of facing also toggles torso and view, outside the timed cycle.
		if( prevDirection != thisBaddy.direction ) {
			ourFOV.FlipFOV();
			DoFlipActual();
		}
		prevDirection = thisBaddy.direction;

		// hmm. . is there a target?
		if( ourAttack.GetTarget() != null && flipping == true ) {
			flipping = false;
			ourAnim.state.SetAnimation(1, "Torso_Correct", true);
			// A flipped view is undone before facing the target; flipped itself stays true until
			// ReturnToFlipping clears it.
			if( flipped == true ) {
				ourFOV.FlipFOV();
			}
			StopCoroutine("Flip");
			StartCoroutine("ReturnToFlipping");
			ourFOV.UpdateDirectionConstantly = true;
			if( ourAttack.GetTarget().transform.position.x < transform.position.x ) {
				thisBaddy.direction = CharacterDirection.Left;
				ourFOV.SetFOVDir( ObjectDirection.Left );
			} else {
				thisBaddy.direction = CharacterDirection.Right;
				ourFOV.SetFOVDir( ObjectDirection.Right );
			}
		}
	}

	IEnumerator Flip() {
		while( flipping == true ) {
			// Each cycle also drops an Attacking behaviour back to Walking.
			if( thisBaddy.GetBehaviour() == BaddyBehaviour.Attacking ) {
				thisBaddy.SetBehaviour( BaddyBehaviour.Walking );
			}
			ourAnim.state.SetAnimation(3, "Flip", false);
			yield return new WaitForSeconds( flipTime );

		}
	}

	void DoFlipActual() {
		// Does nothing while the health is not interactable, so no sound or flip happens.
		if( ourHealth.isInteractable() == false ) {
			return;
		}

		ourAudio.Play();
		if( flipped == true ) {
			ourAnim.state.SetAnimation(1, "Torso_Correct", true);
			ourFOV.FlipFOV();
			flipped = false;
		} else {
			ourAnim.state.SetAnimation(1, "Torso_Flipped", true);
			ourFOV.FlipFOV();
			flipped = true;
		}

	}

	IEnumerator ReturnToFlipping() {
		yield return new WaitForSeconds(10f);

		if( ourHealth.isDead == false ) {
			// Clears the target and constant direction tracking before restarting the cycle from
			// the upright pose.
			ourAttack.SetTarget(null);
			ourFOV.UpdateDirectionConstantly = false;
			flipped = false;
			flipping = true;
			StartCoroutine("Flip");
		}
	}
}
