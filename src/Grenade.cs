/*
 * A thrown grenade. Start sets its velocity with x mirrored by the parent's x scale, or its own
 * scale when it has no parent. Fuse flashes after 3 seconds and explodes 2 seconds later. Update
 * loops the explode animation once the body comes to rest. Every collision plays a bump animation,
 * with sound and sparks only above 12 units of relative speed.
 */
using UnityEngine;
using System.Collections;

public class Grenade : MonoBehaviour 
{
	public Vector3 velocity;
	public ExplodingObject ourExplodingObject;
	public SkeletonAnimation ourAnim;
	public ParticleSystem impactFX;
	public ParticleSystem smokeFX;
	public AudioSource ourAudio;
	private bool goingCrazy;
	public bool GetVelFromLocalScale = true;
	public int explodeX = 1;
	public int explodeY = 1;

	void Start ()
	{
		if(GetVelFromLocalScale)
		{
			if(transform.parent != null)
				rigidbody.velocity = new Vector3(velocity.x * transform.parent.localScale.x, velocity.y,velocity.z);
			else
				rigidbody.velocity = new Vector3(velocity.x * transform.localScale.x, velocity.y,velocity.z);
		}

		StartCoroutine("Fuse");
	}
	
	void Update ()
	{
		if(!goingCrazy && rigidbody.IsSleeping ())
		{
			ourAnim.state.SetAnimation(2, "Explode_01",true);
			goingCrazy = true;
		}
	}

	IEnumerator Fuse()
	{
		yield return new WaitForSeconds(3);
		ourAnim.state.SetAnimation(2, "Flash",true);
		smokeFX.enableEmission = false;
		yield return new WaitForSeconds(2);
		ourExplodingObject.GoBang(explodeX,explodeY,100, null);
	}

	public void OnCollisionEnter(Collision other)
	{
		if(other.relativeVelocity.magnitude > 12)
		{
			ourAudio.Play ();
			impactFX.Emit (20);
		}

		ourAnim.state.SetAnimation(1, "Collide",false);

	}
}
