/*
 * A flying enemy that hovers a chosen height above the ground beneath it while drifting sideways.
 * It reverses at map edges, on collisions, when its vision ray is short or when no ground is
 * found. Each frame DoMovement retargets desiredPos and eases toward it with SmoothDamp; while
 * hit, it turns kinematic and eases back to the last pre-hit target. flip runs DoFlip, which
 * reverses, hides vision for FOVOffAtEdgesTime and blocks further flips until the enemy is 2 units
 * from the flip point. If it stays near that point for 1.5 s, it drops to hover 1 unit up.
 */
using UnityEngine;
using System.Collections;

public class JetpackBaddy : Baddy {
	
	public LayerMask mask;
	private Vector3 desiredPos;
	private Vector3 moveVel;
	private Vector3 moveVelHit;
	private float ourChosenHeight;
	public AngledFOV ourFOV;
	public ParticleSystem FloorFX;
	public ParticleSystem PackFX;
	public Rigidbody myRigidbody;
	float StuckTimer;
	public string sfxOnDeath;
	bool StartedDeathAnim = false;
	bool inFlip;
	Vector3 oldDesiredPos;
	Vector3 flipPoint;
	
	public float FOVOffAtEdgesTime = 2f;
	
	float initialVisionDistance;
	public SkeletonAnimation ourAnim;
	
	private bool canFlip = true;
	
	// Use this for initialization
	protected override void Start () {
		// The integer overload gives a height from 5 to 14.
		ourChosenHeight = Random.Range(5,15);
		desiredPos = transform.position;
		
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
		DoMovement();
	}
	
	void DoMovement() {
		if (health.isDead) {
			// On death it runs once: it plays the looping dead animation, switches vision off,
			// lets gravity take it, silences audio, removes both particle effects and plays
			// sfxOnDeath if set.
			if (!StartedDeathAnim) {
				ourAnim.state.SetAnimation(0, "Dead_01", true);
				StartedDeathAnim = true;
				ourFOV.Switch(false);
				myRigidbody.useGravity = true;
				myRigidbody.isKinematic = false;
				audio.Stop();
				if (FloorFX != null) {
					Destroy(FloorFX.gameObject);
				}
				if (PackFX != null) {
					Destroy (PackFX.gameObject);
				}
				
				if (sfxOnDeath != string.Empty) {
					AudioController.Play(sfxOnDeath, transform.position, null);
				}
			}
			
			return;
		}
		
		if (health.isDead) {
			return;	
		}
		
		if (!Body.renderer.isVisible) {
			return;	
		}
		
		if (ourTile != null) {
			// Ending up inside a Wall or Indestructible tile kills it.
			if ((ourTile.GetTileType() == TileType.Wall) || (ourTile.GetTileType() == TileType.Indestructible)) {
				health.SetHealth(0f);
			}
		}
		
		if ((canFlip) && (health.isInteractable())) {
			if (ourFOV.renderer.enabled) {
				ourFOV.Switch(true);
			}
		}
		
		RaycastHit hit;

		// Example: with height 8 the ray reaches 13 units, and ground at y 2 gives a target y of
		// 10. With no ground in range it flips.
		if (Physics.Raycast(transform.position, Vector3.down, out hit, ourChosenHeight + 5, mask)) {
			desiredPos = hit.point + new Vector3(0, ourChosenHeight, 0);
			if (FloorFX != null) {
				FloorFX.transform.position = hit.point;	
			}
		}
		else {
			flip();
		}
		
		if (!health.InHitState) {
			if (myRigidbody.isKinematic) {
				myRigidbody.isKinematic = false;
			}
			
			
			// Facing Right subtracts movementSpeed from the current x and Left adds it, so the
			// target always stays one step away.
			if (direction == CharacterDirection.Right) {
				desiredPos.x = transform.position.x - movementSpeed;
			}
			else {
				desiredPos.x = transform.position.x + movementSpeed;
			}
			
			// Uses a 1 s smoothing time, with moveVel carried between frames. moveVelHit is zeroed
			// so a later hit starts its easing from rest.
			transform.position = Vector3.SmoothDamp(transform.position, desiredPos, ref moveVel, 1f);
			oldDesiredPos = desiredPos;
			moveVelHit = Vector3.zero;
		}
		else {
			if (!myRigidbody.isKinematic) {
				myRigidbody.isKinematic = true;
			}
			
			transform.position = Vector3.SmoothDamp(transform.position, oldDesiredPos, ref moveVelHit, 1f);
			desiredPos = oldDesiredPos;
			moveVel = Vector3.zero;
		}
		
		// Example: with size_x 40 the right limit is 128 and the enemy is put back at 127. The
		// left limit of 8 resets it to 9.
		if (transform.position.x < 8) {
			flip();
			transform.position = new Vector3(9, transform.position.y, transform.position.z);
		}
		if (transform.position.x > (tileMap.size_x-8)*4) {
			flip();
			transform.position = new Vector3( (tileMap.size_x-8)*4 -1, transform.position.y, transform.position.z);
		}
		
		if (ourFOV.RayLength < 4f) {
			flip();	
		}
		
		// Flips are re-enabled once the enemy is more than 2 units from flipPoint. Each further
		// 1.5 s spent near it lowers the hover height to 1 and re-aims at the ground up to 40
		// units below.
		if (canFlip == false) {
			if (Vector3.Distance(flipPoint, transform.position) > 2f) {
				canFlip = true;	
				StuckTimer = 0f;
			}
			else {
				StuckTimer += 1f * Time.deltaTime;
				if (StuckTimer >= 1.5f) {
					ourChosenHeight = 1f;
					
					if (Physics.Raycast(transform.position, Vector3.down, out hit, 40f, mask)) {
						desiredPos = hit.point + new Vector3(0, ourChosenHeight, 0);
					}

					StuckTimer = 0f;
				}
			}
		}
	}
	
	public void OnCollisionEnter(Collision other) {
		if (health.isDead) {
			return;
		}
		flip();
	}
	
	private void flip() {
		if ((canFlip) && (!inFlip)) {
			StartCoroutine("DoFlip");
		}
	}
	
	IEnumerator DoFlip() {
		inFlip = true;
		moveVel = Vector3.zero;
		canFlip = false;
		ourFOV.Switch(false);
		
		flipPoint = transform.position;
		if (direction == CharacterDirection.Left) {
			direction = CharacterDirection.Right;	
		}
		else {
			direction = CharacterDirection.Left;
		}
		
		// The new hover height is an integer from 5 to 9.
		ourChosenHeight = Random.Range(5,10);
		yield return new WaitForSeconds(FOVOffAtEdgesTime);
		if (!health.isDead) ourFOV.Switch(true);
		inFlip = false;
	}
}
