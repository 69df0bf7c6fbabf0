/*
 * Adds the player's death handling to Health. It runs once, on the first Update after isDead
 * becomes true, and registeredAsDead guards it. That pass stops input and movement, sets the Dead
 * state, reshapes the collider, tilts and greys the body and frees the rigidbody. It also removes
 * the goggles, emits particles, zooms the camera and turns on double vision, which later frames
 * fade out. DoTerminate starts a delayed kill that ends in DoHit.
 */
using UnityEngine;
using System.Collections;
using Vectrosity;
using Spine;

public class PlayerHealth : Health {

	public SolviLiaCharacterController characterController;
	public GroundHugger groundHugger;
	public Goggles goggles;
	public GameObject CashFX;
	private bool registeredAsDead = false;
	public ParticleSystem DeathFX;
	public ParticleSystem DeathSteam;
	public SkeletonAnimation ourAnimation;

	private CC_DoubleVision doubleVision;

	public bool Terminating = false;
	public ParticleSystem terminateFX;
	
	
	
	protected override void Start () {
		base.Start ();
		
	}

	protected override void Update () {
		base.Update();
		
		if(isDead && !registeredAsDead){
			characterController.inputOverridden = true;
			characterController.ShouldProcessCharacterInput = false;
			characterController.ShouldProcessCharacterMovement = false;
			characterController.CharacterState = CharacterState.Dead;
			characterController.wallJumpControler.WallJumpState = WallJumpState.None;

			CapsuleCollider cc = collider as CapsuleCollider;
			cc.center = new Vector3(0,1.7f,0);
			cc.radius = 0.6f;
			cc.height = 3.4f;

			// Tilts the body 15 degrees to the left or right, picked at random.
			myTransform.localRotation = Quaternion.Euler(new Vector3(0,0, (UnityEngine.Random.value < 0.5f) ? -15 : 15));

			// Sets the RGB of every slot to 0.5, which greys the body.
			foreach(Slot item in ourAnimation.skeleton.slots){

				item.r = 0.5f;
				item.g = 0.5f;
				item.b = 0.5f;

			}

			
			rigidbody.isKinematic = false;
			myRigidbody.angularDrag = 0;
			groundHugger.isEnabled = false;


			if(goggles.GetGogglesStatus()){
				goggles.ToggleGoggles();
			}


			GameObject go = Instantiate(CashFX,myTransform.position + new Vector3(0,2,0),Quaternion.identity) as GameObject;
			
			if(!Terminating){
				DeathFX.Emit(60);
				// Unparented, so these systems no longer follow the body.
				DeathFX.transform.parent = null;
				DeathSteam.Emit(60);
				DeathSteam.transform.parent = null;
			}
			
			
			int gold = characterController.playerData.GetGoldCount();

			// Converts the gold count to a particle count, capped at 1000.
			int goldParticleCount = (int)Maths.GetFloatAsBetween(gold,0,1000,0,60);
			if(goldParticleCount > 1000){
				goldParticleCount = 1000;
			}
			go.GetComponent<ParticleSystem>().Emit(goldParticleCount);
			
			
			PlayerCameraCommunicator cameraPlayerCommunicator = FindObjectOfType<PlayerCameraCommunicator>();
			cameraPlayerCommunicator.Target.CoreZoomLevel = 40;
			cameraPlayerCommunicator.Target.SnapZoomTo(40);

			doubleVision = Camera.main.GetComponent<CC_DoubleVision>();
			doubleVision.enabled = true;
			doubleVision.amount = 2.0f;

			registeredAsDead = true;

		}

		if(registeredAsDead){
			if(doubleVision.amount != 0){
				if(doubleVision.amount >0.1f){
					// Each frame moves 5% of the way to zero, so 2.0 becomes 1.9. Once the value
					// is 0.1 or less it snaps to 0.
					doubleVision.amount = Mathf.Lerp(doubleVision.amount, 0, 0.05f);
				}
				else{
					doubleVision.amount = 0;
				}
			}
		}



		
	}

	public void DoTerminate(){
		
		if(!Terminating){
			StartCoroutine("Terminate");
			// Set straight after the coroutine starts, so repeat calls start no second one. The
			// death pass also reads this flag and skips DeathFX and DeathSteam.
			Terminating = true;
		}
	}
	
	IEnumerator Terminate(){
		
		yield return new WaitForSeconds(0.6f);
		ParticleSystem p = Instantiate(terminateFX,myTransform.position + new Vector3(characterController.CurrentFacingDirection == CharacterDirection.Left ? -1 : 1,3,0),Quaternion.identity) as ParticleSystem;

			p.transform.SetParent(transform);
		
		yield return new WaitForSeconds(1.2f);
		
		DoHit(100,null,null,20);	
	}
	
}
