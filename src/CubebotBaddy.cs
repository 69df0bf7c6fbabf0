/*
 * Drives a wall-crawling enemy that moves one tile at a time along Wall and Indestructible tiles,
 * keeping a "sticky" side pressed against a surface. Update counts moveCount down and calls Move
 * every moveTime seconds. Move picks the next cell and may rotate the direction and sticky
 * vectors, while Update eases the body toward NextSnapPosition and hits the player if they are
 * near it during the slide. Spine events from the Alarm animation pause the sight check and
 * restart movement. On death the bot either vanishes, if it was never seen, or arms a three-second
 * explosion.
 */
using UnityEngine;
using System.Collections;

public class CubebotBaddy : Baddy {

	private int map_x;
	private int map_y;

	private int player_x;
	private int player_y;

	private float moveTime = 3f;	// how long it takes for this fella to move

	private float moveCount;	// counts down to the next time this fella has to move
	
	/// <summary>
	/// One grid step, always an axis unit vector, (±1,0) or (0,±1), and always perpendicular to
	/// stickySideVector; every turn in Move keeps that pairing.
	/// </summary>
	private Vector2 directionVector;
	private Vector2 stickySideVector;	// not really sticky - this is the vector to the tiles that mean we can continue

	private ObjectDirection stickySide;

	public SkeletonAnimation ourAnim;

	/// <summary>
	/// Current tracks pose, kept within 1..4 by RotateTracks and played as the animation
	/// "TracksPos_N".
	/// </summary>
	int TracksPos = 1;

	/// <summary>
	/// World position of the tile the body eases toward; Update snaps to it exactly once within
	/// 0.05 units.
	/// </summary>
	private Vector3 NextSnapPosition;

	public ExplodingObject explodingObject;

	/// <summary>
	/// Set by RotateTracks after each tile step and cleared by Update once the landing sound and
	/// particles have played.
	/// </summary>
	private bool PlayLandAudio;

	/// <summary>
	/// Latches true the first time Body is on screen; death then explodes rather than just
	/// destroying the object.
	/// </summary>
	private bool HasRendererBeenVisible;

	/// <summary>
	/// True between the "Alarmed" and "EndAlarm" animation events; while set, no new Alarm is
	/// started.
	/// </summary>
	private bool DoingSquish;

	public ParticleSystem landParticles;

	public Rigidbody myRigidbody;

	private Vector3 moveVel = Vector3.zero;

	private bool StartedDeathProcess;

	public LayerMask doorCheckMask;

	protected override void Start() {
		base.Start();

		stickySide = ObjectDirection.Down;
		// Starts on the floor (sticky side down) heading a random way along it.
		directionVector = new Vector2( Random.value > 0.5f ? -1 : 1, 0f );	// go left or right
		stickySideVector = new Vector2( 0f, -1f );

		NextSnapPosition = transform.position;

		// Tracks 2 and 3 loop for the bot's whole life; tracks 0, 1, 4 and 5 are set per move or
		// per alarm.
		ourAnim.state.SetAnimation(2, "EngineRunning", true);
		ourAnim.state.SetAnimation(3, "Steering", true);
		ourAnim.state.Event += new Spine.AnimationState.EventDelegate(EventHandler);
	}

	/// <summary>
	/// "EndAlarm" zeroes moveCount so the bot moves on the next frame instead of waiting out
	/// moveTime.
	/// </summary>
	public void EventHandler( Spine.AnimationState state, int trackIndex, Spine.Event e ) {
		if( e.Data.Name == "Alarmed" ) {
			DoingSquish = true;
			AudioController.Play("CubeBotAlarm", transform.position, null);
		}

		if( e.Data.Name == "EndAlarm" ) {
			moveCount = 0f;
			DoingSquish = false;
		}
	}

	protected override void Update() {
		base.Update();
		
		if( health.isDead == true ) {
			// Runs once: a bot that has been seen falls under gravity on the Character layer and
			// explodes via GoBang.
			if( StartedDeathProcess == false ) {
				if( HasRendererBeenVisible == true ) {
					StartedDeathProcess = true;
					gameObject.layer = LayerMask.NameToLayer("Character");
					StartCoroutine("GoBang");
					myRigidbody.useGravity = true;
				} else {
					// Never seen on screen, so it is removed at once with no explosion.
					Destroy( gameObject );
				}
			}
			return;
		}

		if( HasRendererBeenVisible == false && Body.renderer.isVisible == true ) {
			HasRendererBeenVisible = true;
		}

		// These tile checks use map_x/map_y from the previous frame, since they are refreshed
		// below; a missing tile marks the bot dead.
		if( tileMap.map_data[map_x,map_y] == null ) {
			if( health.isDead == false ) {
				health.isDead = true;
			}

			return;
		}

		if( tileMap.map_data[map_x,map_y].GetTileType() == TileType.Steps ||
		    tileMap.map_data[map_x, map_y].GetTileType() == TileType.StepsEnd ) {
			health.isDead = true;
			return;
		}

		// The map cell is recomputed each frame from the eased position, so mid-slide it can
		// already be the target cell.
		map_x = (int)tileMap.GetMapPosition( transform.position, true ).x;
		map_y = (int)tileMap.GetMapPosition( transform.position, true ).y;

		moveCount -= 1f * Time.deltaTime;

		if( moveCount <= 0f ) {

			// Turn back before reaching the 2-tile margin that the IsAcceptable checks reject;
			// e.g. with size_x 40, heading right at map_x 38 flips to left.
			if( map_x >= tileMap.size_x-2 && directionVector.x == 1f ) {
				directionVector = new Vector2( -1f, directionVector.y );
			}

			if( map_x <= 2 && directionVector.x == -1f ) {
				directionVector = new Vector2( 1f, directionVector.y );
			}

			if( map_y <= 2 && directionVector.y == -1f ) {
				directionVector = new Vector2( directionVector.x, 1f );
			}

			if( map_y >= tileMap.size_y-2 && directionVector.y == 1f ) {
				directionVector = new Vector2( directionVector.x, -1f );
			}

			// Reset before Move, because Move may zero it again so that a turn or reversal is
			// acted on the very next frame.
			moveCount = moveTime;

			Move();

			// Facing on track 4 follows the sign of x; vertical movement leaves the last facing in
			// place.
			if( directionVector.x > 0f ) {
				ourAnim.state.SetAnimation(4, "FaceLeft", false);
			}

			if( directionVector.x < 0f ) {
				ourAnim.state.SetAnimation(4, "FaceRight", false);
			}

		}

		if( Vector3.Distance( transform.position, NextSnapPosition ) > 0.05f ) {
			// smoothTime is 4 × deltaTime, so the slide closes within a few frames; a player
			// within 3 units takes 100 damage with force 20 on every frame of the slide.
			transform.position = Vector3.SmoothDamp( transform.position, NextSnapPosition, ref moveVel, 4f * Time.deltaTime );

			if( Vector3.Distance( playerHealth.transform.position, transform.position ) < 3f ) {
				playerHealth.DoHit(100f, transform, null, 20f);
				AudioController.Play("Squish", transform.position, null);
			}

		} else {
			transform.position = NextSnapPosition;
		}
	

		// Landing effects fire once per move, when within 0.5 units of the target; the particles
		// go 2 units toward the sticky surface, rotated -90 or 90 on side walls and 0 on floor or
		// ceiling.
		if( Vector3.Distance( transform.position, NextSnapPosition ) < 0.5f && PlayLandAudio == true ) {
			AudioController.Play("CubeBot_land", transform.position, null);
			PlayLandAudio = false;

			// move the land particles
			landParticles.transform.position = transform.position + new Vector3( stickySideVector.x * 2f, stickySideVector.y * 2f, 0f);
			landParticles.transform.eulerAngles = new Vector3(0f, 0f, 0f);
			if( stickySideVector.x == -1f ) {
				landParticles.transform.eulerAngles = new Vector3(0f, 0f, -90f);
			}

			if( stickySideVector.x == 1f ) {
				landParticles.transform.eulerAngles = new Vector3(0f, 0f, 90f);
			}

			if( Body.renderer.isVisible ) {
				landParticles.Emit(20);
			}
		}

		// Sight check: the player standing in the cell one step ahead along directionVector, or in
		// the bot's own cell, starts the one-shot Alarm animation on track 5, whose events then
		// set DoingSquish.
		if( playerHealth.isDead == false && DoingSquish == false ) {
			player_x = (int)tileMap.GetMapPosition( playerHealth.transform.position, true ).x;
			player_y = (int)tileMap.GetMapPosition( playerHealth.transform.position, true ).y;

			// can we see him?
			if( directionVector == new Vector2(-1f, 0f) &&
			    player_y == map_y &&
			    player_x == map_x-1) {
				ourAnim.state.SetAnimation(5, "Alarm", false);
			}

			if( directionVector == new Vector2(1f, 0f) &&
			    player_y == map_y &&
			    player_x == map_x+1) {
				ourAnim.state.SetAnimation(5, "Alarm", false);
			}

			if( directionVector == new Vector2(0f, 1f) &&
			    player_y == map_y+1 &&
			    player_x == map_x) {
				ourAnim.state.SetAnimation(5, "Alarm", false);
			}

			if( directionVector == new Vector2(0f, -1f) &&
			    player_y == map_y-1 &&
			    player_x == map_x) {
				ourAnim.state.SetAnimation(5, "Alarm", false);
			}

			if( player_y == map_y &&
			    player_x == map_x ) {
				ourAnim.state.SetAnimation(5, "Alarm", false);
			}
		}
		
		
	}

	/// <summary>
	/// Loops the warning animation for three seconds, then triggers the explosion through
	/// explodingObject.
	/// </summary>
	IEnumerator GoBang() {
		ourAnim.state.SetAnimation(2, "AboutToExplode", true);
		yield return new WaitForSeconds(3f);

		explodingObject.GoBang(1, 2, 100, tileMap);
	}

	/// <summary>
	/// Only Wall or Indestructible tiles count, and only with x from 2 to size_x-2 and y from 2 to
	/// size_y-2 inclusive.
	/// </summary>
	bool IsAcceptableStickySurface(int x, int y) {
		if( x < 2 || x > tileMap.size_x-2 || y < 2 || y > tileMap.size_y-2 ) {
			return false;
		}

		TileType tType = tileMap.GetTileAt(x,y).GetTileType();
		if( tType == TileType.Wall || tType == TileType.Indestructible ) {
			return true;
		}

		return false;

	}
	
	/// <summary>
	/// Open tile types, within the same margin as IsAcceptableStickySurface, can be entered;
	/// interior doors need the extra check below.
	/// </summary>
	bool IsAcceptableMoveToType(int x, int y) {
		
		if( x < 2 || x > tileMap.size_x-2 || y < 2 || y > tileMap.size_y-2 ) {
			return false;
		}

		TileType tType = tileMap.GetTileAt(x,y).GetTileType();
		if( tType == TileType.Nothing || tType == TileType.ExteriorEmpty || tType == TileType.Computer
		   	|| tType == TileType.DevilsBasilisk || tType == TileType.SecurityStation ) {
			return true;
		}

		if( tType == TileType.InteriorDoor ) {
			RaycastHit hit;
			
			// A door cell is passable only if a 5-unit ray from the bot along directionVector hits
			// an InteriorDoor that is open.
			if( Physics.Raycast(transform.position, directionVector, out hit, 5f, doorCheckMask ) == true ) {
				InteriorDoor id = hit.collider.transform.GetComponent<InteriorDoor>();

				if( id != null && id.isOpen == true ) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Steps the pose by amount, up or down according to how direction and sticky side pair up,
	/// wrapping within 1..4; e.g. moving right (1,0) on a floor (0,-1) adds 1, so 4 becomes 5 and
	/// wraps to 1, while 1 minus 1 wraps to 5-1 = 4.
	/// </summary>
	void RotateTracks(int amount) {

		PlayLandAudio = true;

		if( directionVector.x < 0f) {
			if( stickySideVector.y > 0f ) {
				TracksPos += amount;
			} else {
				TracksPos -= amount;
			}
		}

		if( directionVector.x > 0f) {
			if( stickySideVector.y < 0f ) {
				TracksPos += amount;
			} else {
				TracksPos -= amount;
			}
		}
		
		if( directionVector.y > 0f) {
			if( stickySideVector.x > 0f ) {
				TracksPos += amount;
			} else {
				TracksPos -= amount;
			}
		}
		
		if( directionVector.y < 0f) {
			if( stickySideVector.x < 0f ) {
				TracksPos += amount;
			} else {
				TracksPos -= amount;
			}
		}
		
		if( TracksPos > 4 ) {
			TracksPos = amount;	// this is so horrible... :(
		}
		
		if( TracksPos < 1 ) {
			TracksPos = 5 - amount;	// this is so horrible... :(
		}

		ourAnim.state.SetAnimation(1, "TracksPos_" + TracksPos, true);
	}

	/// <summary>
	/// Chooses one of four outcomes from the cell ahead and the cells beside it: continue along the
	/// surface, wrap round an outer corner, climb an inner corner, or reverse.
	/// </summary>
	void Move() {

		// Continue straight when the cell ahead is open and the cell ahead on the sticky side is a
		// surface to hold on to.
		if( IsAcceptableMoveToType( map_x + (int)directionVector.x, map_y + (int)directionVector.y ) ) {
			// it's an acceptable movement location - check if attached

			if( IsAcceptableStickySurface( map_x + (int)directionVector.x + (int)stickySideVector.x, map_y + (int)directionVector.y + (int)stickySideVector.y ) == true ) {
				
				NextSnapPosition = tileMap.RealWorldPosition( map_x + (int)directionVector.x, (int)directionVector.y + map_y );

				// The animation name follows the sticky side, e.g. a floor (0,-1) gives
				// "Move_stickyBottom".
				string dir = "Bottom";
				if( stickySideVector.y > 0f ) {
					dir = "Top";
				}

				if( stickySideVector.x > 0f ) {
					dir = "Right";
				}

				if( stickySideVector.x < 0f ) {
					dir = "Left";
				}

				string anim = "Move_sticky"+dir;
				ourAnim.state.SetAnimation( 0, anim, false );
				
				RotateTracks( 1 );
			
			} else if( IsAcceptableStickySurface(map_x + (int)stickySideVector.x, map_y + (int)stickySideVector.y) == true &&
			   	IsAcceptableMoveToType( map_x + (int)directionVector.x + (int)stickySideVector.x, map_y + (int)directionVector.y + (int)stickySideVector.y ) == true ) {
				
				// Outer corner: the surface ends ahead but the bot stands on one, so it moves
				// diagonally to the cell ahead on the sticky side and turns; e.g. right (1,0) on a
				// floor (0,-1) moves to (x+1, y-1), then sticks left (-1,0) and heads down (0,-1),
				// hugging the side of the same wall.
				NextSnapPosition = tileMap.RealWorldPosition( map_x + (int)directionVector.x + (int)stickySideVector.x, map_y + (int)directionVector.y + (int)stickySideVector.y );
				
				string dir = "DownRight";
				if( stickySideVector.y > 0f && directionVector.x < 0f) {
					dir = "DownLeft";
				}

				if( stickySideVector.x > 0f && directionVector.y > 0f) {
					dir = "UpRight";
				}

				if( stickySideVector.x < 0f && directionVector.y > 0f) {
					dir = "UpLeft";
				}

				// Called before the vectors swap, so the pose step uses the pre-turn pairing.
				RotateTracks( 1 );
				
				Vector2 oldStickySideVector = stickySideVector;
				stickySideVector = new Vector2( directionVector.x * -1f, directionVector.y * -1f );

				directionVector = new Vector2( oldStickySideVector.x, oldStickySideVector.y );
				
			} else {
				// Neither continuing nor wrapping is possible: reverse and try again on the next
				// frame.
				directionVector = new Vector2( directionVector.x * -1f, directionVector.y * -1f );
				moveCount = 0f;
			}


		} else {
			// nothing there AND there's no continued stickysurface - walk the other way
			if( IsAcceptableStickySurface(map_x + (int)directionVector.x, map_y + (int)directionVector.y) == true ) {
				
				// Inner corner: the cell ahead is a wall, so the bot climbs it; e.g. right (1,0)
				// on a floor (0,-1) becomes sticky (1,0) heading up (0,1). No tile is entered now,
				// and moveCount 0 takes the step next frame.
				Vector2 oldStickySideVector = stickySideVector;
				
				stickySideVector = directionVector;
				directionVector = new Vector2( (int)oldStickySideVector.x * -1, (int)oldStickySideVector.y * -1 );
				
				moveCount = 0f;
				
			} else {
				// Blocked ahead with no wall to climb: reverse.
				directionVector = new Vector2( directionVector.x * -1f, directionVector.y * -1f );
				
				moveCount = 0f;
			}
		}

		
	}
}
