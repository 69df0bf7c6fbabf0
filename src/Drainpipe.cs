/*
 * Builds a drainpipe downward from its own position on a tile map and drives its water spurt
 * particles. DoDrainpipe stacks a middle piece 4 units lower for each tile below that, together
 * with the tile under it, is ExteriorEmpty and has a wall, indestructible or window tile on the
 * given side. It then caps the run with a bottom piece, and a pipe left with only that one piece
 * is destroyed. StartWater stores the side and rain manager and turns on that side's spurt during
 * heavy rain.
 */
using UnityEngine;

public class Drainpipe : MonoBehaviour {

    public tk2dSprite theSprite;
    public ParticleSystem leftSpurt;
    public ParticleSystem rightSpurt;

    RainManager rainManager;
    int ourX, ourY;
    DTileMap tileMap;
    Tile ourTile;

    public tk2dBaseSprite DrainPipePart;

    int ourSide;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Looks one column over in direction side, so side is expected to be -1 or 1 and x + side must
    /// lie inside map_data.
    /// </summary>
    bool hasRigidSide(DTileMap tileMap, int x, int y, int side) {
        if (tileMap.map_data[x + side, y].GetTileType() == TileType.Wall || 
        tileMap.map_data[x + side, y].GetTileType() == TileType.Indestructible ||
        tileMap.map_data[x + side, y].GetTileType() == TileType.Window
        )
        {
            return true;
        }
        return false;
    }

    // detect if it collides with anything beneath it
    public void DoDrainpipe(DTileMap tileMap, int x, int y, int side) {
        int drainPipeLengthHit = 0;
        for (int i = 1; i < tileMap.size_y; i++) {
            // The y - i - 1 > 0 test keeps both row lookups above row 0 before they are made.
            if (y - i - 1 > 0 && tileMap.map_data[x, y - i].GetTileType() == TileType.ExteriorEmpty && tileMap.map_data[x, y - i - 1].GetTileType() == TileType.ExteriorEmpty && hasRigidSide(tileMap,x,y-i,side)) {
                tk2dBaseSprite newPart = Instantiate( DrainPipePart, transform.position - new Vector3( 0,i * 4 ,0), Quaternion.identity ) as tk2dBaseSprite;
                newPart.SetSprite( "drainpipe_middle_"+Random.Range(1,5) );
                // A scale x of -1 mirrors the piece horizontally for the left side.
                newPart.transform.localScale = new Vector3( side, 1, 1 );
                newPart.transform.SetParent(transform);
                drainPipeLengthHit++;
            }
            else {                
                tk2dBaseSprite newPart = Instantiate( DrainPipePart, transform.position - new Vector3( 0,i * 4 ,0), Quaternion.identity ) as tk2dBaseSprite;
                newPart.SetSprite( "drainpipe_bottom_1" );
                newPart.transform.localScale = new Vector3( side, 1, 1 );
                newPart.transform.SetParent(transform);
                drainPipeLengthHit++;
                // Setting i to size_y ends the loop, so exactly one bottom piece is placed.
                i = tileMap.size_y;
            }
        }
        // Example: when the first tile below fails the test, only the bottom piece is placed, the
        // count is 1 and the whole pipe is removed.
        if (drainPipeLengthHit <= 1) {
            Destroy (this.gameObject);
        }
    }

    public void StartWater(RainManager r, int side) {
        ourSide = side;
        rainManager = r;
        // Outside heavy rain it returns before touching emission, so both spurts keep whatever
        // state they had.
        if (rainManager.weatherManager.weatherSystem != WeatherSystem.HeavyRain) {
            return;
        }
        if (rainManager.isRaining) {
            if (side < 0) {
                leftSpurt.enableEmission = true;
            }
            else {
                rightSpurt.enableEmission = true;
            }
        }
	}

	/// <summary>
	/// Turns the stored side's spurt on while the renderer is visible to any camera and off
	/// otherwise; unlike StartWater it checks neither weather nor rain.
	/// </summary>
	void StopParticlesIfOffScreen() {
		if (renderer.isVisible) {
            if ( ourSide < 0) {
                leftSpurt.enableEmission = true;
            }
            else {
                rightSpurt.enableEmission = true;
            }
		} else {
            if (ourSide < 0) {
                leftSpurt.enableEmission = false;
            }
            else {
                rightSpurt.enableEmission = false;
            }
		}
	}
}
