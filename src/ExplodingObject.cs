/*
 * Carries out one explosion at this object's position. GoBang takes the given tile map or finds
 * one in the scene, converts the position to a map cell, and destroys a (2·xBang+1) by (2·yBang+1)
 * block of tiles through KillTile when the position lies inside the map's world bounds. It then
 * fires the optional extras in order: spawned effect, camera shake, bullet time, sound, a damage
 * zone sized to the same block, and a noise zone. Last, it can destroy itself.
 */
using UnityEngine;
using Thinksquirrel.Utilities;

public class ExplodingObject : MonoBehaviour {

	private DTileMap tileMap;
	public bool DoesNoise = true;
	public bool ShakeCamera = true;
	public DamageZone damageZone;
	public GameObject noiseZone;
	public GameObject TileExplosionFX;
	public GameObject ExplodeActual;
	public float BulletTimeIfRandomOver = 0.1f;
	public string SoundGroup = "BombExplode";
	public bool DestroyAfter = true;

	public void GoBang(int xBang, int yBang, int DamageAmount, DTileMap t) {

		if (t != null) {
			tileMap = t;
		}
		else {
			tileMap = FindObjectOfType<DTileMap>();
		}

		Vector3 mapPos = (Vector3) tileMap.GetMapPosition(transform.position, true);
		int x = (int) mapPos.x;
		int y = (int) mapPos.y;

		// The bounds count each map cell as 4 world units, with 4 units of slack on both x sides;
		// for example size_x 10 allows x from -4 to 44.
		if (transform.position.x >= -4 && transform.position.x <= (tileMap.size_x*4)+4 &&
		    transform.position.y >= 0 && transform.position.y <= (tileMap.size_y*4)) {

			// For example, xBang 1 and yBang 2 visit 3×5 = 15 cells, and KillTile skips any cell
			// outside the map.
			for (int i = -xBang; i <= xBang; ++i) {
				for (int j = -yBang; j <= yBang; ++j) {
					
					KillTile(x+i, y+j);
					
				}
			}
		}

		if (ExplodeActual != null) {
			Instantiate(ExplodeActual, transform.position, Quaternion.identity);
		}

		if (ShakeCamera) {
			// The camera rolls left or right by 2.5 with equal chance.
			float shakeDir = Random.Range(0, 1f) < 0.5f ? -2.5f : 2.5f;
			Vector3 camRot = new Vector3(0, 0, shakeDir);
			Thinksquirrel.Utilities.CameraShake cameraShake = tileMap.cameraShake;
			cameraShake.Shake(CameraShake.ShakeType.CameraMatrix, 3,  Vector3.one, camRot, 0.02f, 50f, 0.1f, 1f, true, null );
		}
		
		// With the default 0.1, bullet time triggers on about 90% of explosions.
		if (Random.Range(0f, 1f) > BulletTimeIfRandomOver) {			
			tileMap.bulletTime.EnterBulletTime(0.05f, 0.01f, 0.001f, 0.05f);
		}

		if (SoundGroup != string.Empty) {
			AudioController.Play(SoundGroup);
		}


		if (DamageAmount > 0) {
			// The zone sits 2 units lower on z, and its size matches the tile block; for example
			// xBang 1 gives a width of 3.
			DamageZone d = Instantiate(damageZone, new Vector3(transform.position.x, transform.position.y, transform.position.z-2), Quaternion.identity) as DamageZone;
			d.SetDamageRadius((xBang*2)+1, (yBang*2)+1);
			d.Damage = DamageAmount;
		}

		if (DoesNoise) {
			GameObject n = Instantiate(noiseZone, transform.position, Quaternion.identity) as GameObject;
			n.GetComponent<NoiseZone>().Setup(9, this.gameObject, false);
		}

		if (DestroyAfter) {
			Destroy(gameObject);
		}

	}

	void KillTile(int x, int y) {

		// Indices outside 0 to size-1 are ignored.
		if (x < 0 || x > tileMap.size_x-1 || y < 0 || y > tileMap.size_y-1) {
			return;
		}

		Instantiate(TileExplosionFX, tileMap.RealWorldPosition(x, y), Quaternion.identity);
		tileMap.map_data[x, y].Destroy_Explosion(transform, 4, 500, 1000, 25, 30);

	}

}
