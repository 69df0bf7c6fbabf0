/*
 * An exterior door that opens by hacking or is forced open or shut, and falls over as a physics
 * object when its health reaches zero. Setup gives it its tile-map cell and picks a skin by level.
 * Update kills the door once the tile above or below becomes open. While the door lives, Update
 * swaps layer and trigger state whenever isOpen changes.
 */
using UnityEngine;

public class ExteriorDoor : MonoBehaviour {
	
	public bool isOpen;
	
	public Health ourHealth;
	
	public SkeletonAnimation ourAnimation;
	public Renderer theRenderer;
	
	DTileMap tileMap;
	MapObjectSpawner mapo;
	int ourX, ourY;
	
	public Rigidbody ourRigidbody;
	
	public HackableObject ourHackComponent;
	
	bool wasOpen;
	
	public void Setup(DTileMap t, int x, int y, MapObjectSpawner m)
	{
		tileMap = t;
		ourX = x;
		ourY = y;
		mapo = m;
		
		switch(m.playerData.GetLevel())
		{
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
		if (tileMap != null && !ourHealth.isDead)
		{
			// Reads rows y-1 and y+1, so the door's cell needs neighbours on both sides in
			// map_data; an off-screen door is destroyed outright.
			if (tileMap.map_data[ourX,ourY-1].GetTileType() == TileType.Open
			    || tileMap.map_data[ourX,ourY+1].GetTileType() == TileType.Open)
			{
				ourHealth.SetHealth(0f);
				
				if (!ourAnimation.renderer.isVisible)
				{
					Destroy(gameObject);
				}
			}
		}
		
		// isKinematic serves as the flag that runs this death conversion once; later frames just
		// return.
		if (ourHealth.isDead && ourRigidbody.isKinematic)
		{
			ourRigidbody.isKinematic = false;
			
			collider.isTrigger = false;
			
			collider.enabled = true;
			
			gameObject.layer = LayerMask.NameToLayer("NoCollPhysicsObject");
			
			transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Random.value<0.5f?-30f:30f));

			ourHackComponent.isActive = false;
			
			return;
		}
		else if (ourHealth.isDead)
		{
			return;
		}
		
		// Comparing with last frame's value makes the layer and trigger change only on the frame
		// isOpen flips, whether hack or ForceAction set it.
		if (isOpen && !wasOpen)
		{
			gameObject.layer = LayerMask.NameToLayer("OpenDoors");
			collider.isTrigger = true;
		}
		if (!isOpen && wasOpen)
		{
			gameObject.layer = LayerMask.NameToLayer("Doors");
			collider.isTrigger = false;
		}
		
		wasOpen = isOpen;
	}
	
	public void OnHackComplete()
	{
		ourAnimation.state.SetAnimation(0, "Opening", false);
		
		isOpen = true;
		AudioController.Play("ExteriorDoorOpen", transform, 1f, 0f, 0f);
	}
	
	public void ForceAction(bool open)
	{
		if (ourHealth.isDead) return;
		
		if (open && !isOpen)
		{
			AudioController.Play("ExteriorDoorOpen", transform);
			ourAnimation.state.SetAnimation(0, "Opening", false);
		}
		
		if (!open && isOpen)
		{
			AudioController.Play("ExteriorDoorOpen", transform);
			ourAnimation.state.SetAnimation(0, "Closing", false);
			// Closing re-arms the hack component so the door can be hacked open again.
			ourHackComponent.ResetAsHackable();
		}
		
		isOpen = open;
	}
}
