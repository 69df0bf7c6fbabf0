/*
 * A GoombaBaddy that also jumps gaps, hazards and low walls by reading the tile map. Before the
 * base update, and only when well inside the map, grounded, Walking and interactable,
 * CalculateJumpingPossibilities checks tiles around ourTile and calls Jump with one of several
 * velocities. Jump may instead reverse and take a SlightStop pause, depending on ChanceOfJumping.
 * Once grounded again, Update turns Jumping into Stopped.
 */
using UnityEngine;
using System.Collections;

public class JumpingBaddy : GoombaBaddy {

	public Transform myTransform;
	bool isInSlightStop;
	
	/// <summary>
	/// Compared with Random.value: 1 always jumps, while 0.7 turns about 30% of jump attempts into
	/// a reversal and pause.
	/// </summary>
	public float ChanceOfJumping = 1f;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
		// Jump checks only run with x in (8, (size_x-2)*4) and y in (8, (size_y-2)*4). Example:
		// size_x 30 requires x below 112.
		if (myTransform.position.x > 8) {
			if (myTransform.position.x < (tileMap.size_x-2)*4) {
				if (myTransform.position.y > 8) {
					if (myTransform.position.y < (tileMap.size_y-2)*4) {
						if (ourTile != null) {
							if (IsOnGround) {
								if (GetBehaviour() == BaddyBehaviour.Walking) {
									if (health.isInteractable()) {
										CalculateJumpingPossibilities();
									}
								}
							}
						}
					}
				}
			}
		}
		
		base.Update();
		
		if (IsOnGround) {
			if (GetBehaviour() == BaddyBehaviour.Jumping) {
				SetBehaviour(BaddyBehaviour.Stopped);
			}
		}
	}

	bool isObstacle(Tile t) {
		// A missing tile counts as solid.
		if (t == null) {
			return true;
		}
		
		if (t.GetTileType() == TileType.Wall) {
			return true;
		}
		
		if (t.GetTileType() == TileType.Indestructible) {
			return true;
		}
		
		if (t.GetTileType() == TileType.Window) {
			return true;
		}
		
		if (t.GetTileType() == TileType.ExteriorDoor) {
			return true;
		}
		
		return false;
	}
	
	bool isDangerous(Tile t) {
		// A missing tile also counts as dangerous.
		if (t == null) {
			return true;
		}
		
		if (t.GetTileType() == TileType.Spikes) {
			return true;
		}

		return false;
	}
	
	void OnCollisionEnter(Collision other) {
		if (GetBehaviour() == BaddyBehaviour.Jumping) {
			// Only while Jumping: a contact at most 1 unit above the pivot while grounded starts
			// SlightStop, unless one is already running.
			if ((other.contacts[0].point.y <= transform.position.y + 1f) && (IsOnGround == true) && (isInSlightStop == false)) {
				StartCoroutine("SlightStop");
			}
		}
	}
	
	IEnumerator SlightStop() {
		isInSlightStop = true;
		// RandomStopChance is set to 0 and never restored here, so random pauses stay off for this
		// enemy afterwards.
		RandomStopChance = 0f;
		myRigidbody.isKinematic = true;
		SetBehaviour(BaddyBehaviour.Stopped);
		yield return null;
		yield return new WaitForSeconds(1.5f);
		myRigidbody.isKinematic = false;
		IsOnGround = true;
		if (GetBehaviour() != BaddyBehaviour.Attacking) {
			SetBehaviour(BaddyBehaviour.Walking);
		}
		
		isInSlightStop = false;
		
		rigidbody.WakeUp();
	}
	
	/// <summary>
	/// If the tile ahead in the row below is not solid, and neither the enemy's tile nor the one
	/// below it is Steps or StepsEnd, it makes a long flat jump of 20 sideways and 10 up.
	/// </summary>
	void CalculateJumpingPossibilities() {
		//if ahead is an obstacle..
		if ((isObstacle (tileMap.GetTileAt(ourTile.mapX + (direction == CharacterDirection.Left ? -1 : 1), ourTile.mapY-1)) == false) 
		    /* and isnt a step */
			&& (tileMap.GetTileAt(ourTile.mapX, ourTile.mapY-1).GetTileType() != TileType.StepsEnd)
			&& (tileMap.GetTileAt(ourTile.mapX, ourTile.mapY-1).GetTileType() != TileType.Steps)
			&& (tileMap.GetTileAt(ourTile.mapX, ourTile.mapY).GetTileType() != TileType.StepsEnd)
			&& (tileMap.GetTileAt(ourTile.mapX, ourTile.mapY).GetTileType() != TileType.Steps)
		    ) {
				//just simply jump!
				Jump(new Vector2(20.0f, 10));
		}
		else {
			//is it somehow above the floor, or is there an agro jump?
			if (isDangerous (tileMap.GetTileAt(ourTile.mapX + (direction == CharacterDirection.Left ? -1 : 1), ourTile.mapY-1))) {
				// Danger ahead-below with solid ground two tiles ahead, and free space both one
				// ahead one row up and two ahead at body height, gives a flat jump over the
				// hazard.
				if (isObstacle (tileMap.GetTileAt(ourTile.mapX + (direction == CharacterDirection.Left ? -2 : 2), ourTile.mapY-1))) {
					if (isObstacle (tileMap.GetTileAt(ourTile.mapX + (direction == CharacterDirection.Left ? -1 : 1), ourTile.mapY+1)) == false) {
						if (isObstacle (tileMap.GetTileAt(ourTile.mapX + (direction == CharacterDirection.Left ? -2 : 2), ourTile.mapY)) == false) {
							Jump(new Vector2(20.0f, 10));
							return;
						}
					}
				}
			}
			
			// A hazard or missing tile directly ahead at body height gives a steep 7/23 jump.
			if (isDangerous (tileMap.GetTileAt(ourTile.mapX + (direction == CharacterDirection.Left ? -1 : 1), ourTile.mapY))) {
				Jump(new Vector2(7f, 23));
			}
			else if (isObstacle (tileMap.GetTileAt(ourTile.mapX + (direction == CharacterDirection.Left ? -1 : 1), ourTile.mapY))) {
				// A one-tile wall, with free space above the enemy and above the wall, gives 7/23.
				// A two-tile wall with two clear tiles above it gives the higher 7/33.
				if (isObstacle (tileMap.GetTileAt(ourTile.mapX, ourTile.mapY+1)) == false) {
					if (isObstacle (tileMap.GetTileAt(ourTile.mapX + (direction == CharacterDirection.Left ? -1 : 1), ourTile.mapY+1)) == false) {
						Jump(new Vector2(7f, 23));
					}
					else {
						if (isObstacle (tileMap.GetTileAt(ourTile.mapX + (direction == CharacterDirection.Left ? -1 : 1), ourTile.mapY+1))) {
							if (isObstacle (tileMap.GetTileAt(ourTile.mapX + (direction == CharacterDirection.Left ? -1 : 1), ourTile.mapY+2)) == false) {
								if (isObstacle (tileMap.GetTileAt(ourTile.mapX + (direction == CharacterDirection.Left ? -1 : 1), ourTile.mapY+3)) == false) {
									Jump(new Vector2(7f, 33));
								}
							}
						}
					}
				}
			}
		}
	}
	
	void CanJump() {
		if (!IsOnGround) {
			return;	
		}
		
		RaycastHit hit;
		
		// Probes forward 4 units at heights 6 and 10, and picks the jump strength for the lower
		// clear height.
		if (!Physics.Raycast(transform.position + new Vector3(0, 6, 0), direction == CharacterDirection.Left ? Vector3.left : Vector3.right, out hit, 4, mask)) {
			Jump(new Vector2(7,25));
		}
		else if (!Physics.Raycast(transform.position + new Vector3(0, 10, 0), direction == CharacterDirection.Left ? Vector3.left : Vector3.right, out hit, 4, mask)) {
			Jump(new Vector2(7,35));
		}
	}
	
	void Jump(Vector2 strength) {
		// No jump while frozen. On the failed ChanceOfJumping roll the enemy reverses and pauses
		// instead.
		if (myRigidbody.isKinematic) {
			return;
		}
		
		if (Random.value > ChanceOfJumping) {
			direction = (direction == CharacterDirection.Left) ? CharacterDirection.Right : CharacterDirection.Left;
			if (isInSlightStop == false) {
				StartCoroutine("SlightStop");	
			}
			return;
		}
		
		// Sets Jumping and clears IsOnGround, so the per-frame jump checks stop until SenseGround
		// finds floor again.
		myRigidbody.velocity = new Vector3(direction == CharacterDirection.Left ? -strength.x : strength.x, strength.y, 0);
		SetBehaviour(BaddyBehaviour.Jumping);
		IsOnGround = false;
	}
	
	/// <summary>
	/// Same ray as TestWall but a fixed 2 units long, with no stairs or door handling.
	/// </summary>
	protected bool LongTestWall() {
		float testLength = 2f;
		 
		float testFacing = direction == CharacterDirection.Left ? -1 : 1;
		Vector3 testPos = transform.position + new Vector3((me.radius-0.5f) * testFacing, me.height / 2f, 0.0f);
		Vector3 dir = new Vector3(testFacing, 0.0f, 0.0f);
		
		RaycastHit hit;
		if (Physics.Raycast(testPos, dir, out hit, testLength, mask)) {
			if (!hit.collider.isTrigger) {
				return true;	
			}
		}
		else {
			return false;
		}
		
		return false;
	}
	
	void JumpGap() {
		RaycastHit hit;
		
		// If nothing lies within 6 units ahead at 2 units up, it makes a long flat jump.
		if (!Physics.Raycast(transform.position + new Vector3(0, 2, 0), direction == CharacterDirection.Left ? Vector3.left : Vector3.right, out hit, 6, mask)) {
			Jump(new Vector2(20, 10));
		}
	}
}
