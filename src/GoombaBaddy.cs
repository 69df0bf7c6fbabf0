/*
 * A walking ground enemy that patrols back and forth. It turns at walls, ledges and hazardous
 * tiles, and can pause at random, reverse on a timer or turn to face a player it has seen. Each
 * Update starts only after the enemy has been on screen once. It then refreshes IsOnGround with
 * SenseGround, and while grounded and Walking or Running, Patrol asks TestWall and then TestGround
 * whether to Move or ChangeDirection. StopCount holds the remaining pause time and is shared by
 * RandomStop, RandomRestart and the face-player branch of Patrol. The Attacking behaviour skips
 * all of this movement logic, and ChangeDirection may start a timed pause that freezes the
 * rigidbody.
 */
using UnityEngine;
using System.Collections;

public class GoombaBaddy : Baddy {
	
	[Header("General")]
	public float stopAtEdgeTime = 0.6f;
	public bool TurnAtWall = true;
	public LayerMask mask;
	protected CapsuleCollider me;
	public bool FacePlayerIfAware;
	/// <summary>
	/// Compared against Random.value on every grounded frame, so 0.01 gives roughly a 1% chance per
	/// frame of starting a random pause; 0 disables random pauses.
	/// </summary>
	public float RandomStopChance = 0f;
	public float RandomStopTimeMin;
	public float RandomStopTimeMax;
	/// <summary>
	/// Remaining pause time in seconds. While it is positive no new random pause starts, and it
	/// keeps counting below zero afterwards.
	/// </summary>
	private float StopCount = 0.0f;
	public bool DestroysHazards;
	/// <summary>
	/// Period in seconds of an automatic reversal while the player is unseen; 0 disables it.
	/// </summary>
	public float ChangeDirectionEvery = 0f;
	private float TimeToChangeDirection = 0f;
	public Rigidbody myRigidbody;
	public LineFOV ourFOV;
	
	/// <summary>
	/// Cooldown before the next face-player turn, and the extra horizontal distance past the player
	/// needed to trigger one.
	/// </summary>
	private float ChangeDirBlock;
	private float ChangeDirXGive;
	
	//sensors
	public float TestGroundYcast = -5f;
	/// <summary>
	/// Length of the horizontal wall ray cast by TestWall.
	/// </summary>
	public float sensorDistance = 1.5f;
	
	//Operation Variables
	int RayCount = 0;
	int RayCountWall = 0;
	
	public bool turnAtStairs = false;
	
	/// <summary>
	/// True while StopForASecThenPatrol is running.
	/// </summary>
	bool inStopForASec;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		me = collider as CapsuleCollider;
		
		SetBehaviour(BaddyBehaviour.Walking);
	}
	
	// Update is called once per frame
	protected override void Update () {
		// Nothing runs until the renderer has been visible once, and even that frame returns, so
		// behaviour begins on the following frame.
		if (!RendererHasBeenVisible) {
			if (ourRenderer.isVisible){
				RendererHasBeenVisible = true;	
			}
			return;
		}
		
		base.Update();
		
		// IsOnGround is only refreshed while the enemy is neither hit nor dead; otherwise it keeps
		// its last value.
		if (!health.InHitState && !health.isDead) {
			SenseGround();
		}
		
		//if character is attacking, let Attack do all the running and control
		if (GetBehaviour() == BaddyBehaviour.Attacking) {
			return;
		}
		
		//patrol or run to player no not both
		if (IsOnGround && !health.InHitState && !health.isDead) {
			if (GetBehaviour() == BaddyBehaviour.Walking || GetBehaviour() == BaddyBehaviour.Running) {
				Patrol();
			}
			
			RandomStop();
			RandomRestart();
		}
		
		// TimeToChangeDirection starts at 0, so the first eligible frame flips at once. With
		// ChangeDirectionEvery 4, later flips follow about every 4 seconds of counting down,
		// whether or not the enemy is grounded.
		if ((ChangeDirectionEvery != 0f) && (!health.InHitState) && (!health.isDead) && (!seenPlayer)) {
			if (TimeToChangeDirection <= 0.0f) {
				direction = (direction == CharacterDirection.Left) ? CharacterDirection.Right : CharacterDirection.Left;
				TimeToChangeDirection = ChangeDirectionEvery;
			}
			else {
				TimeToChangeDirection -= 1.0f * Time.deltaTime;
			}
		}
	}
	
	protected void RandomStop() {
		if (RandomStopChance == 0f) {
			return;	
		}
		
		if (StopCount > 0f) {
			return;	
		}
		
		// The pause length is drawn from the range, e.g. min 1 and max 3 gives 1 to 3 seconds
		// before RandomRestart can resume walking.
		if (Random.value <= RandomStopChance) {
			Stop();	
			SetBehaviour(BaddyBehaviour.Stopped);
			StopCount = Random.Range(RandomStopTimeMin, RandomStopTimeMax);
		}
	}
		
	protected void RandomRestart() {
		// With random stops disabled, this only counts down a pause set elsewhere, such as the 0.5
		// s face-player pause, and does nothing more until that pause has run out.
		if (RandomStopChance == 0f) {
			if (StopCount <= 0f) {
				return;	
			}
			StopCount -= 1f * Time.deltaTime;
			if (StopCount > 0f) {
				return;
			}
		}
		
		// Any Stopped state is resumed once StopCount is spent, whoever set it, and the rigidbody
		// is unfrozen. With RandomStopChance 0 this is only reached when a pause has just expired.
		if ((StopCount <= 0f) && (GetBehaviour() == BaddyBehaviour.Stopped)) {
			myRigidbody.isKinematic = false;
			SetBehaviour(BaddyBehaviour.Walking);
		}
		
		StopCount -= 1f * Time.deltaTime;
	}
	
	void Patrol() {
		// The wall test comes before the ground test, so a wall ahead always causes a turn even
		// when there is floor.
		if (TestWall()) {
			ChangeDirection();	
			return;
		}
		
		if (TestGround()) {
			Move();
		}
		else if (stopAtEdgeTime != 0f) {
			ChangeDirection();
		}
		else {
			//if there is nothing below us and we are at the bounds of a tile
			if (ourTile != null) {
				// Looks at the tile one step ahead and one row down. Spikes cause a turn, an empty
				// tile lets the enemy walk off, and anything else, including a null tile, causes a
				// turn.
				Tile t = tileMap.GetTileAt(ourTile.mapX + (direction == CharacterDirection.Left ? -1 : 1), ourTile.mapY - 1);
				
				//test check for spikes
				if (t != null) {
					if (t.GetTileType() == TileType.Spikes) {
						ChangeDirection();
						return;
					}
				}
					
				if ((t != null) && (t.IsEmpty())) {
					Move();
				}
				else {
					ChangeDirection();	
				}
			}
		}
		
		// The cooldown only counts down on frames where Patrol runs.
		if (ChangeDirBlock > 0) {
			ChangeDirBlock -= 1f * Time.deltaTime;	
		}
		
		if (FacePlayerIfAware) {
			if ((thePlayer != null) && (ChangeDirBlock <= 0f) && (seenPlayer)){
				// Example: with ChangeDirXGive 1, the enemy at x 10 facing right and the player at
				// x 8.5, 10 > 9.5, so it turns. It then freezes for StopCount 0.5, gets a new 1–3
				// s cooldown and a new 0.5–2 slack. ChangeDirection clears isKinematic, so it is
				// set again after the call.
				if ((transform.position.x > thePlayer.transform.position.x + ChangeDirXGive) && (direction == CharacterDirection.Right)) {
		            ChangeDirection ();	
					ChangeDirBlock = Random.Range(1f, 3f);
					Stop();
					SetBehaviour(BaddyBehaviour.Stopped);
					myRigidbody.isKinematic = true;
					StopCount = 0.5f;
					ChangeDirXGive = Random.Range(0.5f, 2f);
				}
		        else if ((transform.position.x < thePlayer.transform.position.x - ChangeDirXGive) && (direction == CharacterDirection.Left)) {
		            ChangeDirection ();	
					ChangeDirBlock = Random.Range(1f, 3f);
					Stop();
					SetBehaviour(BaddyBehaviour.Stopped);
					myRigidbody.isKinematic = true;
					StopCount = 0.5f;
					ChangeDirXGive = Random.Range(0.5f, 2f);
				}
			}	
		}
	}
	
	protected bool TestGround() {
		if (ourTile != null) {
			// Tile checks apply only once the enemy is past its tile's centre in the facing
			// direction. Ahead-below must not be empty, Danger, Spikes, EmptyTurnaround or
			// Computer, and ahead at the same row must not be Danger, Spikes or EmptyTurnaround.
			if (((transform.position.x > ourTile.myTransform.position.x) && (direction == CharacterDirection.Right)) || ((transform.position.x < ourTile.myTransform.position.x) && (direction == CharacterDirection.Left))) {
				Tile t = tileMap.GetTile(ourTile.mapX + (direction == CharacterDirection.Right ? 1 : -1), ourTile.mapY - 1);
				
				if (t != null) {
					if ((t.IsEmpty()) || (t.GetTileType() == TileType.Danger) || (t.GetTileType() == TileType.Spikes) || (t.GetTileType() == TileType.EmptyTurnaround) || (t.GetTileType() == TileType.Computer)) {
						return false;	
					}
				}
				
				t = tileMap.GetTile(ourTile.mapX + (direction == CharacterDirection.Right ? 1 : -1), ourTile.mapY);
	
				if (t != null) {
					if ((t.GetTileType() == TileType.Danger) || (t.GetTileType() == TileType.Spikes) || (t.GetTileType() == TileType.EmptyTurnaround)) {
						return false;	
					}
				}
			}
		}
		
		float testLength = me.height + 1f;
		 
		float testFacing = direction == CharacterDirection.Left ? -1 : 1;
		// The ray starts at the front edge of the capsule at mid-height and points forward and
		// steeply down (y = TestGroundYcast), reaching height + 1 units.
		Vector3 testPos = transform.position + new Vector3(me.radius * testFacing, me.height / 2f, 0.0f);
		Vector3 dir = new Vector3(testFacing, TestGroundYcast, 0.0f);
		
		RayCount++;
		
		// RayCount goes 1, 2, 3, 4 (each returning true below) and casts on 5, then resets, so
		// four of every five calls assume ground.
		if (RayCount > 4) {
			RayCount = 0;
			RaycastHit hit;
			if (Physics.Raycast(testPos, dir, out hit, testLength, mask)) {
				// A Hazard-tagged hit counts as no ground. When DestroysHazards is set, the
				// hazard's Health also loses 100.
				if (hit.collider.gameObject.CompareTag("Hazard")) {
					if (DestroysHazards) {
						Health h = hit.collider.GetComponent<Health>();
						
						if (h != null) {
							h.ChangeHealth(-100.0f);
						}
					}
					
					return false;
				}
				else {
					
						return true;	
				}
			}
			else {
				// No hit means no ground. A sleeping rigidbody is woken so it responds to the stop
				// and turn that follow.
				if (rigidbody.IsSleeping()) {
					rigidbody.WakeUp();	
				}
				return false;
			}
		}
		
		return true;
	}
	
	protected bool TestWall() {
		RayCountWall++;
		
		if (RayCountWall > 6) {
			return false;
		 }
		
		RayCountWall = 0;
		
		float testFacing = direction == CharacterDirection.Left ? -1 : 1;
		// The origin sits half a unit back from the capsule front at mid-height, and the ray goes
		// straight ahead for sensorDistance.
		Vector3 testPos = transform.position + new Vector3((me.radius - 0.5f) * testFacing, me.height / 2f, 0.0f);
		Vector3 dir = new Vector3(testFacing, 0.0f, 0.0f);
		
		RaycastHit hit;
		if (Physics.Raycast(testPos, dir, out hit, sensorDistance, mask)) {
			// With turnAtStairs set, any hit whose normal x is not exactly 1 counts as a wall
			// immediately, before the door and trigger checks.
			if ((hit.normal.x != 1) && (turnAtStairs == true)) {
				return true;		
			}
			else {
				// A closed interior or exterior door on the Doors layer is forced open when
				// allowed. The enemy stops and reports no wall, and WalkAgainPostOpeningDoor
				// resumes it 2 s later.
				if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Doors")) {
					if (CanOpenDoors) {
						InteriorDoor hitInteriorDoor = hit.transform.GetComponent<InteriorDoor>();
						if (hitInteriorDoor != null) 
						{
							if (!hitInteriorDoor.isOpen) {
								hitInteriorDoor.ForceAction(true);
								SetBehaviour(BaddyBehaviour.Stopped);
								StartCoroutine("WalkAgainPostOpeningDoor");
								return false;
							}
						}
					}
					
					if (CanOpenExteriorDoors) {
						ExteriorDoor hitExteriorDoor = hit.transform.GetComponent<ExteriorDoor>();
						if (hitExteriorDoor != null) {
							if (!hitExteriorDoor.isOpen) {
								hitExteriorDoor.ForceAction(true);
								
								SetBehaviour(BaddyBehaviour.Stopped);
								StartCoroutine("WalkAgainPostOpeningDoor");
								return false;
							}
						}
					}
				}
				
				// Only solid colliders count as walls; trigger hits fall through to false.
				if (!hit.collider.isTrigger) {
						return true;	
				}
				
			}
		}
		else {
			return false;
		}
		
		return false;
	}
	
	IEnumerator WalkAgainPostOpeningDoor() {
		yield return new WaitForSeconds(2f);
		
		// It resumes only if still Stopped and interactable, so an attack or death during the 2 s
		// is left alone.
		if (health.isInteractable() && (GetBehaviour() == BaddyBehaviour.Stopped)) {
			SetBehaviour(BaddyBehaviour.Walking);	
		}
	}
	
	void Move() {
		// There is no movement while Stopped, Jumping or kinematic. Otherwise velocity is
		// overwritten every call with zero y, e.g. movementSpeed 3 facing left gives (-3, 0, 0).
		if ((GetBehaviour() == BaddyBehaviour.Stopped) || (GetBehaviour() == BaddyBehaviour.Jumping)) {
			return;
		}

		if (myRigidbody.isKinematic) {
			return;
		}

		float direction = this.direction == CharacterDirection.Left ? -movementSpeed : movementSpeed;
		
		myRigidbody.velocity = new Vector3(direction, 0.0f, 0.0f);
	}
	
	public void ChangeDirection() {
		// Unfreezes and zeroes velocity before flipping, so the new direction starts from rest.
		myRigidbody.isKinematic = false;
		myRigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
		
		if (direction == CharacterDirection.Left) {
			direction = CharacterDirection.Right;	
		}
		else {
			direction = CharacterDirection.Left;
		}
		if (stopAtEdgeTime != 0f) {
			StartCoroutine("StopForASecThenPatrol");
		}
	}
	
	/// <summary>
	/// Freezes and stops, waits one frame and then stopAtEdgeTime seconds, and then resumes Walking
	/// unless an attack started meanwhile.
	/// </summary>
	IEnumerator StopForASecThenPatrol() {
		inStopForASec = true;
		myRigidbody.isKinematic = true;
		Stop();
		SetBehaviour(BaddyBehaviour.Stopped);
		yield return null;
		yield return new WaitForSeconds(stopAtEdgeTime);
		myRigidbody.isKinematic = false;
		if (GetBehaviour() != BaddyBehaviour.Attacking) {
			SetBehaviour(BaddyBehaviour.Walking);
		}
		
		rigidbody.WakeUp();
		inStopForASec = false;
	}
	
	void SenseGround() {
		RaycastHit hit;
        float senseDist = 0.4f;
		// The ray starts 0.1 above the pivot and is 0.6 long, but only non-trigger hits within 0.4
		// count, so ground must lie within 0.3 below the pivot.
		Vector3 startPos = transform.position + new Vector3(0.0f, 0.1f, 0.0f);
		IsOnGround = false;
        if (Physics.Raycast(startPos, Vector3.down, out hit, 0.6f, mask)) {
            if ((!hit.collider.isTrigger) && (hit.distance <= senseDist)){
                IsOnGround = true;
            }
		}
	}
}
