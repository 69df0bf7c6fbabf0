/*
 * Animates a shield generator. Start loops the idle and type tracks and mirrors the generator half
 * the time. Once its health reports dead, Update plays the dead animation, starts particles, moves
 * it to a non-colliding layer and turns off light and sound. registeredAsDead makes that happen
 * once. Every collision plays a hit animation on track 2 and spawns a hit effect.
 */
using UnityEngine;

public class LeechShield : MonoBehaviour
{
	public SkeletonAnimation ourAnim;
	public Health ourHealth;
	public Light ourLight;
	
	public ParticleSystem DeadParticles;
	public ParticleSystem BotHit;
	
	bool registeredAsDead;

	// Use this for initialization
	void Start ()
	{
		ourAnim.state.SetAnimation(0, "Idle_01", true);
		ourAnim.state.SetAnimation(1, "Type_01", true);
		
		if (Random.value <= 0.5f)
		{
			ourAnim.transform.localScale = new Vector3(-1, 1, 1);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (ourHealth.isDead == true && registeredAsDead == false)
		{
			registeredAsDead = true;
			ourAnim.state.SetAnimation(1, "Type_01", false);
			ourAnim.state.SetAnimation(0, "Dead_01", true);
			DeadParticles.enableEmission = true;
			gameObject.layer = LayerMask.NameToLayer("NoCollPhysicsObject");
			ourLight.enabled = false;
			audio.Stop();
		}
	}
	
	public void OnCollisionEnter(Collision other)
	{
		ourAnim.state.SetAnimation(2, "Hit_01", false);
		Instantiate(BotHit, transform.position, Quaternion.identity);
	}
}
