/*
 * Loads the tile sprite collections and the stair and floor prefabs for a level, then draws the
 * tile map through a grid of SpriteBatch chunks and one static batcher of destroyed-wall
 * backgrounds. LoadInLevelSpecificTileSets picks the resource paths and physics material for a
 * level, then calls LoadStairs and LoadFloorPieces. CreateTileBatchObjects splits the map into
 * BatchSize-square chunks. RemoveTileFromBatch and SetTileDamaged find a tile's chunk by integer
 * division of its coordinates, so the grid must be built before they are called.
 * SetupDestroyedTileBatch scans the wall tiles once and hands the collected sprites to
 * DestroyedTileBatcher.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileManager : MonoBehaviour {

	public WeatherManager weatherManager;

	public tk2dSpriteCollectionData TileSet;
	public tk2dSpriteCollectionData DamagedTileSet;
	public tk2dSpriteCollectionData RoofTileSet;
	public tk2dSpriteCollectionData WallpaperTileSet;
	public tk2dSpriteCollectionData DestroyedTileSet;


	public PhysicMaterial roofMaterial;
	public PhysicMaterial stoneMaterial;
	public PhysicMaterial SnowMaterial;
	public PhysicMaterial WoodMaterial;
	public PhysicMaterial MetalMaterial;
	public PhysicMaterial MarbleMaterial;
	public PhysicMaterial LevelTileMaterial;


	public SetSpriteColourBasedOnLevel BrickDecal;
	public WallSideOverlay wallSideOverlay;

	public GameObject SnowTile;

	public GameObject FloorTileDeco;


	public GameObject InteriorStairs;	

	public GameObject ExteriorSlope_Left;

	public GameObject ExteriorSlope_Right;
	public GameObject RoofSlope;

	public GameObject FloorPiece;	
	
	public GameObject Debris;	
	public ParticleSystem DebrisParticles;
	public ParticleSystem TileDestroy;
	public ParticleSystem CeilingDebris;

	public InvinciblePlate InvinciblePlate;

	public PlayerData playerData;
	public SystemData systemData;
	public GameObject dataPacketPrefab;

	public DTileMap 	tileMap;
	public MapObjectSpawner MapObjectSpawner;

	public tk2dStaticSpriteBatcher DetailsBatcher;

	public Transform roomDetector;
	public Camera mainCamera;

    public DestroyedBGTile DestroyedBGTilePrefab;
    public tk2dStaticSpriteBatcher DestroyedTileBatcher;
    /// <summary>
    /// Collects the destroyed-wall sprites in SetupDestroyedTileBatch; it is appended to and never
    /// cleared here, so each call adds to whatever earlier calls left.
    /// </summary>
    public List<tk2dBatchedSprite>  batchedSprites;
    public List<tk2dBatchedSprite>  batchedTiles;
    public tk2dStaticSpriteBatcher TileBatcher;

    public GassedTile gassedTile;

	public SpriteBatch spriteBatchPrefab;
	/// <summary>
	/// Indexed by chunk coordinates (tile x / BatchSize, tile y / BatchSize);
	/// CreateTileBatchObjects sizes and fills it, and the tile lookups below rely on it.
	/// </summary>
	public SpriteBatch[,] theSpriteBatchers;

	public List<Tile> theTiles;

	/// <summary>
	/// Edge length of a chunk in tiles; every chunk index in this class comes from dividing a tile
	/// coordinate by this value.
	/// </summary>
	private int BatchSize = 14;
	private bool shouldUpdateTileBatch;

	/// <summary>
	/// Maps a level number to resource paths for the base, roof, damaged and wallpaper collections
	/// and picks LevelTileMaterial. Levels 1 and 5 share the warehouse set, and any number outside
	/// 1 to 5 falls to the house set.
	/// </summary>
	public void LoadInLevelSpecificTileSets(int Level)
	{
		string _tileSet_data_path = string.Empty;
		string _tileSet_roof_data_path = string.Empty;
		string _tileSet_damaged_data_path = string.Empty;

		string _tileSet_outside_data_path = string.Empty;
		string _tileSet_wallpaper_data_path = string.Empty;

		switch(Level)
		{
			case 1:
				_tileSet_data_path = "TileSets/WarehouseTiles Data/WarehouseTilesData";
				_tileSet_roof_data_path = "TileSets/WarehouseRoofTiles Data/WarehouseRoofTilesData";
				_tileSet_damaged_data_path = "TileSets/DamagedWarehouseTiles Data/DamagedWarehouseTilesData";

				_tileSet_wallpaper_data_path = "TileWallpapers/WarehouseWallpaper Data/WarehouseWallpaperData";
				LevelTileMaterial = MetalMaterial;
			break;
			case 2:
				_tileSet_data_path = "TileSets/MansionTiles Data/MansionTilesData";
				_tileSet_roof_data_path = "TileSets/MansionRoofTiles Data/MansionRoofTilesData";
				_tileSet_damaged_data_path = "TileSets/DamagedMansionTiles Data/DamagedMansionTilesData";

				_tileSet_wallpaper_data_path = "TileWallpapers/MansionWallpaper Data/MansionWallpaperData";
				LevelTileMaterial = WoodMaterial;
			break;
			case 3:
				_tileSet_data_path = "TileSets/CasinoTiles Data/CasinoTilesData";
				_tileSet_roof_data_path = "TileSets/CasinoRoofTiles Data/CasinoRoofTilesData";
				_tileSet_damaged_data_path = "TileSets/DamagedCasinoTiles Data/DamagedCasinoTilesData";

				_tileSet_wallpaper_data_path = "TileWallpapers/MarbleWallpapers Data/MarbleWallpapersData";
				LevelTileMaterial = MarbleMaterial;
			break;
			case 4:
				_tileSet_data_path = "TileSets/MarbleTiles Data/MarbleTilesData";
				_tileSet_roof_data_path = "TileSets/MarbleRoofTiles Data/MarbleRoofTilesData";
				_tileSet_damaged_data_path = "TileSets/DamagedMarbleTiles Data/DamagedMarbleTilesData";


				_tileSet_outside_data_path = "TileSets/WarehouseOutsideTiles Data/WarehouseOutsideTilesData";
				_tileSet_wallpaper_data_path = "TileWallpapers/EliteWallpaper Data/EliteWallpaperData";
				LevelTileMaterial = MarbleMaterial;
			break;
			case 5:
				_tileSet_data_path = "TileSets/WarehouseTiles Data/WarehouseTilesData";
				_tileSet_roof_data_path = "TileSets/WarehouseRoofTiles Data/WarehouseRoofTilesData";
				_tileSet_damaged_data_path = "TileSets/DamagedWarehouseTiles Data/DamagedWarehouseTilesData";

				_tileSet_wallpaper_data_path = "TileWallpapers/WarehouseWallpaper Data/WarehouseWallpaperData";
				LevelTileMaterial = MetalMaterial;
			break;
			default:
				_tileSet_data_path = "TileSets/HouseTiles Data/HouseTilesData";
				_tileSet_roof_data_path = "TileSets/HouseRoofTiles Data/HouseRoofTilesData";
				_tileSet_damaged_data_path = "TileSets/DamagedTiles Data/DamagedTilesData";

				_tileSet_wallpaper_data_path = "TileWallpapers/BackgroundTiles Data/BackgroundTilesData";
				LevelTileMaterial = WoodMaterial;
			break;
		}

		// Resources.Load returns null when a path has no asset, and the as-cast also gives null on
		// a type mismatch, so a missing collection turns up later as a null field rather than
		// failing here.
		TileSet = Resources.Load(_tileSet_data_path, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
		RoofTileSet = Resources.Load(_tileSet_roof_data_path, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
		DamagedTileSet = Resources.Load(_tileSet_damaged_data_path, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
		WallpaperTileSet = Resources.Load(_tileSet_wallpaper_data_path, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;

		// The stair and floor prefabs are loaded after the tile sets; both methods build their
		// paths from playerData.GetLevel().
		LoadStairs(Level);
		LoadFloorPieces(Level);
	}

	public void LoadStairs(int Level)
	{
		// Each path is built from playerData.GetLevel(); level 2, for example, gives
		// LevelItems/Slope_2_1, LevelItems/SlopeExteriorLeft_2_1, and so on.
		InteriorStairs = Resources.Load("LevelItems/Slope_"+playerData.GetLevel()+"_1", typeof(GameObject)) as GameObject;

		ExteriorSlope_Left = Resources.Load("LevelItems/SlopeExteriorLeft_"+playerData.GetLevel()+"_1", typeof(GameObject)) as GameObject;
		ExteriorSlope_Right = Resources.Load("LevelItems/SlopeExteriorRight_"+playerData.GetLevel()+"_1", typeof(GameObject)) as GameObject;
		RoofSlope = Resources.Load("LevelItems/RoofSlope_"+playerData.GetLevel()+"_1", typeof(GameObject)) as GameObject;
	}

	public void LoadFloorPieces(int Level)
	{
		// Level 2 gives LevelItems/FloorPiece_2, which has no _1 suffix, unlike the stair prefabs.
		FloorPiece = Resources.Load("LevelItems/FloorPiece_"+playerData.GetLevel(), typeof(GameObject)) as GameObject;
	}

	// New Tile facility //
	public void CreateTileBatchObjects()
	{
		// One extra row and one extra column hold the leftover tiles. Example: a 30×20 map gives
		// 30/14 = 2 and 20/14 = 1, so the array is 3×2; full chunks fill [0..1,0], and the last
		// row and column take the 30%14 = 2 and 20%14 = 6 leftovers.
		theSpriteBatchers = new SpriteBatch[(tileMap.size_x / BatchSize) + 1, (tileMap.size_y / BatchSize) + 1 ];

        // Builds the full BatchSize×BatchSize chunks. Every chunk receives DamagedTileSet, so
        // LoadInLevelSpecificTileSets must have run first.
        for (int x = 0; x < tileMap.size_x / BatchSize; x++)
        {
            for (int y = 0; y < tileMap.size_y / BatchSize; y++)
            {
                SpriteBatch newBatch = Instantiate(spriteBatchPrefab, Vector3.zero, Quaternion.identity) as SpriteBatch;
                newBatch.Setup(x, y, BatchSize, BatchSize, BatchSize, DamagedTileSet, tileMap);
                newBatch.gameObject.name = "_TileBatcher_" + x + "_" + y;
                theSpriteBatchers[x, y] = newBatch;

                newBatch.SetupSpriteBatch();
            }
        }

        // Builds the top row: each chunk is full width but only size_y % BatchSize tall, and when
        // size_y is a multiple of 14 these chunks are still created with zero height.
        for (int x = 0; x < tileMap.size_x / BatchSize; x++)
        {
            SpriteBatch newBatch = Instantiate(spriteBatchPrefab, Vector3.zero, Quaternion.identity) as SpriteBatch;
            newBatch.Setup(x, tileMap.size_y / BatchSize, BatchSize, BatchSize, tileMap.size_y % BatchSize, DamagedTileSet, tileMap);
            newBatch.gameObject.name = "_TileBatcher_" + x + "_top%";
            theSpriteBatchers[x, tileMap.size_y / BatchSize] = newBatch;

            newBatch.SetupSpriteBatch();
        }

        // Builds the right column: each chunk is size_x % BatchSize wide and full height. Its name
        // uses y, so it reads _TileBatcher_<y>_right%.
        for (int y = 0; y < tileMap.size_y / BatchSize; y++)
        {
            SpriteBatch newBatch = Instantiate(spriteBatchPrefab, Vector3.zero, Quaternion.identity) as SpriteBatch;
            newBatch.Setup(tileMap.size_x / BatchSize, y, BatchSize, tileMap.size_x % BatchSize, BatchSize, DamagedTileSet, tileMap);
            newBatch.gameObject.name = "_TileBatcher_" + y + "_right%";
            theSpriteBatchers[tileMap.size_x / BatchSize, y] = newBatch;

            newBatch.SetupSpriteBatch();
        }

        // The corner chunk takes both leftovers; in the 30×20 example it sits at [2,1] and is 2
        // wide and 6 tall.
        SpriteBatch lastbatch = Instantiate(spriteBatchPrefab, Vector3.zero, Quaternion.identity) as SpriteBatch;
        lastbatch.Setup(tileMap.size_x / BatchSize, tileMap.size_y / BatchSize, BatchSize, tileMap.size_x % BatchSize, tileMap.size_y % BatchSize, DamagedTileSet, tileMap);
        lastbatch.gameObject.name = "_TileBatcher_TopRight%";
        theSpriteBatchers[tileMap.size_x / BatchSize, tileMap.size_y / BatchSize] = lastbatch;

        lastbatch.SetupSpriteBatch();
	}

	/// <summary>
	/// Only Wall and Indestructible tiles are batched, so other tile types are ignored. The chunk
	/// is [x/14, y/14], so tile (20,5) goes to chunk [1,0]; PosInBatch is the caller's index inside
	/// that chunk.
	/// </summary>
	public void RemoveTileFromBatch(int x, int y, int PosInBatch)
	{
		if(tileMap.map_data[x, y].GetTileType() == TileType.Wall || tileMap.map_data[x, y].GetTileType() == TileType.Indestructible)
		{
			int currentX = x/BatchSize;
			int currentY = (y/BatchSize);		

			theSpriteBatchers[currentX, currentY].RemoveTileFromBatch(PosInBatch);
		}
	}

	/// <summary>
	/// Uses the same type filter and chunk lookup as RemoveTileFromBatch; theValue is passed to the
	/// chunk unchanged.
	/// </summary>
	public void SetTileDamaged(int x, int y, int PosInBatch, int theValue)
	{
		if(tileMap.map_data[x, y].GetTileType() == TileType.Wall || tileMap.map_data[x, y].GetTileType() == TileType.Indestructible)
		{		
			int currentX = x/BatchSize;
			int currentY = (y/BatchSize);

			theSpriteBatchers[currentX, currentY].SetTileDamaged(PosInBatch, theValue);
		}
	}


    /// <summary>
    /// Builds one batched background sprite for each Wall tile, named Wall_1_&lt;tile value&gt; in
    /// DestroyedTileSet, then builds the batcher from the whole list.
    /// </summary>
    public void SetupDestroyedTileBatch()
    {
        for (int x = 0; x < tileMap.size_x; x++)
        {
            for (int y = 0; y < tileMap.size_y; y++)
            {
                // get the tile data //
                if (tileMap.map_data[x, y].GetTileType() == TileType.Wall)
                {
                    int spriteNum = tileMap.map_data[x, y].GetTileValue();

                    // stops all tiles being identical //
                    if(spriteNum == 15)
                    {
                        // About half of the value-15 walls are drawn with sprite 0 instead; the
                        // flip below then applies to both.
                        if(UnityEngine.Random.value > 0.5f)
                        {
                            spriteNum = 0;
                        }
                    }

                    tk2dBatchedSprite tile = new tk2dBatchedSprite();
                    tile.spriteCollection = DestroyedTileSet;
                    tile.color = Color.white;

                    string spriteName = "Wall_1_" + spriteNum;
                    tile.spriteId = DestroyedTileSet.GetSpriteIdByName(spriteName);
                    tile.anchor = tk2dBaseSprite.Anchor.LowerCenter;

                    Vector3 randomFlip = Vector3.one;
                    // Only sprites 0 and 15 are mirrored, each axis independently with a 50%
                    // chance, which gives four orientations; a scale of -1 on an axis flips it.
                    if(spriteNum == 0 || spriteNum == 15)
                    {
                        randomFlip = new Vector3(Random.value > 0.5f ? 1 : -1, Random.value > 0.5f ? 1 : -1, 1);
                    }

                    // Scale is 4.1 on each axis, with the sign taken from randomFlip. Placement
                    // comes only from relativeMatrix, at the tile's world position with no
                    // rotation.
                    tile.baseScale = new Vector3(4.1f * randomFlip.x, 4.1f * randomFlip.y, 4.1f);
                    tile.relativeMatrix.SetTRS(tileMap.RealWorldPosition(x, y), Quaternion.Euler(0f, 0f, 0f), Vector3.one);

                    // add the batch //
                    batchedSprites.Add(tile);
                }
            }
        }

        BuildDestroyedTileBatch();
    }

    private void BuildDestroyedTileBatch()
    {
        // Copies the list into a new array sized to its count, replacing the batcher's previous
        // content before Build.
        DestroyedTileBatcher.batchedSprites = new tk2dBatchedSprite[batchedSprites.Count];
        for (int i = 0; i < batchedSprites.Count; i++)
        {
            DestroyedTileBatcher.batchedSprites[i] = batchedSprites[i];
        }

        // No collider is generated for these background sprites; their depth is flattened and they
        // are sorted to the camera.
        DestroyedTileBatcher.SetFlag(tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);
        DestroyedTileBatcher.SetFlag(tk2dStaticSpriteBatcher.Flags.FlattenDepth, true);
        DestroyedTileBatcher.SetFlag(tk2dStaticSpriteBatcher.Flags.SortToCamera, true);

        DestroyedTileBatcher.Build();
    }
}
