/*
 * Turns a GoombaBaddy into a shield carrier that faces the player and can only be hurt by
 * explosions while facing them. While it is alive and not hit, it marks its current tile
 * EmptyTurnaround, from Empty or Computer. When it is hit or dead, it resets that tile to Empty.
 */
using UnityEngine;

public class ShieldBot : MonoBehaviour
{
	public GoombaBaddy thisBaddy;
	public Transform myTransform;
	
	public Health ourHealth;
	
	private float flipDelay;
	
	private float flipReset = 1.75f;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (ourHealth.isDead == true)
		{
			if (thisBaddy.ourTile != null)
			{
				if (thisBaddy.ourTile.GetTileType() == TileType.EmptyTurnaround)
				{
					thisBaddy.ourTile.SetTileType(TileType.Empty);
				}
			}
			return;
		}
		
		if (ourHealth.InHitState == true)
		{
			if (thisBaddy.ourTile != null)
			{
				if (thisBaddy.ourTile.GetTileType() == TileType.EmptyTurnaround)
				{
					thisBaddy.ourTile.SetTileType(TileType.Empty);
				}
			}
		}
		else
		{
			if (thisBaddy.ourTile != null)
			{
				if ((thisBaddy.ourTile.GetTileType() == TileType.Empty) || (thisBaddy.ourTile.GetTileType() == TileType.Computer))
				{
					thisBaddy.ourTile.SetTileType(TileType.EmptyTurnaround);
				}
			}
		}
		
		// Flips are limited to one per 1.75s, so after a recent flip the bot can face away from
		// the player. During that time OnlyHurtByExplosion is false and normal damage applies.
		if (flipDelay > 0)
		{
			flipDelay -= 1 * Time.deltaTime;
		}
		
		if (thisBaddy.playerHealth.myTransform.position.x < myTransform.position.x)
		{
			if (flipDelay <= 0)
			{
				thisBaddy.direction = CharacterDirection.Left;
				flipDelay = flipReset;
			}
			
			if (thisBaddy.direction == CharacterDirection.Left)
			{
				ourHealth.OnlyHurtByExplosion = true;
			}
			else
			{
				ourHealth.OnlyHurtByExplosion = false;
			}
		}
		else
		{
			if (flipDelay <= 0)
			{
				thisBaddy.direction = CharacterDirection.Right;
				flipDelay = flipReset;
			}
			
			if (thisBaddy.direction == CharacterDirection.Right)
			{
				ourHealth.OnlyHurtByExplosion = true;
			}
			else
			{
				ourHealth.OnlyHurtByExplosion = false;
			}
		}
	}
}
