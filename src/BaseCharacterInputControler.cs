/*
 * Holds one character's per-frame input: a movement stick plus jump state, where each JumpHeld
 * assignment derives one-frame press and release edges. Subclasses fill it in UpdateInput.
 */
using UnityEngine;
using Vectrosity;

public abstract class BaseCharacterInputControler : MonoBehaviour {
	public SolviLiaCharacterController characterControler;
	
	public Vector2 MovementStick;

	public bool JumpPressed {get;set;}

	public bool JumpReleased {get;set;}
	
	private bool jumpHeld;

	public bool JumpHeld {
		get {
			return jumpHeld;
		}
		set {
			// Both edges clear on every assignment, so a press or release is visible only until
			// JumpHeld is next set.
			JumpReleased = JumpPressed = false;

			if (!jumpHeld && value)
				JumpPressed = true;
			else if (jumpHeld && !value)
				JumpReleased = true;

			jumpHeld = value;
		}
	}

	private void Awake ()
	{
	}
	
	public abstract void UpdateInput ();

	public void ResetInput() {
		MovementStick = Vector2.zero;
		
		JumpHeld = false;
	}

}
