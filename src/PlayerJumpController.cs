/*
 * Drives a character's jumping from the shared input state, and also shapes vertical velocity
 * every frame. UpdateJump damps upward drift while the character is not falling, builds extra
 * downward force while airborne, and stops upward motion under low ceilings. It turns a jump press
 * into a ground jump or a limited number of mid-air boost jumps. Landed, or standing on a slope,
 * resets the boost count. Every jump records a safe point with the fall controller.
 */
using UnityEngine;

public abstract class BaseCharacterJumpControler : MonoBehaviour {

	public int jumpCount;

	public SolviLiaCharacterController characterControler;
	public BaseCharacterInputControler inputControler;
	public PlayerFallController fallController;

	public Vector3 JumpPoint;
	
	void Start() {
	}

	public abstract void Landed ();
	
	public abstract void UpdateJump ();
}

public class PlayerJumpControler : BaseCharacterJumpControler {

	public GameObject DoubleJumpEffect;

	public PhysicMaterial slidingMaterial;
	PhysicMaterial coreMaterial;

	public ParticleSystem doubleJumpFX;
	public ParticleSystem doubleJumpLines;

	public Rigidbody myRigidbody;
	public Transform myTransform;

	float DownThrust;
	float DownThrustVel;

	Vector3 djsteamPos;

	public LayerMask AboveMask;

	/// <summary>
	/// The value set here is replaced by the DoubleJumping upgrade level on the first UpdateJump
	/// call; GetDJCount makes that lookup happen once.
	/// </summary>
	public int BoostJumpCount = 3;

	public float JumpForce = 8f;
	public float LedgeJumpForceX = 10f;
	public float LedgeJumpForceY = 5f;
	public float BoostJumpForce = 10f;

	bool GetDJCount = true;

	public override void Landed ()
	{
		jumpCount = 0;
	}

	void DetermineDJCount(){
		BoostJumpCount = characterControler.playerData.GetUpgradeLevel("DoubleJumping");
		GetDJCount = false;
	}

	public override void UpdateJump ()
	{
		if (GetDJCount == true)
			DetermineDJCount();

		if (characterControler.ShouldProcessCharacterInput == false || characterControler.ShouldProcessCharacterMovement == false)
			return;

		if(characterControler.IsOnSlope)
		{
			jumpCount = 0;
		}

		// When not falling or scrambling, upward velocity decays by 10% per call, scaled by
		// timeScale, and the downward thrust is cleared so a later fall starts fresh.
		if (myRigidbody.isKinematic == false && characterControler.CharacterState != CharacterState.Falling && characterControler.CharacterState != CharacterState.Scrambling && characterControler.CharacterState != CharacterState.ScramblingEnd) {

			if(myRigidbody.velocity.y >= 0)
			{
				Vector3 newVel = myRigidbody.velocity;

				newVel.y = Mathf.Lerp(newVel.y,0f,0.1f * Time.timeScale);

				myRigidbody.velocity = newVel;
			}

			DownThrust = 0f;
			DownThrustVel = 0f;
		}

		if (myRigidbody.isKinematic == false) {
			// While falling freely, the current thrust is applied first and then smoothed toward
			// -75, so the pull builds over successive frames.
			if(myRigidbody.velocity.y < 0f && characterControler.IsOnGround == false && characterControler.CharacterState != CharacterState.WallJump){
				myRigidbody.AddForce(new Vector3(0f,DownThrust,0f));
				DownThrust = Mathf.SmoothDamp(DownThrust,-75f,ref DownThrustVel, 0.01f);
			}
		}

		if (myRigidbody.velocity.y > 0) {
			if (characterControler.inputControler.MovementStick.x < 0 && myRigidbody.velocity.x < 0 || characterControler.inputControler.MovementStick.x > 0 && myRigidbody.velocity.x > 0) {
				if (characterControler.CharacterState == CharacterState.Jumping || characterControler.CharacterState == CharacterState.Jumping) {
					// The ray starts 2.1 units above the character and reaches 1 more; a hit
					// cancels vertical velocity (and z) while x is kept.
					if (Physics.Raycast (myTransform.position + new Vector3 (0, 2.1f, 0), Vector3.up, 1f, AboveMask)) {
						myRigidbody.velocity = new Vector3 (myRigidbody.velocity.x, 0f, 0f);
					}
				}
			}
		}

		if(inputControler.JumpPressed == true){

			// The safe point is recorded before the state gates, so even a rejected jump press
			// updates it.
			fallController.DeclareSafePoint(myTransform.position);

			if(characterControler.CharacterState == CharacterState.Sliding)
				return;

			if(characterControler.CharacterState == CharacterState.HangingOn || characterControler.CharacterState == CharacterState.BunnyHop)
				return;

			if(characterControler.CharacterState == CharacterState.Hacking)
				return;

			if(characterControler.IsOnGround){
				DoJump();
			}
			else if(characterControler.IsUnderAirControl && jumpCount < BoostJumpCount) {
				jumpCount++;
				DoBoostJump();
			}
		}
	}

	/// <summary>
	/// Keeps horizontal velocity and sets vertical velocity to JumpForce; the rigidbody is made
	/// non-kinematic first so the velocity takes effect.
	/// </summary>
	public void DoJump(){

		if(characterControler.CharacterState == CharacterState.Scrambling || characterControler.CharacterState == CharacterState.ScramblingEnd ||  characterControler.CharacterState == CharacterState.Landed || characterControler.CharacterState == CharacterState.Falling)
			return;

		characterControler.CharacterState = CharacterState.Jumping;

		fallController.DeclareSafePoint(myTransform.position);

		JumpPoint = myTransform.position;

		myRigidbody.isKinematic = false;

		myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, JumpForce, myRigidbody.velocity.z);
	}

	void DoBoostJump(){

		if(characterControler.CharacterState == CharacterState.HangingOn || characterControler.CharacterState == CharacterState.BunnyHop)
			return;

		if(characterControler.CharacterState == CharacterState.Scrambling || characterControler.CharacterState == CharacterState.ScramblingEnd )
			return;

		if(characterControler.CharacterState == CharacterState.Landed)
			return;

		if(RayAbove())
		{
			return;
		}

		fallController.DeclareSafePoint(myTransform.position);
		characterControler.CharacterState = CharacterState.Jumping;

		if (myRigidbody.isKinematic == false) {
			myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, BoostJumpForce, myRigidbody.velocity.z);
		}

		characterControler.animationController.PlayStandaloneAnimation(AnimationLayer.Layer2, "Boost_01", false);
		DownThrust = 0f;
		DownThrustVel = 0f;
		doubleJumpFX.Emit(20);
		doubleJumpLines.Emit(12);
		AudioController.Play("SteamHit01",myTransform.position);
	}

	/// <summary>
	/// Casts 2.1 units upward from a point one unit toward the facing side and one unit up; a hit
	/// blocks the boost jump.
	/// </summary>
	bool RayAbove(){
		RaycastHit hit;
		if (Physics.Raycast (myTransform.position + new Vector3 (characterControler.CurrentFacingDirection == CharacterDirection.Left ? -1 : 1, 1f, 0), Vector3.up, out hit, 2.1f, AboveMask)) {
			return true;
		}
		return false;
	}
}
