/*
 * A ranged attack timed by animation events. DoAttack plays Shoot_01 on track 2 and stores a
 * 40-unit-speed velocity toward the target. The MomentOfAttack event spawns the arrow with that
 * velocity, ignoring collision with the shooter, and EndAttack re-arms canShoot.
 */
using UnityEngine;
using Spine;

public class JetpackAttack : EnemyAttack {
	
	public SkeletonAnimation ourAnim;
	public GameObject Arrow;
	public AngledFOV ourFOV;
	
	Vector3 shootDir;
	bool canShoot = true;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		ourAnim.state.Event += new AnimationState.EventDelegate(EventHandler);
	}
	
	public void EventHandler(Spine.AnimationState state, int trackIndex, Spine.Event e) {
		if (e.Data.Name == "MomentOfAttack") {
			GameObject arrow;
			arrow = Instantiate(Arrow, transform.position, ourFOV.transform.localRotation) as GameObject;
			Physics.IgnoreCollision(arrow.collider, transform.collider);
			arrow.rigidbody.velocity = shootDir;	
			
			AudioController.Play("JetpackBotFireArrow", transform);
		}
		
		if (e.Data.Name == "EndAttack") {
			canShoot = true;
		}
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
	
	public override void DoAttack(GameObject g) {
		if (!canShoot) {
			return;	
		}
		ourAnim.state.SetAnimation(2, "Shoot_01", false);
		
		// Self minus target, normalised and scaled by -40, points at the target. Example: self
		// (0,0,0) and target (3,4,0) give (-0.6,-0.8,0) * -40 = (24,32,0).
		shootDir = transform.position - GetTarget().transform.position;
		shootDir.Normalize();
		shootDir *= -40f;
		
		canShoot = false;
	}
}
