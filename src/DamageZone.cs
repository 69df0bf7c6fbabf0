/*
 * Short-lived hit volume that removes itself 0.1 seconds after Start. During that time every
 * overlapping Health that passes its filters is hit with Damage and force, with the parent as
 * attacker. Explosions also blow out windows and start mine countdowns.
 */
using UnityEngine;

public class DamageZone : MonoBehaviour
{
	private float killingOff;
	public float Damage;
	public bool DamagesPlayer = true;
	public float force;
	public float stunTime;
	public Health ownerHealth;
	public bool isExplosion;

	// Use this for initialization
	private void Start()
	{
		killingOff = 0.1f;
	}
	
	// Update is called once per frame
	private void Update()
	{
		if (killingOff > 0f)
		{
			killingOff -= 1f * Time.deltaTime;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	public void OnTriggerStay(Collider other)
	{
		// Objects on the NoCollPhysicsObject layer are skipped, but mines are let through so
		// explosions can trigger them.
		if (other.gameObject.layer == LayerMask.NameToLayer("NoCollPhysicsObject") && !other.gameObject.name.StartsWith("Mine"))
		{
			return;
		}
		if (other.transform != transform.parent)
		{
			if (ownerHealth != null && !ownerHealth.isInteractable() && other.gameObject.CompareTag("Player"))
			{
				return;
			}
			if (other.gameObject.CompareTag("Player") && !DamagesPlayer)
			{
				return;
			}
			Health component = other.GetComponent<Health>();
			if (component != null && !component.isDead)
			{
				if (other.gameObject.CompareTag("Player"))
				{
					AudioController.Play("Punch", transform.position, null);
				}
				// Security stations return here, before the hit and before the window and mine
				// checks.
				if (other.gameObject.name.StartsWith("SecurityStation"))
				{
					return;
				}
				component.DoHit(Damage, transform.parent, this, force);
			}
			if (other.gameObject.name.StartsWith("Window") && isExplosion)
			{
				other.GetComponent<Window>().DoExplosion();
			}
			if (other.gameObject.name.StartsWith("Mine") && isExplosion)
			{
				other.GetComponent<Mine>().StartCountdown();
			}
		}
	}
	
	public void SetDamageRadius(int xreach, int yReach)
	{
		// Needs a BoxCollider; each reach unit is 4 world units, so reach (1, 2) gives a 4 by 8
		// box with its depth kept.
		BoxCollider boxCollider = collider as BoxCollider;
		boxCollider.size = new Vector3(xreach * 4, yReach * 4, boxCollider.size.z);
	}
}
