/*
 * A bomb-dropping tool that follows the same rigging pattern. The use button enters RiggingBomb
 * with a kinematic body, and after BombRigTime a bomb is spawned and rigging ends. Start only runs
 * fully on the "Map_01" level, where it sets the count and rig time from upgrades and activates
 * the player's active programs. On any other level BombCount stays 0, so the tool never acts.
 * ComeOutOfRigging is the single way out of rigging, used both by Toggle and when something else
 * changes the state in the middle of a rig.
 */
using UnityEngine;

public class PlayerProjectiles : MonoBehaviour {
	public Bomb Bomb;
	public SolviLiaCharacterController characterController;
	public Health ourHealth;
	public PlayerToolkit playerToolkit;
	
	private bool inUse=false;
	private float BombRigTime=2; // how long between rigging and dropping
	private float rigTimer=0;
	private bool wasInWallGrab;

	private int BombCount;

	public Rigidbody myRigidbody;

	public Transform myTransform;
	
	// Use this for initialization
	void Start () {
		if(Application.loadedLevelName != "Map_01"){return;}
		rigTimer=0;
		PlayerData p = characterController.playerData;
		// Upgrade level 0, or any level not listed, gives 0 bombs. Levels 1, 2 and 3 give 3, 6 and
		// 10.
		switch(p.GetUpgradeLevel("BombCount")){
			case(0):
			default:
				BombCount = 0;
				break;
			case(1):
				BombCount = 3;
				break;
			case(2):
				BombCount = 6;
				break;
			case(3):
				BombCount = 10;
				break;
		}
		// Levels other than 0 and 1 keep the default of 2 seconds.
		switch(p.GetUpgradeLevel("BombRigSpeed")){
			case(0):
				BombRigTime = 4;
				break;
			case(1):
				BombRigTime = 1.6f;
				break;
		}
		p.activePrograms.Activate(characterController);
	}
	
	// Update is called once per frame
	void Update () {
		// If another system changes the state in the middle of a rig, the rig ends at once. This
		// check runs before the health checks, so it applies even when the player is dead or hit.
		if(inUse && characterController.CharacterState != CharacterState.RiggingBomb){
			ComeOutOfRigging();
			return;
		}
		
		if(ourHealth.isDead || ourHealth.InHitState || characterController.IsUnderAirControl){
			return;
		}
		
		// A rig already in progress carries on even after the player switches tools.
		if(playerToolkit.GetCurrentToolkitTool()!=ToolkitTools.Bombs && characterController.CharacterState != CharacterState.RiggingBomb){
			return;
		}
		
		if(BombCount==0 && playerToolkit.ToolkitThinksItHasBombs()){
			playerToolkit.NoBombsLeft();
		}
		if(BombCount<=0){return;}
		if(cInput.GetButtonDown("UseTool") && !PauseManager.Instance.IsPaused()){
			Toggle();
		}

		if(inUse){
			rigTimer+=Time.deltaTime;
			// With a rig time of 1.6, the bomb drops on the first frame where rigTimer goes past
			// 1.6.
			if(rigTimer>BombRigTime){
				LayBomb();
				Toggle();
			}
		}
	
	}
	
	private void Toggle(){
		inUse = !inUse;
		if(inUse){
			// detect wallslide
			if(characterController.CharacterState == CharacterState.WallJump){
				wasInWallGrab=true;
				if(characterController.HasWallToLeft){
					characterController.faceDirection(CharacterDirection.Left);
				}
				else {
					characterController.faceDirection(CharacterDirection.Right);	
				}
			}
			characterController.CharacterState = CharacterState.RiggingBomb;
			myRigidbody.isKinematic=true;
		}
		else {
			ComeOutOfRigging();
		}
	}
	
	private void ComeOutOfRigging(){
		if(characterController.CharacterState == CharacterState.RiggingBomb){
			if(wasInWallGrab){
				characterController.CharacterState = CharacterState.WallJump;
				// After a wall grab the character goes back to gripping the wall and turns away
				// from it.
				characterController.wallJumpControler.WallJumpState = WallJumpState.Grab;
				if(characterController.HasWallToLeft){
					characterController.faceDirection(CharacterDirection.Right);
				}
				else {
					characterController.faceDirection(CharacterDirection.Left);	
				}
			}
			else {
				characterController.CharacterState = CharacterState.Idle;
			}
		}
		myRigidbody.isKinematic=false;
		myRigidbody.WakeUp();
		wasInWallGrab=false;
		rigTimer=0;
		// inUse is cleared here as well, because Update calls this directly without going through
		// Toggle.
		inUse=false;
	}

	private void LayBomb(){
		float direction = 0;
		// The Down throw is turned off when the character is against either wall.
		if(cInput.GetButton("Down") && !characterController.HasWallToLeftOrRight){
			direction =  (characterController.CurrentFacingDirection==CharacterDirection.Right) ? 3 : -3;
		}
		Bomb bomb = Instantiate(Bomb, myTransform.position + new Vector3(direction,2,-0.4f), Quaternion.identity) as Bomb;
		bomb.Setup(characterController);
		Physics.IgnoreCollision(collider, bomb.collider);
		// A bomb laid from a wall grab is made kinematic so it stays where it was placed.
		if(wasInWallGrab){
			bomb.rigidbody.isKinematic=true;
			characterController.wallJumpControler.WallJumpState = WallJumpState.Grab;
		}
		
		BombCount--;
	}
	public int GetbombCount(){
		return BombCount;
	}
}
