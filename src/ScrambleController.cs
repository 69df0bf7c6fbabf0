/*
 * Lets the player scramble onto a ledge while jumping, or on the frame a jump turns into a fall.
 * touchedFloorReset blocks scrambling after a wall jump or scramble until the player is grounded
 * or jumping again. CheckForScramble may first return early on tile-map checks. Three raycasts
 * then look for headroom, a ledge ahead at head height and open space ahead at foot height. If all
 * three pass, the player snaps to the ledge and enters the Scrambling state.
 */
using UnityEngine;

public class ScrambleController : MonoBehaviour {
	
	public SolviLiaCharacterController characterController;
	public PlayerWallJumpControler wallJumpController;
	public LayerMask mask; 
	private Vector3 ScrambleToPos;
	public Transform myTransform;
	private int RayCount;
	
	private CharacterState prevCharacterState;
	
	private bool touchedFloorReset = true;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(characterController.IsOnGround || characterController.CharacterState == CharacterState.Jumping){
			touchedFloorReset = true;
		}
		
		if(characterController.CharacterState == CharacterState.WallJump || characterController.CharacterState == CharacterState.Scrambling || characterController.CharacterState == CharacterState.ScramblingEnd){
			touchedFloorReset = false;
		}
		
		// prevCharacterState is only updated at the end of Update, so Falling counts on just the
		// first frame after Jumping.
		if(characterController.CharacterState == CharacterState.Jumping || (characterController.CharacterState == CharacterState.Falling && prevCharacterState == CharacterState.Jumping)){
			CheckForScramble();
		}
		
		
		
		prevCharacterState = characterController.CharacterState;
	}
	
	void CheckForScramble(){
		
		if(!touchedFloorReset)return;

		// d is -1 when facing left and +1 when facing right, so mapX+d is the column ahead.
		int d = (characterController.CurrentFacingDirection == CharacterDirection.Left) ? -1 : 1;

		// The tile checks run only when the stick is past the deadzone and the neighbouring tiles
		// are within the map. Otherwise the raycasts decide on their own.
		if(Mathf.Abs(characterController.inputControler.MovementStick.x) > characterController.playerData.systemData.systemDataSettings.Deadzone
		   && characterController.ourTile != null && characterController.ourTile.mapX+d >= 1 && characterController.ourTile.mapX >= 0 && characterController.ourTile.mapX < (characterController.tileMap.size_x-1)
		   && characterController.ourTile.mapY+2 < characterController.tileMap.size_y
		   ){
		
		if(characterController.tileMap.map_data[characterController.ourTile.mapX+d,characterController.ourTile.mapY].GetTileType() == TileType.Null
			|| characterController.tileMap.map_data[characterController.ourTile.mapX+d,characterController.ourTile.mapY].GetTileType() == TileType.InteriorDoor
			|| characterController.tileMap.map_data[characterController.ourTile.mapX+d,characterController.ourTile.mapY].GetTileType() == TileType.ExteriorDoor
			|| characterController.tileMap.map_data[characterController.ourTile.mapX+d,characterController.ourTile.mapY].GetTileType() == TileType.Computer
			   || characterController.tileMap.map_data[characterController.ourTile.mapX+d,characterController.ourTile.mapY].GetTileType() == TileType.SecurityStation
			   || characterController.tileMap.map_data[characterController.ourTile.mapX+d,characterController.ourTile.mapY].GetTileType() == TileType.Window){
			// With the tile ahead open, a non-Null tile at mapY+2 in the current column blocks the
			// scramble. Letting go of Jump also blocks it.
			if(characterController.tileMap.map_data[characterController.ourTile.mapX,characterController.ourTile.mapY+2].GetTileType() != TileType.Null){

				return;
			}

			if(!cInput.GetButton("Jump")){

				return;
			}
		}
		
		}
		
		RayCount = 0;
		RaycastHit raycastHit1; 
		Vector3 dir = Vector3.right;
		if(characterController.CurrentFacingDirection == CharacterDirection.Left)
			dir = Vector3.left;
		
		// Needs three results: no hit within 2.6 straight up from 1 above the feet, a hit within 2
		// ahead at height 3.5, and no hit within 2 ahead at height 1.
		if(!Physics.Raycast(myTransform.position+ new Vector3(0f, 1f,0), Vector3.up, 2.6f,mask)
		   && Physics.Raycast(myTransform.position + new Vector3(0,3.5f,0),dir, out raycastHit1, 2f, mask)
		   && !Physics.Raycast(myTransform.position + new Vector3(0,1f,0),dir,2f,mask))
		{
			rigidbody.isKinematic = true;
			AudioController.Play("ScrambleUp",myTransform);
			wallJumpController.slideFX.Emit(10);
			characterController.CharacterState = CharacterState.Scrambling;
			characterController.animationController.PlayStandaloneAnimation(0, "Scramble_01", false);
			// Places the player 0.5 back from the ledge hit point, at the y of the hit object's
			// transform, keeping the current z.
			myTransform.position = new Vector3(raycastHit1.point.x+ ((characterController.CurrentFacingDirection == CharacterDirection.Left)?0.5f:-0.5f),raycastHit1.transform.position.y,myTransform.position.z);
		}
		
		
	}
}
