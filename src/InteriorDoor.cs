/*
 * An interior door the player toggles with OnAction. It can be slammed open in a direction to
 * damage what it hits, or set by other code through ForceAction. Setup records its tile cell,
 * original scale and level skin. Update destroys it when a tile above or below opens, turns it
 * into a loose physics object once dead, and while it lives keeps collider trigger and layer
 * matching isOpen. beingSlammedOpen blocks actions for two seconds after a slam.
 */
using UnityEngine;
using System.Collections;

public class InteriorDoor : MonoBehaviour {
	
	public bool isOpen;
	
	public Health health;
	
	public SkeletonAnimation ourAnimation;
	public Renderer theRenderer;
	
	Vector3 initialLocalScale;
	public ParticleSystem SlamParticles;
	public DamageZone SmackDamage;
	public Collider ourCollider;
	
	DTileMap tileMap;
	MapObjectSpawner mapo;
	int ourX, ourY;
	
	public Rigidbody ourRigidbody;
	
	bool isFrontDoor;
	
	public bool hasBeenOpened;
	
	// Use this for initialization
	public void Setup(DTileMap t, int x, int y, MapObjectSpawner m)
	{
		initialLocalScale = transform.localScale;
		tileMap = t;
		mapo = m;
		ourX = x;
		ourY = y;
		
		// A door in column 0 is flagged as the front door.
		if (x == 0) isFrontDoor = true;
		
		switch(m.playerData.GetLevel())
		{
		case 1:
			ourAnimation.skeleton.SetSkin("Warehouse");
			break;
		case 2:
			ourAnimation.skeleton.SetSkin("Mansion");
			break;
		case 3:
			ourAnimation.skeleton.SetSkin("Casino");
			break;
		case 4:
			ourAnimation.skeleton.SetSkin("Bank");
			break;
		case 5:
			ourAnimation.skeleton.SetSkin("Police");
			break;
		}
	}
	
	void Update ()
	{
		if (tileMap != null && !health.isDead)
		{
			// Reads rows y-1 and y+1, so the door's cell needs neighbours on both sides; an
			// off-screen door is destroyed at once.
			if (tileMap.map_data[ourX,ourY-1].GetTileType() == TileType.Open
			    || tileMap.map_data[ourX,ourY+1].GetTileType() == TileType.Open)
			{
				health.SetHealth(0f);
				
				if (!ourAnimation.renderer.isVisible)
				{
					Destroy(gameObject);
				}
			}
		}
		
		// isKinematic serves as the flag that runs the death conversion once.
		if (health.isDead && ourRigidbody.isKinematic)
		{
			ourRigidbody.isKinematic = false;
			
			collider.isTrigger = false;
			
			collider.enabled = true;
			
			gameObject.layer = LayerMask.NameToLayer("NoCollPhysicsObject");
			
			transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Random.value<0.5f?-30f:30f));
			
			
			return;
		}
		else if (health.isDead)
		{
			return;
		}
		
		// The collider's own trigger state holds the last applied value, so layer and trigger
		// change once per flip.
		if (isOpen && !ourCollider.isTrigger)
		{
			ourCollider.isTrigger = true;
			gameObject.layer = LayerMask.NameToLayer("OpenDoors");
		}
		
		if (!isOpen && ourCollider.isTrigger)
		{
			ourCollider.isTrigger = false;
			gameObject.layer = LayerMask.NameToLayer("Doors");
		}
	}
	
	bool beingSlammedOpen;
	
	public void OnAction(Transform theUser)
	{
		// A dead door takes itself off the player's sensor instead of acting.
		if (health.isDead)
		{
			mapo.thePlayer.sensor.RemoveFromSensor(gameObject);
			return;
		}
		
		if (beingSlammedOpen) return;
		
		if (!isOpen)
		{
			AudioController.Play("InteriorDoorOpen", transform);
			
			ourAnimation.state.SetAnimation(0, "Opening", false);
		}
		else
		{
			AudioController.Play("InteriorDoorClose", transform);
			
			ourAnimation.state.SetAnimation(0, "Closing", false);
			
			// Closing pushes the user 1.5 units out on the side they stand. A door at x 10 with
			// the user at x 9 gives a = -1.5, so the user moves to x 8.5.
			float a = 1.5f;
			if (transform.position.x > theUser.position.x) a *= -1f;
			
			theUser.position = new Vector3(transform.position.x + a, theUser.position.y, theUser.position.z);
		}
		
		isOpen = !isOpen;
		
		// hasBeenOpened is never cleared here, so it stays true once set.
		if (isOpen) hasBeenOpened = true;
	}
	
	public void SlamOpen(CharacterDirection dir)
	{
		if (isOpen) return;
		if (beingSlammedOpen) return;
		
		beingSlammedOpen = true;
		
		// A leftward slam mirrors the door by negating its current x scale and turns the particles
		// the other way; any other direction restores the scale saved in Setup.
		if (dir == CharacterDirection.Left)
		{
			Vector3 a = transform.localScale;
			a.x *= -1f;
			transform.localScale = a;
			
			SlamParticles.transform.localRotation = Quaternion.Euler(new Vector3(0f, -90f, 90f));
		}
		else
		{
			transform.localScale = initialLocalScale;
			
			SlamParticles.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 90f));
		}
		
		// The coroutine clears beingSlammedOpen after two seconds; until then OnAction and further
		// slams are ignored.
		StartCoroutine("RemoveFromSlam");
		
		AudioController.Play("DoorSlamOpen", transform);
		
		// Plays the slam animation at three times normal speed.
		ourAnimation.state.TimeScale = 3f;
		
		ourAnimation.state.SetAnimation(0, "SlamOpen", false);
		
		Camera.main.GetComponent<BulletTime>().EnterBulletTime(0.05f, 0.01f, 0.001f, 0.05f);
		
		// The damage zone is parented to the door, owned by its health, and set not to hurt the
		// player.
		DamageZone dz = Instantiate(SmackDamage, transform.position, Quaternion.identity) as DamageZone;
		
		dz.transform.parent = transform;
		
		dz.ownerHealth = health;
		
		dz.DamagesPlayer = false;
		
		SlamParticles.Play(true);
		
		isOpen = true;
	}
	
	private IEnumerator RemoveFromSlam()
	{
		yield return new WaitForSeconds(2f);
		beingSlammedOpen = false;
	}
	
	public void ActionHeld()
	{
	}
	
	public void ForceAction(bool open)
	{
		// Sound and animation play only when the state actually changes; unlike OnAction, this
		// does not check health or beingSlammedOpen.
		if (open && !isOpen)
		{
			AudioController.Play("InteriorDoorOpen", transform);
			ourAnimation.state.SetAnimation(0, "Opening", false);
		}
		else if (!open && isOpen)
		{
			AudioController.Play("InteriorDoorClose", transform);
			ourAnimation.state.SetAnimation(0, "Closing", false);
		}
		
		isOpen = open;
	}
}
