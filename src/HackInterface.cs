/*
 * Drives a hacking display on a Spine skeleton: each frame it flickers the projector and screen
 * slot alphas at random, spins the gear while the character is hacking, and plays an opening or
 * closing animation once per change of hacking state.
 */
using UnityEngine;

public class HackInterface : MonoBehaviour {

	Spine.Slot projector;
	Spine.Slot theScreen;
	Spine.Bone Gear;
	Spine.Slot GearSlot;
	Spine.Slot Keyboard;
	Spine.Slot Lock;

	public SkeletonAnimation ourAnim;

	InterfaceState ourState;
	private enum InterfaceState {
		Closed,
		Opening,
		Open,
		Closing
	}

	public SolviLiaCharacterController characterController;

	void Start () {

		ourState = InterfaceState.Closed;

		projector = ourAnim.skeleton.FindSlot("Projector");
		theScreen = ourAnim.skeleton.FindSlot("Screen");
		Gear = ourAnim.skeleton.FindBone("Gear");
		GearSlot = ourAnim.skeleton.FindSlot("Gear");
		Lock = ourAnim.skeleton.FindSlot("Lock");
		Keyboard = ourAnim.skeleton.FindSlot("Keyboard");
	}

	void Update () {

		projector.a = UnityEngine.Random.Range(0f, 0.7f);

		float scr = UnityEngine.Random.Range(0.4f, 0.8f);
		theScreen.a = scr;
		Keyboard.a = scr;
		GearSlot.a = scr;
		Lock.a = scr;
	
		if(characterController.CharacterState == CharacterState.Hacking) {
			Gear.rotation -= 100f * Time.deltaTime;

			// Goes straight from Closed to Open, so Opening_01 plays only once per hack, and
			// Closing_01 only once when hacking ends.
			if(ourState == InterfaceState.Closed) {
				ourState = InterfaceState.Open;
				ourAnim.state.SetAnimation(0, "Opening_01", false);
			}
		}
		else {
			if(ourState == InterfaceState.Open) {
				ourState = InterfaceState.Closed;
				ourAnim.state.SetAnimation(0, "Closing_01", false);
			}
		}
	}
}
