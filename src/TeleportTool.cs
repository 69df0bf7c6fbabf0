/*
 * A short teleport of 6 units in the facing direction. It is triggered by tapping Left or Right
 * twice within 0.2 seconds, or by the UseTeleportTool button, and works only on "Map_01" once the
 * teleporter is owned. Charge fills back up over requiredCharge seconds. ShouldTeleport checks
 * charge, map bounds and the scrambling state, then the target tile: solid tile types cancel the
 * teleport, a missing tile goes through TestTeleport's overlap and raycast checks, and any other
 * tile teleports straight away. DoTeleport moves the player, spawns the effect, sets Falling and
 * resets the charge.
 */
using UnityEngine;

public class TeleportTool : MonoBehaviour {
	public SolviLiaCharacterController characterController;
	public Health ourHealth;
	public PlayerToolkit playerToolkit;
	
	private float Charge = 0;
	private float requiredCharge = 1;
	
	public float tapTimer=0;
	private int prevTapDir=0;
	
	public GameObject TeleportAwayFX;
	
	public LayerMask mask;
	
	private bool usingGamepad;
	
	private bool isMap=true;
	
	// Use this for initialization
	void Start () {
		if(Application.loadedLevelName != "Map_01"){
			isMap=false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Charge keeps filling even while paused or dead. With requiredCharge at 1 it is full
		// after 1 second.
		if(Charge<requiredCharge){
			Charge+=1*Time.deltaTime;
		}

		if(Time.timeScale==0){
			return;
		}
		
		if(ourHealth.isDead){
			return;
		}
		
		if(!isMap){
			return;
		}
		
		if(!playerToolkit.gotTeleporter){return;}
		
		if(playerToolkit.toolkitOpen){
			// Opening the toolkit throws away any first tap that was waiting.
			tapTimer = 0;
			return;
		}
		
		// A stick x strictly between 0 and 0.9 switches tap detection off, and nothing in this
		// class turns it back on.
		if(characterController.inputControler.MovementStick.x>0 && characterController.inputControler.MovementStick.x<0.9f){
			usingGamepad=true;
		}
		
		if(!usingGamepad){
			// if was already pressed then use it.. else set trigger
			if(cInput.GetButtonDown("Right")){
				// For example, Right sets tapTimer to 0.2, and a second Right within 0.2 seconds
				// teleports. A Left in between resets the direction, so a mixed double tap does
				// nothing.
				if(tapTimer>0 && prevTapDir==1){
					ShouldTeleport();
					return;
				} else {
					tapTimer=0.2f;
					prevTapDir=1;
				}
			}
			if(cInput.GetButtonDown("Left")){
				if(tapTimer>0 && prevTapDir==-1){
					ShouldTeleport();
					return;
				} else {
					tapTimer=0.2f;
					prevTapDir=-1;
				}
			}
		}

		if(cInput.GetButtonDown("UseTeleportTool")){
			ShouldTeleport();
			return;
		}
		
		if(tapTimer>0){
			tapTimer-=1*Time.deltaTime;
		} else {
			tapTimer=0;
		}

		if(ourHealth.isDead || ourHealth.InHitState){
			return;
		}
		
	}
	
	private void ShouldTeleport(){
		if(Charge<requiredCharge){
			AudioController.Play("TeleporterFail", this.transform.position);
			return;
		}
		// Fails outside the map plus a 28-unit margin, for example x above 108 when size_x is 20.
		if(this.transform.position.x < -28 || this.transform.position.x > characterController.tileMap.size_x*4 + 28){
			AudioController.Play("TeleporterFail", this.transform.position);
			return;
		}
		if(characterController.CharacterState == CharacterState.Scrambling
			|| characterController.CharacterState == CharacterState.ScramblingEnd)
		{
			AudioController.Play("TeleporterFail", this.transform.position);
			return;
		}

		float distance = (characterController.CurrentFacingDirection == CharacterDirection.Right)? 6 : -6;
		
		// During a wall jump the character faces the wall, so the teleport goes the other way.
		if(characterController.CharacterState == CharacterState.WallJump){
			distance*=-1;
		}

		Vector3 pos = transform.position + new Vector3(distance, 0.1f, 0);
	
		Vector2 myMapPosition = characterController.tileMap.GetMapPosition(pos, true);
		Tile tile = characterController.tileMap.GetTile((int)myMapPosition.x, (int)myMapPosition.y);
		if(tile!=null){
			// Landing on a solid or sloped tile cancels the teleport silently, with no fail sound.
			if(tile.GetTileType() == TileType.Wall || tile.GetTileType()==TileType.Indestructible
			  || tile.GetTileType()==TileType.Steps || tile.GetTileType()==TileType.StepsEnd || tile.GetTileType()==TileType.RoofSlope || tile.GetTileType()==TileType.RoofSlopeEnd){
				return;
			}
			else {
				DoTeleport(pos);
			}
		} else {
			TestTeleport(pos);
			return;
		}
	}
	private void TestTeleport(Vector3 pos){
		// Any Default-layer collider, other than one named JoinerTile, inside a sphere of radius
		// 1.2 centred 1 unit above the target blocks the teleport.
		Collider[] cols = Physics.OverlapSphere(pos + new Vector3(0,1,0), 1.2f);
		for(int x=0; x<cols.Length;x++){
			if(cols[x].gameObject.layer == LayerMask.NameToLayer("Default") && cols[x].gameObject.name != "JoinerTile" ){
				Debug.Log("FAILED TP due to being inside collider: "+cols[x].gameObject.name);
				AudioController.Play("TeleporterFail", this.transform.position);
				return;	
			}
		}

		
		Vector3 dir = (characterController.CurrentFacingDirection == CharacterDirection.Left)?Vector3.left : Vector3.right;
		if(characterController.CharacterState == CharacterState.WallJump){
			dir = (characterController.CurrentFacingDirection == CharacterDirection.Left)?Vector3.right : Vector3.left;
		}

		// Also blocks the teleport if something on the mask lies within 3.8 units onward from the
		// target.
		if(CheckDirection(pos, dir, 3.8f)){
			DoTeleport(pos);
		}
	}
	
	private void DoTeleport(Vector3 pos){
		if(characterController.CharacterState == CharacterState.WallJump){
			// Leaving a wall turns the character toward the last tap direction and releases the
			// body.
			characterController.faceDirection((prevTapDir==1) ? CharacterDirection.Right : CharacterDirection.Left);
			rigidbody.isKinematic=false;
		}
		characterController.CharacterState = CharacterState.Falling;
		Instantiate(TeleportAwayFX, transform.position + new Vector3(0,2,0), Quaternion.identity);
		AudioController.Play("TeleportAway", transform);
		transform.position = pos;
		Charge = 0;
	}
	
	private bool CheckDirection(Vector3 pos, Vector3 dir, float dist){
		RaycastHit hit;

		if(Physics.Raycast(pos + new Vector3(0,0.1f,0), dir, out hit, dist, mask)){
			return false;
		}
		return true;
	}
	
	public int GetPercentCount(){
		// For example, a Charge of 0.5 gives 50, and anything over requiredCharge is capped at
		// 100.
		return (int)(Mathf.Clamp01(Charge / requiredCharge) * 100);
	}
}
