/*
 * Turns the stick into horizontal velocity and a movement state for the character. UpdateMovment
 * sets its speeds once from the MovementSpeed upgrade. It then returns early during a jumped wall
 * jump, an open toolkit or a kinematic rigidbody. Otherwise it picks a state by priority, stops
 * against walls, and applies speed only after the stick has been held in an unchanged facing
 * direction for a short time. The velocity is rotated by the ground hugger so motion follows the
 * ground.
 */
using UnityEngine;

public abstract class BaseCharacterMoveControler : MonoBehaviour {

	public SolviLiaCharacterController characterController; 
	public BaseCharacterInputControler inputControler;
	public BaseWallJumpControler wallJumpController;
	public GroundHugger groundHugger;

	void Start() {
	}

	public abstract void UpdateMovment();

}

public class PlayerMoveControler : BaseCharacterMoveControler {

	Vector2 inputStick;

	public float WalkSpeed = 8f;
	public float RunSpeed = 10f;
	public float accelerationClamp = 0.25f;
	public float PushSpeed;

	public float SneakSpeed = 3f;

	public float TapTimer = 0.5f;

	public Rigidbody myRigidbody;

	CharacterDirection prevDirection;

	int moveSpeedValue;

	float tapDirCounter;

	public void setFauxInput(Vector2 newInput){
		inputStick = newInput;
	}

	/// <summary>
	/// Clears both the local stick and the shared input so the next UpdateMovment sees no input;
	/// Dead, Hit and Impaled states are left as they are.
	/// </summary>
	public void Stop(){
		inputStick = Vector2.zero;
		inputControler.MovementStick = Vector2.zero;

		if (characterController.CharacterState != CharacterState.Dead && characterController.CharacterState != CharacterState.Hit && characterController.CharacterState != CharacterState.Impaled) {
			characterController.CharacterState = CharacterState.Idle;
		}
	}

	bool SetupSpeeds = true;

	public override void UpdateMovment ()
	{
		// Level 0 gives sneak 5 and run 14, level 1 gives sneak 10 and run 17; any other level
		// keeps the inspector values.
		if (SetupSpeeds == true) {
			moveSpeedValue = characterController.playerData.GetUpgradeLevel("MovementSpeed");
			switch (moveSpeedValue) {
			case 0:
				SneakSpeed = 5f;
				RunSpeed = 14f;
				break;
			case 1:
				SneakSpeed = 10;
				RunSpeed = 17f;
				break;
			}
			SetupSpeeds = false;
		}

		if (characterController == null)
			return;

		if (wallJumpController.WallJumpState == WallJumpState.Jumped)
			return;

		if (characterController.playerToolkit.toolkitOpen == true)
			return;
		
		if (myRigidbody.isKinematic == true) {
			return;
		}

		inputStick = inputControler.MovementStick;

		float absInputStickX =  Mathf.Abs(inputStick.x);
		CharacterDirection inputDir =  (CharacterDirection)Mathf.Sign(inputStick.x);

		CharacterState newCharacterState = CharacterState.Idle;

		float deadZ = characterController.playerData.systemData.systemDataSettings.Deadzone;

		// Priority order: sneak button with the stick past the deadzone, then continuing a
		// grounded push, then running. After those comes stopping, which needs a released stick, x
		// speed above the deadzone and a state other than Idle or Flashlighting. Anything else is
		// Idle. Starting to move from Idle zeroes x velocity first.
		if (cInput.GetButton ("Sneak") && Mathf.Abs (inputStick.x) > deadZ) {
			if (characterController.CharacterState == CharacterState.Idle) {
				myRigidbody.velocity = new Vector3 (0, myRigidbody.velocity.y, myRigidbody.velocity.z);
			}
			newCharacterState = CharacterState.Sneaking;
		}else if (characterController.CharacterState == CharacterState.Pushing && characterController.IsOnGround) {
			newCharacterState = CharacterState.Pushing;
		} else if (Mathf.Abs (inputStick.x) > deadZ) {
			if (characterController.CharacterState == CharacterState.Idle) {
				myRigidbody.velocity = new Vector3 (0, myRigidbody.velocity.y, myRigidbody.velocity.z);
			}
			newCharacterState = CharacterState.Running;
		}else if (Mathf.Abs (inputStick.x) <= deadZ && Mathf.Abs (myRigidbody.velocity.x) > deadZ && characterController.CharacterState != CharacterState.Idle && characterController.CharacterState != CharacterState.Flashlighting) {
			newCharacterState = CharacterState.Stopping;
		} else {

			newCharacterState = CharacterState.Idle;
		}

		// Of these three states, only Idle can be produced above; it zeroes horizontal velocity
		// and ends the update.
		if (newCharacterState == CharacterState.Idle || newCharacterState == CharacterState.Flashlighting || newCharacterState == CharacterState.FlashlightingEnd) {
			characterController.CharacterState = newCharacterState;

			if(myRigidbody.isKinematic == false){
				myRigidbody.velocity = new Vector3 (0f, myRigidbody.velocity.y, myRigidbody.velocity.z);
			}
			return;
		}

		if (characterController.HasWallToLeft && inputDir == CharacterDirection.Left || characterController.HasWallToRight && inputDir == CharacterDirection.Right) {

			// Pressing into a wall halts and idles the character, unless Action is held against a
			// Windows-layer wall with the ActionHero upgrade.
			if (cInput.GetButton ("Action") == true && characterController.WallCollider.gameObject.layer == LayerMask.NameToLayer ("Windows") && characterController.playerData.GetUpgradeLevel ("ActionHero") != 0) {
				
			} else {
				myRigidbody.velocity = new Vector3 (0, myRigidbody.velocity.y, myRigidbody.velocity.z);

				characterController.CharacterState = CharacterState.Idle;
				return;
			}
		}
		
		float newSpeed = 0;

		switch (newCharacterState) {
		case CharacterState.Sneaking:
			newSpeed = SneakSpeed;
			break;
		case CharacterState.Walking:
			newSpeed = WalkSpeed;
			break;
		case CharacterState.Running:
			newSpeed = RunSpeed;
			break;
		case CharacterState.Pushing:
			newSpeed = PushSpeed;
			break;
		case CharacterState.Stopping:
			newSpeed = 0f;
			break;
		}

		// Slopes boost speed by 20%; for example, a run speed of 14 becomes 16.8.
		if (characterController.IsOnSlope) {
			newSpeed *= 1.2f;
		}

		if(Mathf.Approximately(absInputStickX, 0f) || Mathf.Abs(inputControler.MovementStick.x) < characterController.playerData.systemData.systemDataSettings.Deadzone){
			myRigidbody.velocity = new Vector3(0f, myRigidbody.velocity.y, myRigidbody.velocity.z);
			tapDirCounter = 0f;
		}
		else if(prevDirection == characterController.CurrentFacingDirection){
			tapDirCounter += 1f * Time.deltaTime;
			
			if(tapDirCounter >= 0.08f){
				
				float dirMultiplier = inputStick.x > 0f ? 1 : -1;
				
				// The two-argument constructor sets z to 0, and the rotation then tilts the
				// velocity along the ground hugger's orientation.
				Vector3 vel = new Vector3(newSpeed * dirMultiplier, myRigidbody.velocity.y);
				vel = (groundHugger.transform.rotation) * vel;
				myRigidbody.velocity = vel;
			}
		}
		
		characterController.CharacterState = newCharacterState;

		prevDirection = characterController.CurrentFacingDirection;
		
		// Facing is left alone during a wall jump so it is not changed by the stick.
		if (characterController.CharacterState != CharacterState.WallJump) {
			characterController.UpdateDirection(false);
		}
	}
}
