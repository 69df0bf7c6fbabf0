/*
 * Steers horizontal velocity in the air. The abstract base holds the controller references.
 * PlayerAirControler's UpdateAirControl eases x velocity toward stick input and caps fall speed.
 * It does nothing after a wall jump, and it zeroes x velocity when pushing into an adjacent wall.
 */
using UnityEngine;

public abstract class BaseCharacterAirControler : MonoBehaviour
{
	public SolviLiaCharacterController characterController;
	public BaseCharacterInputControler inputControler;
	public float DisabledFor;

	protected virtual void Start ()
	{

	}
	
	public abstract void UpdateAirControl();
}

public class PlayerAirControler : BaseCharacterAirControler {

	public float airControlMultiplier = 50.0f;
	public float fallTimeKill = 1.5f;
	public Rigidbody myRigidbody;
	
	public LayerMask AboveMask;
	
	public bool HasMidAirAfterTouch = true;
	
	public float AirConFadeFactor = 1f;
	float currentFadeFactorVel;
	
	protected override void Start()
	{
		base.Start();	
	}
	
	public override void UpdateAirControl ()
	{
		if (myRigidbody.isKinematic)
			return;

		//let them have full control when jumping off a wall
		if (characterController.wallJumpControler.WallJumpState == WallJumpState.Jumped)
			return;
			
		// Mathf.Sign returns 1 for 0, so a centred stick is treated as pointing right when testing
		// for a wall.
		CharacterDirection transitionDirection = (CharacterDirection) Mathf.Sign(inputControler.MovementStick.x);

		if (characterController.HasWallToLeft && transitionDirection == CharacterDirection.Left
			|| characterController.HasWallToRight && transitionDirection == CharacterDirection.Right)
		{
			if (!myRigidbody.isKinematic)
				myRigidbody.velocity = new Vector3(0, myRigidbody.velocity.y ,0);
				
			return;
		}
		
		float verticalRectified = myRigidbody.velocity.y;
		
		if (verticalRectified < -40)
			verticalRectified = -40;

		float speedX = inputControler.MovementStick.x * airControlMultiplier;

		// Each call closes 15% of the gap: at vx 0 with the stick at 1, the target of 50 gives
		// 7.5. Fall speed is capped at 40.
		myRigidbody.velocity = new Vector3(Mathf.Lerp(myRigidbody.velocity.x, speedX, 0.15f),verticalRectified,0);
	}
}
