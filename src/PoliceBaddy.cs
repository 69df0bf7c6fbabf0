/*
 * Lets a copter baddy smash through walls. Start aims the copter attack at the player. While the
 * body is visible, each frame looks up the tile under the baddy. If that tile is a wall, it is
 * destroyed by explosion, the camera shakes, the baddy's velocity is zeroed and a crumble effect
 * spawns at the tile.
 */
using UnityEngine;
using Thinksquirrel.Utilities;

public class PoliceBaddy : MonoBehaviour
{
	
	public CopterBaddy copterBaddy;
	public CopterAttack copterAttack;
	
	public GameObject TileCrumbleFX;
	
	public Renderer bodyRenderer;
	
	public Rigidbody myRigidbody;
	
	// Use this for initialization
	void Start ()
	{
		copterAttack.SetTarget(copterBaddy.playerHealth.gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		// Walls are only broken while the body is on screen.
		if (bodyRenderer.isVisible == false)
		{
			return;
		}
		
		Vector2 tilePos = copterBaddy.tileMap.GetMapPosition(transform.position, true);
		DestroySurroundings((int)tilePos.x, (int)tilePos.y);
	}
	
	private void DestroySurroundings(int x, int y)
	{
		
		Tile tile = copterBaddy.tileMap.GetTile(x,y);
		if (tile != null)
		{
			if (tile.GetTileType() == TileType.Wall)
			{
				
				tile.Destroy_Explosion(transform, 5, 1, 1, 1, 1);
				// The sideways shake is -2.5 or 2.5 on z with even odds.
				float cameraSideWaysDir = Random.Range(0f, 1f) < 0.5f ? -2.5f : 2.5f;
				Vector3 cameraWayShake = new Vector3(0,0,cameraSideWaysDir);
				copterBaddy.tileMap.cameraShake.Shake(CameraShake.ShakeType.CameraMatrix, 3, Vector3.one, cameraWayShake, 0.02f, 50f, 0.1f, 1.0f, true, null);
				
				myRigidbody.velocity = Vector3.zero;
				
				Vector3 crumblePos = copterBaddy.tileMap.RealWorldPosition(x,y) + new Vector3(0,0,-0.5f);
				Instantiate(TileCrumbleFX, crumblePos, Quaternion.identity);
			}
		}
	}
}
