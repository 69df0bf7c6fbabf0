using UnityEngine;

public class EnemyAttack : MonoBehaviour {

	public Baddy thisBaddy;

	protected GameObject Target;

	public Health TargetHealth;

	public float AttackingCooldown = 2f;	// The time you must wait before you can attack the player again

	public float Attacking;	// How many seconds until the attack has concluded

	public float pauseBeforeAttackTime = 0.5f;	// how long the baddy waits after he starts his anim before he hits
 
	public Vector3 AttackOffset;

	public LayerMask attackMask;

	public Light attackLight;

	public Health ourHealth;

	public int friendlyAttacksRemaining = 2;

	public bool ShouldStopAttackCoroutine;

	// Use this for initialization
	protected virtual void Start () {
	
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		if( thisBaddy.RendererHasBeenVisible == false ) {
			return;
		}

		if( Attacking > 0f ) {
			Attacking -= Time.deltaTime;
		}

		if( thisBaddy.GetBehaviour() == BaddyBehaviour.Attacking && GetTarget() != null ) {
			if( thisBaddy.direction == CharacterDirection.Right ) {
				if( GetTarget().transform.position.x < transform.position.x ) {
					thisBaddy.direction = CharacterDirection.Left;
				}
			}

			if( thisBaddy.direction == CharacterDirection.Left ) {
				if( GetTarget().transform.position.x > transform.position.x ) {
					thisBaddy.direction = CharacterDirection.Right;
				}
			}
		}

		// if we're dead or not active, stop spotting the player
		if( thisBaddy.health.isInteractable() == false ) {
			StopCoroutine("DoSpotPlayer");
		}
	}

	public virtual void DoAttack( GameObject target ) {
		Target = target;
	}

	public virtual void MomentOfAttack() {
		if( thisBaddy.friendly == true ) {
			friendlyAttacksRemaining --;
		}
	}

	public void ToggleLight( bool on ) {
		attackLight.enabled = on;
	}

	public GameObject GetTarget() {
		return Target;
	}

	public void SetTarget( GameObject g ) {
		Target = g;
	}

	public void ResetAttack() {
		ShouldStopAttackCoroutine = true;
		Attacking = 0f;
	}

	public virtual void EndAttack() {
		if( Target == null ) {
			ResetAttack();
		}
	}
}
