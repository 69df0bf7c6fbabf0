/*
 * Lets the player rig and drop a bug from the toolkit: the use button puts the character into the
 * rigging state with a kinematic body, and once the rig delay passes a bug is spawned and the
 * previous state is restored. Update checks health, toolkit selection, air control and the
 * remaining count before anything else. Toggle handles both entering and leaving rigging, and
 * LayBug spawns one bug and uses up one from the count. The count is read from the "BugCount"
 * upgrade level in Start. Whether the character was grabbing a wall on entry decides the bug's
 * rotation and offset and the state restored on exit.
 */
using UnityEngine;

public class BugRigging : MonoBehaviour {
	public Bug theBug;
	public SolviLiaCharacterController characterController;
	public Health ourHealth;
	public PlayerToolkit playerToolkit;

	private bool inUse=false;
	private float rigTimer=0;
	/// <summary>
	/// With 2 seconds, the bug is laid on the first frame where the accumulated rigTimer goes past
	/// 2, because the test is a strict greater-than.
	/// </summary>
	private float RigTime=2; // how long between rigging and dropping
	private bool wasInWallGrab;

	/// <summary>
	/// Each LayBug call lowers this by one, and Update does nothing further once it is zero or
	/// less.
	/// </summary>
	private int Count;

	// Use this for initialization
	void Start () {
		rigTimer=0;
		Count = characterController.playerData.GetUpgradeLevel("BugCount");
	}
	
	// Update is called once per frame
	void Update () {
		if(ourHealth.isDead || ourHealth.InHitState){
			return;
		}
		
		// Opening the toolkit while rigging cancels it, because Toggle with inUse already true
		// takes the exit branch.
		if(playerToolkit.toolkitOpen && inUse){
			Toggle();
			return;
		}
		
		if(playerToolkit.GetCurrentToolkitTool()!=ToolkitTools.Bug){
			return;
		}
		
		if(characterController.IsUnderAirControl){return;}
		// Lets the toolkit know the bugs have run out, but only while it still believes it has
		// some.
		if(Count==0 && playerToolkit.ToolkitThinksItHasBugs()){
			playerToolkit.NoBugsLeft();
		}
		if(Count<=0){return;}
		if(cInput.GetButtonDown("UseTool") && !PauseManager.Instance.IsPaused()){
			Toggle();
		}

		// make sure we can't do anything but rigging when this is used
		if(inUse && characterController.CharacterState != CharacterState.RiggingBomb){
			Toggle();
		}

		if(inUse){
			rigTimer+=Time.deltaTime;
			if(rigTimer>RigTime){
				Vector3 rot=Vector3.zero;
				Vector3 offset=Vector3.zero;
				// A wall on the left turns the body -90 degrees about z and moves it 0.5 left, and
				// a wall on the right flips it and moves it 1 right. Both checks run, so right
				// wins if both walls report true.
				if(wasInWallGrab){
					if(characterController.HasWallToLeft){
						rot = new Vector3(0,0,-90);
						offset = new Vector3(-0.5f, 0, 0);
					}
					if(characterController.HasWallToRight){
						rot = new Vector3(180,0,90);
						offset = new Vector3(1.0f,0,0);
					}
				}
				LayBug(rot, offset);
				Toggle();
			}
		}
	
	}
	
	private void Toggle(){
		inUse = !inUse;
		if(inUse){
			// detect wallslide
			if(characterController.CharacterState == CharacterState.WallJump){
				// Turns the character to face the wall it is clinging to while it rigs.
				wasInWallGrab=true;
				if(characterController.HasWallToLeft){
					characterController.faceDirection(CharacterDirection.Left);
				}
				else {
					characterController.faceDirection(CharacterDirection.Right);	
				}
			}
			characterController.CharacterState = CharacterState.RiggingBomb;
			// Holds the character in place for the length of the rig.
			rigidbody.isKinematic=true;
		}
		else {
			// The previous state is only restored if the character is still rigging, so a state
			// set by another system is left alone.
			if(characterController.CharacterState == CharacterState.RiggingBomb){
				if(wasInWallGrab){
					characterController.CharacterState = CharacterState.WallJump;
					characterController.wallJumpControler.WallJumpState = WallJumpState.Slide;
					// On leaving a wall grab the character faces away from the wall and goes back
					// to sliding.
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
			rigidbody.isKinematic=false;
			rigidbody.WakeUp();
			wasInWallGrab=false;
			rigTimer=0;
		}
	}
	private void LayBug(Vector3 rot, Vector3 offset){
		float direction = 0;
		// Holding Down throws the bug 3 units forward in the facing direction. Every bug also
		// spawns 2 units up and 0.4 toward negative z.
		if(cInput.GetButton("Down")){
			direction =  (characterController.CurrentFacingDirection==CharacterDirection.Right) ? 3 : -3;
		}
		Bug bug = Instantiate(theBug, transform.position + new Vector3(direction,2,-0.4f), Quaternion.identity) as Bug;
		// With no current tile, the bug is set up with no tile and its health set to 0 at once,
		// and it still uses up one from the count.
		if(characterController.ourTile==null){
			bug.Setup(characterController.playerData, null);
			bug.ourHealth.SetHealth(0);
			Count--;
			return;
		}

		int NewMapX = characterController.ourTile.mapX;
		// While kinematic against a wall the bug is tied to the neighbouring column, for example
		// mapX 5 with a wall to the left gives column 4.
		if(characterController.HasWallToLeft && characterController.rigidbody.isKinematic){
			NewMapX--;
		}
		if(characterController.HasWallToRight && characterController.rigidbody.isKinematic){
			NewMapX++;
		}
		
		Tile ourCharacterTile = characterController.tileMap.map_data[NewMapX, characterController.ourTile.mapY];
		
		bug.Setup(characterController.playerData, ourCharacterTile);
		bug.transform.FindChild("Body").rotation=Quaternion.Euler(rot);
		bug.transform.position += offset;
		Physics.IgnoreCollision(collider, bug.collider);

		// A bug laid from a wall grab stays where it was placed, and the character is put back
		// into the wall grab.
		if(wasInWallGrab){
			bug.transform.rigidbody.isKinematic=true;
			characterController.wallJumpControler.WallJumpState = WallJumpState.Grab;
		}

		Count--;

	}
	public int GetBugCount(){
		return Count;
	}
}
