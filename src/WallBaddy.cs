/*
 * Enemy that crawls up and down a wall: once its renderer has been seen, Update patrols while it
 * is alive and not stunned. Each patrol step casts a short ray along the crawl to detect a
 * blocking wall and a longer slanted ray to find wall surface; a wall or a missing surface
 * reverses the crawl direction, flips the sprite vertically and holds the body kinematic for
 * stopAtEdgeTime. On death gravity turns on and the layer changes so the body falls. AttachToWall
 * snaps it onto a surface behind it.
 */
using UnityEngine;
using System.Collections;

public class WallBaddy : Baddy {

	CapsuleCollider me;
	public LayerMask mask;

	CrawlDirection crawlDirection;

	public Rigidbody myRigidbody;

	public float stopAtEdgeTime = 0.6f;

	protected override void Start() {

		base.Start();
			
		SetBehaviour(BaddyBehaviour.Walking);

		me = collider as CapsuleCollider;
	}

	protected override void Update() {

		// Does nothing, base update included, until the renderer is first visible.
		if(!RendererHasBeenVisible) {
			if(ourRenderer.isVisible)
				RendererHasBeenVisible = true;
			return;
		}

		base.Update();

		if(health.isDead == true && myRigidbody.useGravity == false) {
			myRigidbody.useGravity = true;
			gameObject.layer = LayerMask.NameToLayer("NoCollPhysicsObject");
		}

		if(!health.InHitState && !health.isDead) {
			// Do Walking if we're walking about
			if(GetBehaviour() == BaddyBehaviour.Walking || GetBehaviour() == BaddyBehaviour.Running) {
				Patrol();	
			}
		}
	}

	void Patrol() {
	
		// Test if we've gone into a wall
		if(TestWall()) {
			ChangeDirection();
		}
	
		// Test for the ground
		if(TestGround()) {
			Move();
		}
		// If no ground, switch directions
		else {

			ChangeDirection();
	
		}
	}

	void Move() {

		if(GetBehaviour() == BaddyBehaviour.Stopped)
			return;

		if(myRigidbody.isKinematic) {
			return;
		}

		float xMove = crawlDirection == CrawlDirection.Up ? movementSpeed : -movementSpeed;
		// Velocity is purely vertical: Up crawls at +movementSpeed, Down at -movementSpeed.
		myRigidbody.velocity = new Vector3(0f, xMove, 0f);
	}

	bool TestGround() {
		float distance = 5f;

		float dir = (crawlDirection == CrawlDirection.Up ? 1 : -1);
		// The ray starts one unit to the facing side at the capsule end in the crawl direction and
		// aims opposite the facing side, tilted along the crawl, up to 5 units.
		Vector3 pos = transform.position + new Vector3(direction == CharacterDirection.Left ? -1 : 1, me.height/2f * dir, 0f);
		Vector3 target = new Vector3(direction == CharacterDirection.Left ? distance : -distance, dir, 0f);
		
		RaycastHit hit;
	
		// No hit means no surface ahead; hazards and window objects count as no ground, while a
		// trigger hit still counts as ground.
		if(Physics.Raycast(pos, target, out hit, distance, mask)) {

			if(hit.collider.gameObject.CompareTag("Hazard")) {
				return false;
			}
			if(hit.collider.gameObject.name.StartsWith("Window")) {
				return false;
			}
			if(hit.collider.isTrigger == false)
				return true;
		}
		else {
			return false;
		}

		return true;
	}

	bool TestWall() {

		float distance = 1f;

		float dir = (crawlDirection == CrawlDirection.Up ? 1 : -1);
		Vector3 pos = transform.position + new Vector3(direction == CharacterDirection.Left ? -1 : 1, me.height/2f * dir, 0f);
		Vector3 target = new Vector3(0f, dir, 0f);
	
		RaycastHit hit;
	
		if(Physics.Raycast(pos, target, out hit, distance, mask)) {

			// Only solid colliders within one unit along the crawl count as a wall.
			if(hit.collider.isTrigger == false)
				return true;
		}
		else {
			return false;
		}

		return false;
	}

	void ChangeDirection() {

		// Velocity is zeroed before turning; the coroutine then holds the body in place.
		myRigidbody.isKinematic = false;

		myRigidbody.velocity = new Vector3(0f, 0f, 0f);

		// Crawling down (Spinal Head upwards)
		if(crawlDirection == WallBaddy.CrawlDirection.Up) {
			ourRenderer.transform.localScale = new Vector3(ourRenderer.transform.localScale.x, -1f, 1f);
			crawlDirection = CrawlDirection.Down;
		}
		// Crawling Up (Spinal Head downwards)
		else {
			crawlDirection = CrawlDirection.Up;
			ourRenderer.transform.localScale = new Vector3(ourRenderer.transform.localScale.x, 1f, 1f);
		}

		StartCoroutine("StopForASecThenPatrol");
	}

	IEnumerator StopForASecThenPatrol() {

		myRigidbody.isKinematic = true;

		Stop();
		SetBehaviour(BaddyBehaviour.Stopped);

		// Waits one frame before the pause timer starts.
		yield return null;
		yield return new WaitForSeconds(stopAtEdgeTime);

		myRigidbody.isKinematic = false;
		SetBehaviour(BaddyBehaviour.Walking);
	}

	public void AttachToWall() {

		// Raycast behind us and move to that point
		Vector3 backDir = direction == CharacterDirection.Left ? Vector3.right : Vector3.left;
		RaycastHit hit;
		if(Physics.Raycast(transform.position, backDir, out hit, 4f, mask)) {
			transform.position = hit.point; 
		}

		// Facing left mirrors the sprite horizontally; facing right leaves the scale untouched.
		if(direction == CharacterDirection.Left)
			ourRenderer.transform.localScale = new Vector3(-1f, ourRenderer.transform.localScale.y, 1f);
	}

	public enum CrawlDirection {
		Up,
		Down
	}
}
