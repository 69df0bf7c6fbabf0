/*
 * One cell of the destructible tile grid. The TileManager that owns it supplies the map, prefabs
 * and settings, so SetupTileManager and SetPositionInMap must be called before neighbour lookups,
 * SetTileType or any graphics call. DetermineTileValue builds a mask from the four neighbours, and
 * DetermineTileGraphic and the manager's batch use it to pick graphics. Destroy_Explosion empties
 * the cell, and its four neighbours then call Damage, which recomputes their masks and asks the
 * manager for damaged graphics. The tile also carries a heat level capped at 4, and pathfinding
 * data where F is G plus H.
 */
using UnityEngine;
using System.Collections;

/*TILE*/

public class Tile : MonoBehaviour {

	public int PositionInBatch = 0;
	public Transform myTransform;
	private ObjectDirection direction = new ObjectDirection();
	private TileType tileType = TileType.Brick;
	public int mapX;
	public int mapY;
	/// <summary>
	/// The first mask computed is stored here and never overwritten, so it keeps the tile's
	/// original layout after damage changes tileValue.
	/// </summary>
	private int initialTileValue = -1;
	private TileManager tileManager;
	private int tileValue;
	public bool IsBoarder;
	public BackgroundType BackgroundType = global::BackgroundType.None; 
	public int GroundObjectValue;
	public int GroundObjectValueAbove;
	public int HangingObjectValue;
	public int HangingObjectValueAbove;
	public int LightObjectValue = 1;
	public bool isReinforced;
	public bool inExplosion;
	/// <summary>
	/// Cleared after the first decal is placed, so a tile gets at most one brick decal however
	/// often its graphic is recalculated.
	/// </summary>
	private bool AddDetail = true;

	private float HeatLevel = 0;

	public DRoom room;
	public ExteriorDoor exteriorDoor;
	public InteriorDoor interiorDoor;
    public NodeState State;
    public Tile ParentNode;
    public float G { get; private set; }
    public float H { get; private set; }
    public float F {
        get { return G + H; }
    }

	public void SetHeatLevel (float h) {
		HeatLevel = h;
	}

	public void AddToHeatLevel( float amount) {
		HeatLevel += amount;
		// The cap is 4. For example, a tile at 3.5 plus 1 ends at 4. SetHeatLevel is not capped.
		if (HeatLevel > 4)
			HeatLevel = 4;
	}

	public bool isCoolEnough (float myAcceptedLevel) {      

        // The check is inclusive, so a tile whose heat equals the accepted level counts as cool
        // enough.
        if (HeatLevel <= myAcceptedLevel)
            return true;
		return false;
	}

	public void SetToMaxHeatLevel () {
		HeatLevel = 4;
	}

	public void ShowHeat () {
		Color heatColor = Color.red;
		heatColor = new Color(1,1 - (HeatLevel / 4), 1 - (HeatLevel / 4), 0.5f);
		if (HeatLevel == 0) {
			heatColor = new Color(0,0,0,0);
		}
	}
	
	public Tile N {
		get {
			// North means mapY + 1, so y increases upward. Every neighbour property returns null
			// off the edge of the map.
			if (mapY+1 < tileManager.tileMap.size_y)
				return tileManager.tileMap.map_data[mapX, mapY + 1];
			else
				return null;
		}
	}
	
	public Tile E {
		get {
			if (mapX+1 < tileManager.tileMap.size_x)
				return tileManager.tileMap.map_data[mapX + 1, mapY];
			else
				return null;
		}
	}
	
	public Tile S {
		get {
			if (mapY-1 >= 0)
				return tileManager.tileMap.map_data[mapX, mapY - 1];
			else
				return null;
		}
	}
	
	public Tile W {
		get {
			if (mapX-1 >= 0)
				return tileManager.tileMap.map_data[mapX - 1, mapY];
			else
				return null;
		}
	}

	public Tile NE {
		get {
			if (mapY+1 < tileManager.tileMap.size_y && mapX+1 < tileManager.tileMap.size_x)
				return tileManager.tileMap.map_data[mapX + 1, mapY + 1];
			else
				return null;
		}
	}

	public Tile SE {
		get {
			if (mapX+1 < tileManager.tileMap.size_x && mapY-1 >= 0)
				return tileManager.tileMap.map_data[mapX + 1, mapY - 1];
			else
				return null;
		}
	}

	public Tile SW {
		get {
			if (mapY-1 >= 0 && mapX-1 >= 0)
				return tileManager.tileMap.map_data[mapX - 1, mapY - 1];
			else
				return null;
		}
	}

	public Tile NW {
		get {
			if (mapY+1 < tileManager.tileMap.size_y && mapX-1 >= 0)
				return tileManager.tileMap.map_data[mapX - 1, mapY + 1];
			else
				return null;
		}
	}
	
	/// <summary>
	/// Builds a 4-bit mask: north 1, east 2, south 4, west 8. A neighbour counts when it is not
	/// empty and not spikes. Off-map counts as solid to the east, south and west, but not to the
	/// north. For example, with solid below and to the left and empty above and to the right, the
	/// mask is 4 + 8 = 12.
	/// </summary>
	public void DetermineTileValue () {
		int t = 0;

		//North:
		if (mapY+1 < tileManager.tileMap.size_y) {
			if (!tileManager.tileMap.map_data[mapX, mapY+1].IsEmpty() && tileManager.tileMap.map_data[mapX, mapY+1].GetTileType() != TileType.Spikes)
				t += 1;
		}

		//East:
		if (mapX+1 < tileManager.tileMap.size_x) {
			if (!tileManager.tileMap.map_data[mapX+1, mapY].IsEmpty() && tileManager.tileMap.map_data[mapX+1, mapY].GetTileType() != TileType.Spikes)
				t += 2;
		}
		else {
			t += 2;
		}
		
		//South:
		if (mapY-1 >= 0) {
			if (!tileManager.tileMap.map_data[mapX, mapY-1].IsEmpty() && tileManager.tileMap.map_data[mapX, mapY-1].GetTileType() != TileType.Spikes)
				t += 4;
		}
		else {
			t += 4;
		}

		//West:
		if (mapX-1 >= 0) {
			if (!tileManager.tileMap.map_data[mapX-1, mapY].IsEmpty() && tileManager.tileMap.map_data[mapX-1, mapY].GetTileType() != TileType.Spikes)
				t += 8;
		}
		else {
			t += 8;
		}
		tileValue = t;

		if (initialTileValue == -1)
			initialTileValue = t;

		// This runs after initialTileValue is set, so a special-case override never reaches the
		// stored original mask.
		CheckSpecialCaseTileValues();
	}

	private void CheckSpecialCaseTileValues () {
	
		// A door, window, computer or security station directly above replaces the mask with 10,
		// the east and west bits. The wall beneath those openings then uses that graphic whatever
		// its actual neighbours are.
		if (mapY+1 < tileManager.tileMap.size_y)
			if (tileManager.tileMap.map_data[mapX, mapY+1].GetTileType() == TileType.InteriorDoor ||
				tileManager.tileMap.map_data[mapX, mapY+1].GetTileType() == TileType.Window ||
				tileManager.tileMap.map_data[mapX, mapY+1].GetTileType() == TileType.ExteriorDoor ||
			    tileManager.tileMap.map_data[mapX, mapY+1].GetTileType() == TileType.Computer ||
				tileManager.tileMap.map_data[mapX, mapY+1].GetTileType() == TileType.SecurityStation)
					tileValue = 10;
		}

	public int GetTileValue () {
		return tileValue;
	}

	public void SetTileValue (int t) {
		tileValue = t;
	}

	public void SetDirection (ObjectDirection d) {
		direction = d;
	}

	public ObjectDirection GetDirection () {
		return direction;
	}

	public TileType GetTileType () {
		return tileType;
	}

	public void SetupTileManager (TileManager tman) {
		tileManager = tman;
	}

	/// <summary>
	/// Solid types (Brick, Wall, Indestructible, Exterior, Danger) turn the collider on, and the
	/// open types listed turn it off. Any type not listed, such as RoofSlope, leaves the collider
	/// as it was.
	/// </summary>
	public void SetTileType (TileType newType) {
		tileType = newType;

		if(tileType == TileType.Brick)
			SetComponents(true);
		else if(tileType == TileType.Empty)
			SetComponents(false);
		else if(tileType == TileType.Wall)
			SetComponents(true);
		else if( tileType == TileType.Indestructible) {
			SetComponents(true);
			InvinciblePlate plat = Instantiate(tileManager.InvinciblePlate, myTransform.position, Quaternion.identity) as InvinciblePlate;
			plat.Setup(mapX,mapY,tileManager.tileMap);
		}
		else if(tileType == TileType.Window)
			SetComponents(false);
		else if(tileType == TileType.Skylight)
			SetComponents(false);
		else if(tileType == TileType.Steps){
			SetComponents(false);
			// Reads the current direction, so SetDirection must come before SetTileType(Steps).
			// Direction 0 offsets the stairs 2 units right and any other value 2 units left. Right
			// also mirrors the stairs on x.
			GameObject steps = Instantiate (tileManager.InteriorStairs, myTransform.position + new Vector3(((int)direction == 0) ? 2:-2,0.05f,0), Quaternion.identity) as GameObject;
			if(direction == ObjectDirection.Right){
				Vector3 theScale = steps.transform.localScale;
				theScale.x *= -1;
				steps.transform.localScale = theScale;
			}
		}
		else if(tileType == TileType.StepsEnd)
			SetComponents(false);
		else if(tileType == TileType.StepsTop)
			SetComponents(false);	
		else if(tileType == TileType.ExteriorDoor)
			SetComponents(false);
		else if( tileType == TileType.InteriorDoor)
			SetComponents(false);
		else if( tileType == TileType.Exterior )
			SetComponents(true);
		else if( tileType == TileType.ExteriorEmpty )
			SetComponents(false);
		else if( tileType == TileType.Computer )
			SetComponents(false);
		else if( tileType == TileType.Spikes )
			SetComponents(false);
		else if( tileType == TileType.Cover )
			SetComponents(false);
		else if( tileType == TileType.SecurityStation)
			SetComponents(false);
		else if( tileType == TileType.Danger)
			SetComponents(true);
		else if( tileType == TileType.DevilsBasilisk)
			SetComponents(false);
	}

	public void SetPositionInMap (int x, int y) {
		mapX = x;
		mapY = y;
	}
	
	private void SetComponents (bool on) {
		collider.enabled = on;
	}

	public bool IsEmpty () {
		if (tileType == TileType.Empty || tileType == TileType.ExteriorEmpty)
			return true;
		return false;
	}

	public bool IsPassable () {
		if (tileType == TileType.Empty || tileType == TileType.ExteriorEmpty || tileType == TileType.Computer || tileType == TileType.StepsTop)
			return true;
		else if (tileType == TileType.InteriorDoor || tileType == TileType.ExteriorDoor) {
			if (interiorDoor != null)
				return true;
			if (exteriorDoor != null && exteriorDoor.isOpen)
				return true;
		}
		else if (tileType == TileType.Window || tileType == TileType.Spikes)
			return true;

		return false;
	}

	public bool IsSlope () {
		if (tileType == TileType.Steps || tileType == TileType.StepsEnd || tileType == TileType.RoofSlope || tileType == TileType.RoofSlopeEnd)
			return true;
		return false;
	}
	
	public DamageStatus damageStatus;
	public bool KillEverything;
	public void Destroy_Explosion (Transform destroyer, int debrisCount, float MinExplosionForce, float MaxExplosionForce, float MinRange, float MaxRange) {
		
		// Indestructible tiles ignore explosions completely.
		if(tileType == TileType.Indestructible)
			return;

		// The reset timer starts only on the first hit. Further hits within the window don't
		// extend it, so inExplosion clears 0.2 seconds after the first hit.
		if (!inExplosion)
			StartCoroutine("RemoveExplosionStatus");
		inExplosion = true;
		
		Vector3 destroyerPosition = myTransform.position;
		if(destroyer != null)
			destroyerPosition = destroyer.position;
		if (tileType == TileType.Wall || tileType == TileType.Danger) {
			// Debris and destroy effects appear only for Wall and Danger tiles, and only when the
			// particle setting is above 0.1.
			if (tileManager.systemData.GetParticleFXLevel() > 0.1f) { 
				Instantiate (tileManager.DebrisParticles, transform.position, Quaternion.identity);
				Instantiate (tileManager.TileDestroy, transform.position, Quaternion.identity);
			}
		}
		
		damageStatus = DamageStatus.Destroyed;
		collider.enabled = false;
		// The manager drops this cell's slot from its batch. The tile then becomes Empty, so
		// neighbours that recompute their masks see a gap here.
		tileManager.RemoveTileFromBatch(mapX,mapY,PositionInBatch);
		tileType = TileType.Empty;
		HideChildren ();
		
		// Each orthogonal neighbour inside the map is damaged. Diagonal neighbours are not.
		if (mapY+1 < tileManager.tileMap.size_y) {
			tileManager.tileMap.map_data[mapX, mapY + 1].Damage();
		}
		if (mapX+1 < tileManager.tileMap.size_x) {
			tileManager.tileMap.map_data[mapX + 1, mapY].Damage();
		}
		if (mapY-1 >= 0) {
			tileManager.tileMap.map_data[mapX, mapY - 1].Damage();
		}
		if (mapX-1 >= 0) {
			tileManager.tileMap.map_data[mapX - 1, mapY].Damage();
		}
	}

	IEnumerator RemoveExplosionStatus () {
		yield return new WaitForSeconds(0.2f);
		inExplosion = false;
	}
	
	/// <summary>
	/// Each call starts its own 0.2 second reset. With overlapping calls the earliest timer clears
	/// the flag, so it can end before 0.2 seconds after the latest call.
	/// </summary>
	public void KillEverythingInTile () {
		KillEverything = true;
		StartCoroutine("RemoveKillEverythingStatus");
	}

	IEnumerator RemoveKillEverythingStatus () {
		yield return new WaitForSeconds(0.2f);
		KillEverything = false;
	}
	
	private void HideChildren () {
		foreach(Transform child in myTransform) {
			// Spikes children stay active, so spikes stay visible after the tile is hidden or
			// destroyed.
			if (!child.gameObject.name.StartsWith("Spikes")) 
				child.gameObject.SetActive(false);
		}	
	}

	public void recalculateTileGraphic (tk2dSpriteCollectionData newCollection) {
		HideChildren ();
		DetermineTileValue ();
		// Passes the collider's current material back in, so the recalculated graphic keeps the
		// existing surface.
		DetermineTileGraphic (newCollection, collider.material);
	}

	public tk2dSpriteCollectionData ourTileSet;
	public void DetermineTileGraphic (tk2dSpriteCollectionData theTileSet, PhysicMaterial theMaterial) {
		ourTileSet = theTileSet;
		// A mask of 0 means no solid side, and off-map east, south and west count as solid. The
		// tile set is still stored, but no material, snow or decoration is applied.
		if (tileValue == 0)
			return;

		collider.material = theMaterial;
		// Snow caps appear only on walls drawn with the roof tile set while it is snowing. They
		// also switch the collider to the snow material.
		if (theTileSet == tileManager.RoofTileSet && tileManager.weatherManager.isSnowing && tileType == TileType.Wall) {
			GameObject snowcap = Instantiate (tileManager.SnowTile, myTransform.position + new Vector3(0,0.35f,-0.1f), Quaternion.identity) as GameObject;
			snowcap.transform.parent = myTransform;
			collider.material = tileManager.SnowMaterial;
		}
		// Each non-roof wall has an 18% chance per call to get one decal, with a scale of 1.5 to
		// 2.5 and a tilt of up to 5 degrees. AddDetail then stops further decals.
		if (AddDetail && tileType == TileType.Wall && UnityEngine.Random.Range(0f, 1f) <= 0.18f && theTileSet != tileManager.RoofTileSet) {
			SetSpriteColourBasedOnLevel detail = Instantiate (tileManager.BrickDecal, myTransform.position + new Vector3 (0, 0, -0.1f), Quaternion.Euler(new Vector3(0,0, UnityEngine.Random.Range(-5, 5)))) as SetSpriteColourBasedOnLevel;
			float s = UnityEngine.Random.Range(1.5f, 2.5f);
			detail.transform.localScale = new Vector3(s,s,1);
			detail.transform.parent = myTransform;
			detail.Setup(tileManager.playerData.GetLevel());
			AddDetail = false;
		}
		if (tileType == TileType.Wall) {
			float xOffset = 1.5f;
			// Side overlays go on walls next to ExteriorEmpty cells. On the first and last columns
			// they go only above that side's ground level plus one.
			if (mapX > 0 && tileManager.tileMap.map_data[mapX - 1, mapY].GetTileType() == TileType.ExteriorEmpty)
				AddWallOverlay(new Vector3 (-xOffset, 0, -0.1f));
			if (mapX == 0 && mapY > tileManager.tileMap.groundLevel_left + 1)
				AddWallOverlay(new Vector3 (-xOffset, 0, -0.1f));
			if (mapX < tileManager.tileMap.size_x-1 && tileManager.tileMap.map_data[mapX + 1, mapY].GetTileType() == TileType.ExteriorEmpty)
				AddWallOverlay(new Vector3 (xOffset, 0, -0.1f));
			if (mapX == tileManager.tileMap.size_x-1 && mapY > tileManager.tileMap.groundLevel_right + 1)
				AddWallOverlay(new Vector3 (xOffset, 0, -0.1f));
		}

		if (tileManager.playerData.GetLevel() == 4 && GetTileType() == TileType.Wall) {
			//fancify
			if (tileValue == 2 || tileValue == 4 || tileValue == 6 || tileValue == 8 || tileValue == 10 || tileValue == 12 || tileValue == 14) {
				AddFloorTileDeco ();
			}
		}
	}
	
	void AddWallOverlay (Vector3 offset) {
		WallSideOverlay wall = Instantiate (tileManager.wallSideOverlay, myTransform.position + offset, Quaternion.identity) as WallSideOverlay;
		wall.transform.parent = myTransform;
		wall.Setup(tileManager.playerData);
	}
	
	void AddFloorTileDeco () {
		GameObject wall = Instantiate (tileManager.FloorTileDeco, myTransform.position, Quaternion.identity) as GameObject;
		wall.transform.parent = myTransform;
	}
	
	public void Damage () {
		// Acts only while damageStatus still has its default value, so a tile that already holds
		// another status is left alone. For example, a fully enclosed tile with mask 15 whose
		// northern neighbour explodes gets mask 14 and the matching damaged graphic.
		if (damageStatus == default(DamageStatus)) {
			DetermineTileValue ();
			tileManager.SetTileDamaged(mapX,mapY,PositionInBatch,tileValue);
			HideChildren ();
			damageStatus = DamageStatus.Damaged;
		}
	}

	public void SetBackgroundType (BackgroundType type, bool check = true) {
		// With check on, a background already set is kept unless the tile is a border. Passing
		// false always overwrites it.
		if (check && BackgroundType != global::BackgroundType.None && !IsBoarder)
			return;
		BackgroundType = type;

	}
	
	/// <summary>
	/// Counts this cell plus the run of non-empty cells to the east, up to 6. It stops at the first
	/// empty cell or the map edge. For example, at mapX = size_x - 3 with both eastern cells solid,
	/// i reaches 3 and the result is 3.
	/// </summary>
	public int DetermineEdgeCount () {
		int edgeSize = 6;
		for (int i = 1; i < edgeSize; i++) {
			if (mapX+i >= tileManager.tileMap.size_x)
				return i;
			if (tileManager.tileMap.map_data[mapX+i, mapY].IsEmpty())
				return i;
		}
		
		
		return edgeSize;
	}


	//Effect on collision above 2 with explosion debris effect.
	public void OnCollisionEnter (Collision other) {
		if (damageStatus == DamageStatus.Damaged) {
			// Ceiling debris falls only from damaged tiles above row 2 that have an empty cell
			// directly below, and only when particles are enabled.
			if (mapY > 2 && tileManager.systemData.GetParticleFXLevel() > 0.1f) {
				if (tileManager.tileMap.map_data[mapX, mapY-1].IsEmpty())
					Instantiate(tileManager.CeilingDebris, transform.position, Quaternion.identity);
			}
		}
	}
}
