/*
 * Drives a rigidbody character in each FixedUpdate. It first checks the tile at the character for
 * spikes, falling into walls, explosions and kill zones. It then raycasts down for ground and
 * slopes and sideways for walls, and stores the results in public flags. Those flags and
 * CharacterState decide which helper runs: the input, wall jump, jump, air or ground controller,
 * followed by an easy ledge grab test. Land moves to Landed, and a coroutine returns to Idle after
 * a short delay. Setup or HubSetup must run first so that the collider and player data are set.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;

public class SolviLiaCharacterController : MonoBehaviour {

	public bool inputOverridden = false;
	public bool underPlayerControl = false;
	
	/// <summary>
	/// When false, FixedUpdate resets input instead of reading it. ShouldProcessCharacterMovement
	/// gates only the ground controller, and ReleaseFromLanded clears it for the length of the
	/// landing delay.
	/// </summary>
	public bool ShouldProcessCharacterInput = true;
	public bool ShouldProcessCharacterMovement = true;
	
	public CharacterState CharacterState;
	public CharacterState PreviousState;
	
	
	public CharacterDirection CurrentFacingDirection;
	
	[HideInInspector]
	public float CurrentSpeed;
	
	private Vector2 WorkingVelocity;
	
	public Vector3 PreviousPosition;
	
	/// <summary>
	/// All of the ground and wall flags except IsOnSlope are cleared at the start of every
	/// FixedUpdate and rebuilt from raycasts. IsOnSlope carries over between steps.
	/// </summary>
	public bool IsOnGround;
	
	public bool IsCloseToGround;
	
	public bool WasOnGround;
	
	public bool IsOnSlope;
	
	public bool IsAgainstWindow;

	public bool HasWallToLeft;
	public bool HasWallToRight;
	
	[HideInInspector]
	public bool IsCloseToLeftWall;
	[HideInInspector]
	public bool IsCloseToRightWall;
	
	[HideInInspector]
	public bool HasWallToLeftOrRight {
		get { return HasWallToLeft || HasWallToRight; }
	}
	
	[HideInInspector]
	public PhysicMaterial FloorMaterial;



	public float maxSlopeAngle = 45;
	
	public LayerMask mask;
	public LayerMask wallGrabMask;
	
	private CapsuleCollider me;
	
	public CapsuleCollider Collider {
		get { return me; }
	}
	
	public Rigidbody myRigidbody;
	public Transform myTransform;
	
	/// <summary>
	/// FixedUpdate uses these groupings to pick between the air controller and the ground
	/// controller.
	/// </summary>
	public bool IsUnderGroundControl {
		get {
			return CharacterState == global::CharacterState.Sneaking ||
					CharacterState == global::CharacterState.Walking ||
					CharacterState == global::CharacterState.Running ||
					CharacterState == global::CharacterState.Stopping ||
					CharacterState == global::CharacterState.Idle ||
					CharacterState == global::CharacterState.Pushing;
		}
	}
	
	public bool IsUnderAirControl {
		get {
			return CharacterState == global::CharacterState.Falling ||
					CharacterState == global::CharacterState.Jumping ||
					CharacterState == global::CharacterState.BunnyHop;
		}
	}

	public bool IsUnderClimbingSurfaceControl {
		get {
			return CharacterState == global::CharacterState.Climbing;
		}
	}
	
	public bool IsUnderPhysicsControl {
		get {
			return CharacterState == global::CharacterState.Dead ||
					CharacterState == global::CharacterState.Unconscious ||
					CharacterState == global::CharacterState.Hit;
		}
	}
	
	public bool IsUnderGrabPointControl {
		get {
			return CharacterState == global::CharacterState.HangingOn;
		}
	}
	
	public bool IsUnderWallJumpControl {
		get {
			return CharacterState == global::CharacterState.WallJump;
		}
	}
	
	public Transform ControlSurface {
		get;
		set;
	}
	
	public BaseCharacterInputControler inputControler;
	public PlayerMoveControler moveControler;
	public BaseCharacterAirControler airControler;
	public BaseCharacterJumpControler jumpControler;
	
	public PlayerWallJumpControler wallJumpControler;

	
	public CharacterAnimationController animationController;
	public Visibility playerVisibility;
	public PlayerHealth playerHealth;
	public Transform bodyRoot;
	public GroundHugger groundHugger;
	public NoiseGenerator noiseGenerator;
	public SteamPurge steamPurge;
	public InsideOutside insideOutside;
	public RemoteDetonation remoteDetonation;
	public PlayerToolkit playerToolkit;
	public HitCollider ourHitCollider;
	public Sensor sensor;
	public PlayerProjectiles playerProjectiles;
	public LocalEMP EMP;
	public BugRigging bugRigging;
	public BotConfuse botConfuse;
	public ObjectInteraction objectInteraction;
	public ArmHider armHider;
	public PlayerData playerData;
	
	public Collider WallCollider;
	
	/// <summary>
	/// Faces right, then faces left if the spawn x lies past half the map width, with each tile
	/// column counted as 4 world units. For example, with size_x 20 the threshold is 40, so x 41
	/// faces left.
	/// </summary>
	public void Setup(MapObjectSpawner m) {
		tileMap = m.tileMap;
		mapo = m;
		me = base.collider as CapsuleCollider;
		playerData = m.playerData;
		faceDirection(CharacterDirection.Right);
		
		if(tileMap != null) {
			if(myTransform.position.x > (tileMap.size_x/2) * 4) {
				faceDirection(CharacterDirection.Left);	
			}
		}
		
		
		ourHitCollider.Setup(mapo.scoresheetManager);
	}
	
	/// <summary>
	/// Sets neither tileMap nor mapo, so the tile tests do nothing unless tileMap is assigned
	/// elsewhere.
	/// </summary>
	public void HubSetup(PlayerData p) { //Used in Hub
		me = base.collider as CapsuleCollider;
		faceDirection(CharacterDirection.Left);
		playerData = p;
	}
	
	public void SetAsPlayer(bool on) {
		underPlayerControl = on;
	}
	
	
	/// <summary>
	/// Makes the push-up out of a wall tile happen once per descent; it is cleared when the
	/// character moves up or enters an empty tile.
	/// </summary>
	private bool DoneTileTunnelReset;
	
	public DTileMap tileMap;
	public MapObjectSpawner mapo;
	public Tile ourTile;
	/// <summary>
	/// Samples the tile 0.2 units ahead in the facing direction and 1 unit up, and stores it in
	/// ourTile. Because of that, this must run before TileExplosionTest and TestEasyLedgeGrab in
	/// the same step. A character falling faster than 5 units per second onto spikes takes 100
	/// damage.
	/// </summary>
	void TileTunnelTest() {
		if(tileMap == null) {
			return;
		}
		
		if(playerHealth.isDead) {
			return;
		}
		
		Vector2 test = tileMap.GetMapPosition(myTransform.position +
			new Vector3(CurrentFacingDirection == CharacterDirection.Left ? -0.2f :0.2f, 1f,0f), true);
		ourTile = tileMap.GetTile((int)test.x,(int)test.y);
		
		if(ourTile != null && ourTile.GetTileType() == TileType.Spikes) {
			if(rigidbody.velocity.y < -5) { //if they are falling down with high velocity, die
				playerHealth.DoHit(100,null,null,0);
				Debug.Log("Killed spikes, vel was: " + rigidbody.velocity.y);
			}
		}
		
		if(CharacterState == global::CharacterState.Scrambling || 
		   CharacterState == global::CharacterState.ScramblingEnd || 
		   CharacterState == global::CharacterState.Jumping) {
			return;
		} else if(myRigidbody.velocity.y >= 0 || (ourTile != null && ourTile.GetTileType() == TileType.Empty)) {
			DoneTileTunnelReset = false;
			return;
		} else if(!DoneTileTunnelReset && ourTile != null && ourTile.GetTileType() == TileType.Wall) {
			// Lifts the character to 2.1 units above the wall tile and records that spot as a safe
			// point for the fall controller.
			myTransform.position = new Vector3(myTransform.position.x,((Component)ourTile).transform.position.y + 2.1f, myTransform.position.z);
			jumpControler.fallController.DeclareSafePoint(myTransform.position);
			DoneTileTunnelReset = true;
		}
	}
	
	
	
	void TileExplosionTest() {
		if(ourTile == null) {
			return;
		}
		
		// An explosion hits whether the character is airborne or not, while a kill-everything tile
		// only hits when grounded or kinematic.
		if(ourTile.inExplosion && !playerHealth.isDead) {
			playerHealth.DoHit(100,null,null,20f);
		}
		
		if(ourTile.KillEverything && !playerHealth.isDead) {
			if(IsOnGround || myRigidbody.isKinematic) { //glitch prevention for death area
				playerHealth.DoHit(100,null,null,20f);
			}
		}
	}

	public void FixedUpdate() {
		
		TileTunnelTest();
		TileExplosionTest();
		
		// Captured before anything in this step can change the state, so PreviousState is the
		// state of the previous step.
		PreviousState = CharacterState;
		WasOnGround = IsOnGround;
		IsOnGround = IsCloseToGround = HasWallToLeft = HasWallToRight = IsCloseToLeftWall = IsCloseToRightWall = false;
		

		// Trace ground test

		RaycastHit hit;
		
		// Ray origins sit 0.6 above the feet, so on flat ground a hit counts as ground when it is
		// at most 0.05 below the feet. A hit 1.0 down only sets IsCloseToGround, unless the
		// character was on a slope in the previous step, where anything up to 2 counts.
		float distanceToCount = (IsOnSlope ? 2f : 0.65f);

		
		FloorMaterial = null;
		
		// forwardPos lies a full radius on the side opposite the facing direction, while pos lies
		// half a radius toward it.
		Vector3 forwardPos = myTransform.position + new Vector3(CurrentFacingDirection == CharacterDirection.Right ? -me.radius : me.radius, 0.6f,0f);
		Vector3 abovePos = myTransform.position + new Vector3(0f,1.2f,0f);
		Vector3 pos = myTransform.position
			   + new Vector3(CurrentFacingDirection == CharacterDirection.Right ? me.radius / 2 : -me.radius / 2, 0.6f, 0f);
		// The three rays are tried in order, and the first that hits anything in the mask decides.
		// A hit on a trigger leaves the flags false and does not fall through to the next ray. The
		// second ray is skipped during a wall jump.
		if (Physics.Raycast(pos, Vector3.down, out hit, 2,mask)) {		
			
			if(!hit.collider.isTrigger) {
				if (hit.distance <= distanceToCount) {
					IsOnGround = IsCloseToGround = true;
					FloorMaterial = hit.collider.material;
					
					// Slopes are recognised only by the hit object's name prefix.
					if(hit.collider.gameObject.name.StartsWith("Slope") ||
						hit.collider.gameObject.name.StartsWith("RoofSlope")) {
						IsOnSlope = true;
					} else {
						IsOnSlope = false;
					}
				
						
				} else {
					IsCloseToGround = true;
				}
				
			}
		} else if(CharacterState != global::CharacterState.WallJump && Physics.Raycast(forwardPos,Vector3.down, out hit, 3, mask)) {
			if(!hit.collider.isTrigger) {
				if (hit.distance <= distanceToCount) {
					IsOnGround = IsCloseToGround = true;
					FloorMaterial = hit.collider.material;
					
					if(hit.collider.gameObject.name.StartsWith("Slope") ||
						hit.collider.gameObject.name.StartsWith("RoofSlope")) {
						IsOnSlope = true;
					} else {
						IsOnSlope = false;
					}
				} else {
					IsCloseToGround = true;
				}
				
			}
		} else if(Physics.Raycast(abovePos,Vector3.down, out hit, 2, mask)) {
			if(!hit.collider.isTrigger) {
				if (hit.distance <= distanceToCount) {
					IsOnGround = IsCloseToGround = true;
					FloorMaterial = hit.collider.material;
					
					if(hit.collider.gameObject.name.StartsWith("Slope") ||
						hit.collider.gameObject.name.StartsWith("RoofSlope")) {
						IsOnSlope = true;
					} else {
						IsOnSlope = false;
					}
				} else {
					IsCloseToGround = true;
				}
				
			}
		} else {
			IsOnSlope = false;
		}


		RaycastHit wallHit = new RaycastHit();
		float wallDistance = 1.0f;
		bool isHighWall = false;
		bool isLowWall = false;
		IsAgainstWindow = false;
		// Casts 1-unit rays left and right from a point offset half a radius to the opposite side.
		// Check 1 starts at the capsule centre plus 0.08, and check 2 starts 0.08 above the
		// capsule bottom. During a wall jump only check 2 runs.
		for(int HorizontalDirection = 0; HorizontalDirection < 2; HorizontalDirection++) {
		
			int SpherePointDirection = (HorizontalDirection == 0) ? -1 : 1;
			
			int numberOfWallChecks = 3;
			
			int firstCheckToDo = (CharacterState == global::CharacterState.WallJump) ? 2 : 1; 
			
			for(int verticalCheck = firstCheckToDo; verticalCheck < numberOfWallChecks; verticalCheck++) {
				float checkX = myTransform.position.x + me.center.x - (me.radius / 2 * SpherePointDirection);
				float checkY = (myTransform.position.y + 0.08f + me.center.y + me.height / 2)
						- ((me.height / 2) * ((float) verticalCheck));
				
				pos = new Vector3(checkX,checkY, myTransform.position.z);
				
				if(Physics.Raycast(pos, new Vector3((float)SpherePointDirection, 0f, 0f), out wallHit, wallDistance, mask) && !wallHit.collider.isTrigger) {
					
					if(verticalCheck == 2) {
						Vector3 checkDirection = new Vector3((float)SpherePointDirection, 0f, 0f);
						// Measures the angle between the surface normal and the reversed ray. A
						// vertical wall gives 0°, while a 30° ramp gives 60° and is ignored.
						float dotResult = Vector2.Dot(wallHit.normal, -checkDirection);
						float angle = Mathf.Acos(dotResult) * Mathf.Rad2Deg;
						if(angle > 50) {
							break;
						}
					}
					
					if(wallHit.collider.gameObject.name.StartsWith("Window")) {
						IsAgainstWindow = true;
					}
					
					// Which side the wall is on comes from the hit point's x, not from the ray
					// direction.
					if(wallHit.point.x < myTransform.position.x) {
						HasWallToLeft = true;
					}
					
					if(wallHit.point.x > myTransform.position.x) {
						HasWallToRight = true;
					}
					
					if(verticalCheck == 1) {
						isHighWall = true;
					}
					
					if(verticalCheck == 2) {
						isLowWall = true;
						// WallCollider is taken only from the lower check.
						WallCollider = wallHit.collider;
					}
				}
				
			}
		}

		//if you have the grab state and have been pushed free, cancel grab state
		if(!isLowWall && wallJumpControler.WallJumpState == WallJumpState.Grab) {
			//cancel wall grab if falling, want players to be able to slide down
			if(myRigidbody.velocity.y < 0) {
				// A stick at exactly 0 only detaches. Otherwise the character is also moved 0.4
				// sideways and 1.6 down and given 5 units per second outward and downward.
				wallJumpControler.DoWallDetach();
				if(inputControler.MovementStick.x > 0) {
					myTransform.position = myTransform.position + new Vector3(0.4f,-1.6f,0f);
					myRigidbody.velocity = new Vector3(5f,-5f,0f);
				} else if(inputControler.MovementStick.x < 0) {
					myTransform.position = myTransform.position + new Vector3(-0.4f,-1.6f,0);
					myRigidbody.velocity = new Vector3(-5f,-5f,0f);
				}
			}
		}
		
		if (ShouldProcessCharacterInput) {
			// Input is read after the ground and wall checks; passing true lets the character turn
			// while jumping or falling.
			inputControler.UpdateInput();
			UpdateDirection(true);
		} else {
			inputControler.ResetInput();
		}

		if(wallJumpControler != null && !IsUnderWallJumpControl) {
			
			// A wall jump can start only when both the upper and the lower checks hit a wall.
			if(isLowWall && isHighWall) {
				wallJumpControler.ShouldStartWalljump();
			}
		} else if(wallJumpControler != null && IsUnderWallJumpControl) {
			wallJumpControler.StillInWallJump();
		}
		
		if(IsUnderWallJumpControl) {
			wallJumpControler.UpdateWallJump();
		}
		wallJumpControler.WallJumpConstaUpdate();
		
		if(jumpControler != null) {
			jumpControler.UpdateJump();
		}
	
		//see if falling from platform
		if(
			(CharacterState == global::CharacterState.Jumping ||
			 CharacterState == global::CharacterState.Flying ||
			 (IsUnderGroundControl && !IsOnGround)) &&
			!possiblyFalling) {
			
			if(CharacterState != global::CharacterState.HangingOn &&
				CharacterState != global::CharacterState.WallJump) {
				// Fall tracking starts only while descending, and fallingFrom records where the
				// descent began.
				if(myRigidbody.velocity.y < 0) {
					possiblyFalling = true;
					fallingFrom = myTransform.position;
				}
			}
		}
		
		//if no longer first jump, do not check for fall
		if(CharacterState == global::CharacterState.WallJump)
			possiblyFalling = false;
		
		//stop checking if we become grounded or are already in a fall state
		if(possiblyFalling && !IsOnGround) {
			// For example, a descent from y 10 becomes Falling once the character is at 9.5 or
			// lower and still moving down; landing or moving up cancels the tracking.
			if(fallingFrom.y - myTransform.position.y >= 0.5f) { //if high enough to count as a fall
				if(myRigidbody.velocity.y < 0) {
					possiblyFalling = false;
					CharacterState = global::CharacterState.Falling;
				}
			}
		} else if (possiblyFalling && IsOnGround) { //if we're on the ground, there's nothing to check, we didn't fall
			possiblyFalling = false;
		} else if(myRigidbody.velocity.y >= 0) {
			//stop checking if player starts going up again
			possiblyFalling = false;
		}
		
		if(CharacterState == global::CharacterState.Jumping) {
			// A jump ends in a landing only once vertical speed is at most 0.1 on the ground, so a
			// grounded character still moving up stays under air control.
			if(myRigidbody.velocity.y <= 0.1f && IsOnGround) {
				//if you are going down and you hit the ground, land
				Land();
			}
		}
		
		if(CharacterState == global::CharacterState.ScramblingEnd &&
			IsOnGround
		) {
			Land();
		}
		
		// A grounded Falling or BunnyHop character lands; otherwise, including a Jumping character
		// that is still rising, the air controller runs.
		if(IsUnderAirControl) {
		
			if(CharacterState == global::CharacterState.Falling &&
				IsOnGround) {
				Land();
			} else if(CharacterState == global::CharacterState.Flying &&
				IsOnGround) {
				Land();
			} else if(CharacterState == global::CharacterState.BunnyHop &&
				IsOnGround) {
				Land();
			} else if(CharacterState == global::CharacterState.Scrambling &&
					IsOnGround) {
				Land();
			} else if(CharacterState == global::CharacterState.ScramblingEnd &&
					IsOnGround) {
				Land();
			} else {
				airControler.UpdateAirControl();
			}
			
		} else if(IsUnderGroundControl && ShouldProcessCharacterMovement) {
			// Skipped during the landing delay, because ReleaseFromLanded clears
			// ShouldProcessCharacterMovement.
			moveControler.UpdateMovment();
		} 

		TestEasyLedgeGrab();
		
		PreviousPosition = myTransform.position;
		
	}
	
	/// <summary>
	/// Only a character sneaking on flat ground, with no wall or window beside it and not in a wall
	/// jump, can take this shortcut down a ledge.
	/// </summary>
	void TestEasyLedgeGrab() {
		if(!IsOnGround) {
			return;
		}
		
		if(HasWallToLeftOrRight) {
			return;
		}
		
		if(IsAgainstWindow) {
			return;
		}
		
		if(IsOnSlope) {
			return;
		}
		
		if(CharacterState != global::CharacterState.Sneaking) {
			return;
		}
		
		if(IsUnderWallJumpControl) {
			return;
		}
		
		if(ourTile != null) {
			// Triggers once the character is more than 0.5 past the tile centre on its facing side
			// and the neighbouring tile and the one below it are both empty.
			if((transform.position.x < ourTile.myTransform.position.x - 0.5f && CurrentFacingDirection == CharacterDirection.Left) 
				|| (transform.position.x > ourTile.myTransform.position.x + 0.5f && CurrentFacingDirection == CharacterDirection.Right)) {
			
				Tile behindActual = tileMap.GetTile(ourTile.mapX + (CurrentFacingDirection == CharacterDirection.Left ? -1 : 1)
					,ourTile.mapY); //-1 is left, +1 is right
				
				Tile behindBelow = tileMap.GetTile(ourTile.mapX + (CurrentFacingDirection == CharacterDirection.Left ? -1 : 1)
					,ourTile.mapY - 1); //-1 is left, +1 is right
				
				if(behindActual != null && behindBelow != null && behindActual.IsEmpty() && behindBelow.IsEmpty()) {
				
					DoLedgeTrick(ourTile);
					
				}
			}
		} else if(tileMap != null) {
			// Outside the map's tiles, the edge columns are used instead: the character must face
			// outward at column 0 or at the last column. The tile below must not sit directly on
			// either ground level, because at that level there is no drop.
			Vector2 mapPos = tileMap.GetMapPosition(myTransform.position + new Vector3(0,1,0), false);
			if(mapPos.x >= 0 && mapPos.x <= tileMap.size_x) {
				Tile curTile = tileMap.GetTileIncEdges((int)mapPos.x,(int)mapPos.y);
				Tile belowTile = tileMap.GetTileIncEdges((int)mapPos.x,(int)(mapPos.y - 1));
				
				if(curTile != null && belowTile != null && belowTile.mapY != tileMap.groundLevel_left + 1 && belowTile.mapY != tileMap.groundLevel_right + 1) {
					if((curTile.mapX == 0 && CurrentFacingDirection == CharacterDirection.Left) || 
						(curTile.mapX >= tileMap.size_x - 1 && CurrentFacingDirection == CharacterDirection.Right)) {
						DoLedgeTrick(curTile);
						
						return;
					}
				}
			}
			
		}
		
	}
	
	//makes a player do a ledge trick on a raised ground, t is ghost tile, is positioned away from
	//player
	void DoLedgeTrick(Tile t) {
		myRigidbody.velocity = new Vector3(0,0,0);
		
		// For example, with mapX 3 facing left, x becomes 12 - 2.3 = 9.7, and facing right it
		// becomes 14.3; y drops by 2.
		transform.position = new Vector3(t.mapX * 4 - (CurrentFacingDirection == CharacterDirection.Left ? 2.3f : -2.3f), transform.position.y - 2, transform.position.z);
		
		IsOnGround = false;
		IsCloseToGround = false;
		wallJumpControler.DidLedgeMove = true;
		
		// The character turns back toward the ledge and the wall flag is set on that side, so the
		// wall jump controller grabs it. The flags hold until the next step clears them.
		// faceDirection does nothing while the toolkit is open.
		if(CurrentFacingDirection == CharacterDirection.Left) {
			HasWallToRight = true;
			HasWallToLeft = false;
			faceDirection(CharacterDirection.Right);
		} else {
			HasWallToLeft = true;
			HasWallToRight = false;
			faceDirection(CharacterDirection.Left);
		}
		
		wallJumpControler.ShouldStartWalljump();
	}

	private float ReleaseFromLandedTime;
	public bool muteLanding;
	public void Land() {
		
		// On a slope with stick input, landing just switches to Running and skips the velocity
		// reset, effects and landing delay.
		if(IsOnSlope && Mathf.Abs(inputControler.MovementStick.x) > 0) {
			CharacterState = global::CharacterState.Running;
			return;
		}
		
		myRigidbody.velocity = new Vector3(myRigidbody.velocity.x,0f,0f);
		
		bool isSoft = false;
		// Holding Sneak makes a soft landing with a 1.1 second lock; a normal landing locks for
		// 0.06 seconds.
		if(cInput.GetButton("Sneak")) {
			isSoft = true;
			ReleaseFromLandedTime = 1.1f;
		} else {
			ReleaseFromLandedTime = 0.06f;
		}
		
		CharacterState = global::CharacterState.Landed;
		
		jumpControler.Landed();
		
		if(!muteLanding) {
			// Noise is 10 for a hard landing and 6 for a soft one at upgrade level 0; at higher
			// levels it is 6 for hard and 2 for soft.
			float noiseUsed = 6f;
			if(noiseGenerator.noiseUpgradeLevel == 0) {
				noiseUsed = 10f;
				if(isSoft) {
					noiseUsed = 6f;
				}
			} else {
				if(isSoft) {
					noiseUsed = 2f;
				}
			}
			
			noiseGenerator.MakeNoise(myTransform.position, noiseUsed);
		}
		
		// The first landing plays no hard-impact sound or burst, and muteLanding silences only one
		// landing because it is cleared below.
		if(!firstLand && !muteLanding && !isSoft) {
			AudioController.Play("BodyImpact",myTransform.position);
			LandFX.Emit(40);
			LandFX_lines.Emit(12);
		}
		
		if(isSoft) {
			LandFX.Emit(12);
			AudioController.Play("LandSoft",myTransform.position);
		}
		
		if(IsAgainstWindow) {
			animationController.PlayStandaloneAnimation(0,"Land_NextToWindow_01",false);
		} else {
			if(isSoft) {
				animationController.PlayStandaloneAnimation(0,"Land_Soft",false);
			} else {
				animationController.PlayStandaloneAnimation(0,"Land_Hard",false);
			}
		}
		firstLand = false;
		muteLanding = false;
		
		StartCoroutine("ReleaseFromLanded");
	}
	
	public ParticleSystem LandFX;
	public ParticleSystem LandFX_lines;
	[HideInInspector]
	public bool possiblyFalling;
	private Vector3 fallingFrom;
	private bool wasRigidbodySleeping;
	private bool firstLand = true;
	
	/// <summary>
	/// Returns to Idle only if the state is still Landed, so a state set during the wait is kept;
	/// movement is re-enabled either way.
	/// </summary>
	IEnumerator ReleaseFromLanded() {
		ShouldProcessCharacterMovement = false;
		yield return new WaitForSeconds(ReleaseFromLandedTime);
		if(this.CharacterState == global::CharacterState.Landed) {
			this.CharacterState = global::CharacterState.Idle;
		}
		
		ShouldProcessCharacterMovement = true;
	}
	
	public void UpdateDirection(bool overrideJumpAndFall) {
		if(CharacterState == global::CharacterState.WallJump ||
			CharacterState == global::CharacterState.HangingOn ||
			CharacterState == global::CharacterState.Pushing ||
			CharacterState == global::CharacterState.Hacking ||
			CharacterState == global::CharacterState.RiggingBomb ||
			CharacterState == global::CharacterState.Scrambling ||
			CharacterState == global::CharacterState.ScramblingEnd
			) {
			return;
		}
		
		
		if (wallJumpControler.WallJumpState == WallJumpState.Jumped) {
			return;
		}
		
		if(CharacterState == global::CharacterState.Jumping ||
			CharacterState == global::CharacterState.Falling) {
			if(!overrideJumpAndFall) {
				return;
			}
		}
		
		// Stick input inside the deadzone never changes direction.
		if(Mathf.Abs(inputControler.MovementStick.x) < playerData.systemData.systemDataSettings.Deadzone) {
			return;
		}
		
		// Mathf.Sign gives -1 or 1, which is cast straight to CharacterDirection, so this relies
		// on its Left and Right values being -1 and 1.
		CharacterDirection stickDir = (CharacterDirection)Mathf.Sign(inputControler.MovementStick.x);
		if(stickDir != CurrentFacingDirection) {
			faceDirection(stickDir);
			groundHugger.Reset();
		}
	}

	
	/// <summary>
	/// Turning flips bodyRoot's x scale relative to its current value, so the starting scale must
	/// match the starting CurrentFacingDirection. While the toolkit is open, neither the direction
	/// nor the scale changes, which keeps them in step.
	/// </summary>
	public void faceDirection(CharacterDirection dir) {
		if(CurrentFacingDirection == dir) {
			return;
		}
		
		if(playerToolkit.toolkitOpen) {
			return;
		}
		
		CurrentFacingDirection = dir;
		Vector3 scale = bodyRoot.localScale;
		scale.x *= -1;
		bodyRoot.localScale = scale;
	}
	
	void OnCollisionEnter(Collision other) {
		if(CharacterState == global::CharacterState.Dead) {
			// Effects are placed at the first contact point of the collision.
			LandFX.transform.position = other.contacts[0].point;
			LandFX.Emit(40);
			animationController.PlayStandaloneAnimation(0,"Dead_01",false);
			
			//only play body impact if we hit a wall
			if(other.gameObject.layer == LayerMask.NameToLayer("Default")) {
				AudioController.Play("BodyFall",myTransform.position);
			}
		}
	}
}
