/*
 * An enemy that hops on a timer and kills both itself and the player on close, unobstructed
 * contact. Once first seen, DoJumping plays a pre-jump animation every 3 s. DoJump launches a hop
 * unless a map edge, spikes or turnaround tile ahead makes it reverse instead, and a low collision
 * while jumping restores the idle animation.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class HopperBaddy : Baddy {

	public SkeletonAnimation ourAnim;
	bool jumping;
	public GameObject KillFX;
	public EnemyAttack attack;
	public Rigidbody myRigidbody;
	bool localDeadCheck;
	
	public LayerMask lineOfSightMask;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		// IsOnGround is forced true here, and nothing in this class changes it.
		IsOnGround = true;
	}
	
	// Update is called once per frame
	protected override void Update () {
		// Death cleanup runs once, guarded by localDeadCheck: it stops the jump loop, plays the
		// dead animation and drops the target.
		if (health.isDead){
			if (!localDeadCheck) {
				StopCoroutine("DoJumping");
				ourAnim.state.SetAnimation(0, "Dead_01", false);
				attack.SetTarget(null);
				localDeadCheck = true;
			}
			
			return;
		}
		
		if (!health.isInteractable()) {
			return;	
		}
		
		// The jump loop and targeting of the Player-tagged object start only the first time the
		// animation renderer becomes visible.
		if (!RendererHasBeenVisible) {
			if (ourAnim.renderer.isVisible) {
				StartCoroutine("DoJumping");
				attack.SetTarget(GameObject.FindGameObjectWithTag("Player"));
				RendererHasBeenVisible = true;
			}
			return;
		}
		
		if (attack.GetTarget() != null) {
			if (Vector3.Distance(transform.position, attack.GetTarget().transform.position) <= 2f) {
				
				if (health.isDead) {
					return;	
				}
				
				if (!localDeadCheck) {
					// Within 2 units, and with no lineOfSightMask collider between just above its
					// own pivot and 1 unit above the target, it hits the target with 100 and then
					// itself with 100, spawns KillFX and stops hopping.
					if (!Physics.Linecast(transform.position + new Vector3(0f, 0.1f, 0f), attack.GetTarget().transform.position + new Vector3(0f, 1f, 0f), lineOfSightMask)) {
						attack.GetTarget().transform.GetComponent<Health>().DoHit( 100, transform, null, 20 );
						health.DoHit(100, transform, null, 0);
						
						Instantiate(KillFX, transform.position, Quaternion.identity);
						
						StopCoroutine("DoJumping");
					}
				}
			}
		}
		
		base.Update();
	}
	
	IEnumerator DoJumping() {
		while(true) {
			if (health.isInteractable()) {
				ourAnim.state.SetAnimation(0, "PreJump_01", false);
			}

			yield return new WaitForSeconds(3f);	
		}
	}
	
	public override void DoJump() {
		rigidbody.WakeUp();
		
		// Reverses within 20 units of either edge, the right edge taken as size_x*4. Example:
		// size_x 50 gives a right limit of 180.
		if ((transform.position.x < 20) && (direction == CharacterDirection.Left)) {
			ChangeDirection();
			return;
		}
		else {
			if ((transform.position.x > (tileMap.size_x*4)-20) && (direction == CharacterDirection.Right)) {
				ChangeDirection();
				return;
			}
		}
		
		//if there is nothing below us and we are at the bounds of a tile
		if (ourTile != null) {
			// Spikes or EmptyTurnaround one tile ahead in the row below, or EmptyTurnaround two
			// tiles ahead, cause a reversal instead of a jump.
			Tile t = tileMap.GetTile(ourTile.mapX + (direction == CharacterDirection.Right ? 1 : -1), ourTile.mapY - 1);

			//test spikes
			if (t != null) {
				if (t.GetTileType() == TileType.Spikes) {
					ChangeDirection();
					return;
				}
			}
			
			if ((t != null) && (t.GetTileType() == TileType.EmptyTurnaround)) {
				ChangeDirection();
				return;
			}
			
			t = tileMap.GetTile(ourTile.mapX + (direction == CharacterDirection.Right ? 2 : -2), ourTile.mapY - 1);
			if ((t != null) && (t.GetTileType() == TileType.EmptyTurnaround)) {
				ChangeDirection();
				return;
			}
		}
		
		ourAnim.state.SetAnimation(0, "Jump_01", false);
		
		// Launches at 5 sideways and 20 up. The jumping flag lets OnCollisionEnter restore the
		// idle animation on landing.
		myRigidbody.velocity = new Vector3((direction == CharacterDirection.Left ? -5 : 5), 20, 0);
		jumping = true;
	}
	
	public void OnCollisionEnter(Collision other) {
		// Only the first contact point is checked. A contact more than 0.5 above the pivot
		// reverses direction, and a lower one ends a jump.
		if (other.contacts[0].point.y > transform.position.y + 0.5f) {
			ChangeDirection();	
		}
		else {
			if ((jumping) && (!health.isDead)) {
				ourAnim.state.SetAnimation(0, "Idle_01", true);
				jumping = false;
			}
		}
	}
	
	public void ChangeDirection() {
		if (direction == CharacterDirection.Left) {
			direction = CharacterDirection.Right;	
		}
		else {
			direction = CharacterDirection.Left;
		}
	}
}
