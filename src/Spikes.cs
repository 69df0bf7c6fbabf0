/*
 * Spikes. Setup links the spikes to their tile and the tile below, and picks level-specific
 * sprites when a back sprite exists. Each frame they take a killing hit if either tile is in an
 * explosion. Once dead, unless DangerousIfDead is set, they stop colliding, hide and clear their
 * tile. Trigger entries hurt characters or the player landing on them from above.
 */
using UnityEngine;

public class Spikes : MonoBehaviour 
{
	public bool DangerousIfDead;
	public Health health;
	private DTileMap tileMap;
	private int ourX;
	private int ourY;
	
	public Tile ourTile;
	public Tile attachedToTile;
	public tk2dSprite spikesFront;
	public tk2dSprite spikesBack;
	public bool onlyHurtPlayer;
	public bool walkIntoPrevention = true;

	public void Setup(DTileMap t, int x, int y)
	{
		tileMap = t;
		
		if(spikesBack != null)
		{
			ourTile = tileMap.GetTileAt (x,y);
			// The spikes rest on the tile one row down, so its explosion also kills them.
			attachedToTile = tileMap.GetTileAt (x,y-1);
	
			string spriteStr = "spikes_front";
			spriteStr += "_" + tileMap.playerData.GetLevel();
			spikesFront.SetSprite(spriteStr);
			
			spriteStr = "spikes_back";
			spriteStr += "_" + tileMap.playerData.GetLevel();
			spikesBack.SetSprite(spriteStr);
		}
	}

	void Update () 
	{
		TileExplosionTest();

		// Checking collider.enabled makes this shutdown run only once.
		if(!DangerousIfDead && health.isDead && collider.enabled)
		{
			collider.enabled = false;
			if(renderer != null)
				renderer.enabled = false;

			if(spikesBack != null)
				ourTile.SetTileType(TileType.Empty);
		}
	}

	void TileExplosionTest()
	{
		if(tileMap == null)
			return;

		if(ourTile == null)
			return;

		// The isDead check stops the hit repeating on each frame the tile stays in the explosion.
		if(ourTile.inExplosion && health.isDead == false)
		{	
			health.DoHit(100,null, null, 20);
			if(spikesBack != null)
				ourTile.SetTileType(TileType.Empty);

		}

		if(attachedToTile != null)
		{
			if(attachedToTile.inExplosion && health.isDead == false)
			{
				health.DoHit(100,null, null, 20);
				if(spikesBack != null)
					ourTile.SetTileType(TileType.Empty);
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(walkIntoPrevention)
		{
			if(other.transform.position.y < transform.position.y) // Prevent us stabbing Gooby when he walks into it straight on
				return;
		}

		if(other.gameObject.layer == LayerMask.NameToLayer("Character") || other.tag == "Player")
		{
			Health health = other.transform.GetComponent<Health>();
			if(health == null)
				return;	

			if(!health.isInteractable())
				return;

			if(other.rigidbody == null)
				return;

			// Only bodies moving downward are hurt; rising or resting ones pass through unharmed.
			if(other.rigidbody.velocity.y >= 0)
				return;

			if((onlyHurtPlayer) && other.gameObject.name.StartsWith("Player") == false)
				return;

			if(other.gameObject.CompareTag ("Player")) // i.e. if PLAYER
			{
				AudioController.Play ("Stab", transform.position);
			}

			if(other.tag == "Player")
			{
				if(tileMap != null)
				{
					// The player is spared while grounded or on a slope, so only an airborne
					// landing hurts.
					if(tileMap.mapObjectSpawner.thePlayer.IsOnGround || tileMap.mapObjectSpawner.thePlayer.IsOnSlope)
						return;
				}			
			}

			health.DoHit(100, transform, null, 5);
		}

	}
}
