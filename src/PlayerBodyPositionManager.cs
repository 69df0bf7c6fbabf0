/*
 * Restores the body's starting local position every frame, except while wall-jumping on a surface
 * named "Windows", when local z is forced to -1 and x and y are kept.
 */
using UnityEngine;

public class PlayerBodyPositionManager : MonoBehaviour {

	public SolviLiaCharacterController characterController;
	private Vector3 initialLocalPosition;

	// Use this for initialization
	void Start () {
		initialLocalPosition = transform.localPosition;
		renderer.material.SetFloat("_Flash", 0.775f);
	}
	
	// Update is called once per frame
	void Update () {

		if (characterController.CharacterState == CharacterState.WallJump && characterController.wallJumpControler.GrabbedSurfaceLayerName == "Windows") {
			transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,-1);
			return;
		}

		// Runs whenever the window case fails, which undoes the z shift.
		transform.localPosition = initialLocalPosition;
	
	}
}
