/*
 * A box trigger for a laser that calls the laser's DoKill on any character or player entering it,
 * but only while the laser is on, visible and not dead.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour {

	BoxCollider coll;
	public Laser l;
	
	// Use this for initialization
	void Start () {
		coll = collider as BoxCollider;
	}
	
	public void Setup(float height)
	{
		coll.size = new Vector3(coll.size.x, height, coll.size.z);
		coll.center = new Vector3(0f, height / 2f, 0f);
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (!l.isOn) return;
		
		if (!l.theSprite.renderer.isVisible) return;
		
		if (l.health.isDead) return;
		
		if (other.gameObject.layer == LayerMask.NameToLayer("Character") || other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			l.DoKill(other);
		}
	}
}
