/*
 * Dresses a generated tile map with prop prefabs, lights, steam, drapes and support sprites for
 * each room and corridor, then culls the placed objects by distance at run time.
 * CalculateTileGroundObjectValues writes per-tile run lengths that DoObjects and
 * CreateObjectOfAppropriateSize read and zero as they place things, so those counts need computing
 * before rooms are decorated. Prop and light prefab lists are loaded from a randomly chosen
 * Resources subfolder and cached across calls until the room type changes. Support sprites build
 * up in two lists that BatchSupports turns into static batches. Update then switches objects on or
 * off every 31 frames by their distance from roomDetector.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class RoomDecorator : MonoBehaviour {
    public PlayerData playerData;
    public DTileMap tileMap;
    public TODManager todManager;
    public SystemData systemData;
	public LayerMask groundCheckMask;
    public List<GameObject> AllRoomObjects;
    public List<RoomLight> AllRoomLights;
    public List<GameObject> AllVerticalCorridorLights;
	public tk2dStaticSpriteBatcher RoomObjectBatcher;
    public tk2dStaticSpriteBatcher supportBatcher;
    public tk2dStaticSpriteBatcher supportBatcherFG;
    public tk2dSpriteCollectionData supportCollection;
    public List<tk2dBatchedSprite> batchedSupports;
    public List<tk2dBatchedSprite> batchedSupportsFG;
	public LayerMask SupportSizeMask;
    public Camera mainCamera;
    public Transform roomDetector;
    public List<SupportSettings> supportSettings;
    public tk2dSlicedSprite DrapePrefab_casino;
    public Transform VerticalCorridorLight_mansion;
    public Transform VerticalCorridorLight_casino;
    public Transform VerticalCorridorLight_bank;
    public Transform VerticalCorridorLight_police;
    public Transform MiddleRoomObject_mansion;
    public RoomSteam RoomSteam;
    /// <summary>
    /// Z coordinate given to every prop, light, board and drape placed here.
    /// </summary>
    public float RoomObjectDepth = 0.2f;
    /// <summary>
    /// Frame counter for Update; the culling pass runs when it passes 30, so once every 31 frames.
    /// </summary>
    private int count;

    /// <summary>
    /// Prefab lists from the most recent LoadInForRoom or LoadInForCorridoor call, reused until the
    /// next reload. Corridor loading does not touch lightObjects, so that list keeps the last
    /// room's lights.
    /// </summary>
    private List<Transform> groundedObjects;
    private List<Transform> hangingObjects;
    private List<RoomLight> lightObjects;
    /// <summary>
    /// Room type whose folder was last loaded; DecorateRoom reloads only when the requested type
    /// differs.
    /// </summary>
    private string lastType;
    /// <summary>
    /// Maps an editor-style asset path to the names of its subfolders. The runtime Resources API
    /// loads by path and does not list folders, so subfolder names have to come from this table.
    /// </summary>
    public List<DirectoryNameLookUp> directoryNameLookUpTable;

    // Update is called once per frame
    public void Update() {
        // The distance limit reuses the camera's field of view as a world-space radius. With a
        // field of view of 60, props and room lights stay active within 84 units, and corridor
        // lights within 66.
        count++;
        if (count > 30) {
            count = 0;
            // Loops over a snapshot array of the list. Null entries, which include destroyed Unity
            // objects, are skipped.
            foreach (GameObject obj in AllRoomObjects.ToArray()) {
                if (obj != null) {
                    if (Vector3.Distance(obj.transform.position, roomDetector.position) > mainCamera.fieldOfView * 1.4f) {
                        obj.SetActive(false);
                    } else {
                        obj.SetActive(true);
                    }
                }
            }
            foreach (RoomLight obj in AllRoomLights) {
                if (obj != null) {
                    if (Vector3.Distance(obj.transform.position, roomDetector.position) > mainCamera.fieldOfView * 1.4f) {
                        obj.gameObject.SetActive(false);
                    } else {
                        obj.gameObject.SetActive(true);
                    }
                }
            }
            // Vertical corridor lights use a tighter 1.1 factor than props and room lights.
            foreach (GameObject obj in AllVerticalCorridorLights)
            {
                if (obj != null)
                {
                    if (Vector3.Distance(obj.transform.position, roomDetector.position) > mainCamera.fieldOfView * 1.1f)
                    {
                        obj.gameObject.SetActive(false);
                    }
                    else
                    {
                        obj.gameObject.SetActive(true);
                    }
                }
            }
        }
        
    }
    
    /// <summary>
    /// The outer loop runs x downward and finishes every y of a column before moving left, so
    /// column x+1 is already final when x reads it. The inner loop runs y downward, so tile y+1 is
    /// already final when y reads it. The bounds 1..size_x-2 and 3..size_y-2 keep the x+1, y+1 and
    /// y-2 lookups inside the array.
    /// </summary>
    public void CalculateTileGroundObjectValues() {
        // Border columns and the bottom three rows are never written here and keep whatever values
        // they already hold.
        for (int x = tileMap.size_x - 2; x > 0; x--) {
            for (int y = tileMap.size_y - 2; y > 2; y--) {
                // GroundObjectValue counts how many floor-level tiles (Inside or ExteriorEmpty
                // with a Wall below) run rightward from this one, itself included. With such tiles
                // at x=5,6,7 and none at x=8, the values are 3, 2 and 1, so a prop placed at x=5
                // may be up to 12 world units wide.
                if (tileMap.map_data[x, y].GetTileType() == TileType.Inside && tileMap.map_data[x, y - 1].GetTileType() == TileType.Wall) {
                    tileMap.map_data[x, y].GroundObjectValue = 1 + tileMap.map_data[x + 1, y].GroundObjectValue;
                } else if(tileMap.map_data[x, y].GetTileType() == TileType.ExteriorEmpty && tileMap.map_data[x, y - 1].GetTileType() == TileType.Wall)
                {
                    tileMap.map_data[x, y].GroundObjectValue = 1 + tileMap.map_data[x + 1, y].GroundObjectValue;
                }
                else
                {
                    tileMap.map_data[x, y].GroundObjectValue = 0;
                }
                // GroundObjectValueAbove is the count of Inside tiles stacked upward until a Wall.
                // With Inside at y=4,5,6 and a Wall at y=7, it gives 3, 2 and 1 for y=4, 5 and 6,
                // which caps prop height.
                if (tileMap.map_data[x,y].GetTileType() == TileType.Inside && tileMap.map_data[x, y+1].GetTileType() == TileType.Inside) {
                    tileMap.map_data[x, y].GroundObjectValueAbove = 1 + tileMap.map_data[x, y+1].GroundObjectValueAbove;
                }else if(tileMap.map_data[x, y].GetTileType() == TileType.Inside && tileMap.map_data[x, y+1].GetTileType() == TileType.Wall) {
                    tileMap.map_data[x, y].GroundObjectValueAbove = 1;
                } else {
                    tileMap.map_data[x, y].GroundObjectValueAbove = 0;
                }

                // HangingObjectValue is a rightward run length like the ground count. Here it
                // marks Inside tiles one row above the floor (Wall two below), or tiles directly
                // above a StepsEnd tile.
                if (tileMap.map_data[x, y].GetTileType() == TileType.Inside && tileMap.map_data[x, y - 2].GetTileType() == TileType.Wall) {
                    tileMap.map_data[x, y].HangingObjectValue = 1 + tileMap.map_data[x + 1, y].HangingObjectValue;
                } else if (tileMap.map_data[x, y].GetTileType() == TileType.Inside && tileMap.map_data[x, y - 1].GetTileType() == TileType.StepsEnd)
                {
                    tileMap.map_data[x, y].HangingObjectValue = 1 + tileMap.map_data[x + 1, y].HangingObjectValue;
                } else {
                    tileMap.map_data[x, y].HangingObjectValue = 0;
                }
                // HangingObjectValueAbove is copied from the tile above for floor-level tiles with
                // open space above. It is 1 for a single Inside tile pinched between walls above
                // and below, and 0 otherwise.
                if (tileMap.map_data[x, y].GetTileType() == TileType.Inside && tileMap.map_data[x, y+1].GetTileType() == TileType.Inside &&tileMap.map_data[x, y - 1].GetTileType() == TileType.Wall) {
                    tileMap.map_data[x, y].HangingObjectValueAbove = tileMap.map_data[x, y + 1].HangingObjectValueAbove;
                } else if (tileMap.map_data[x, y].GetTileType() == TileType.Inside && tileMap.map_data[x, y + 1].GetTileType() == TileType.Inside && tileMap.map_data[x, y - 1].GetTileType() == TileType.StepsEnd){
                    tileMap.map_data[x, y].HangingObjectValueAbove = tileMap.map_data[x, y + 1].HangingObjectValueAbove;
                }   else if (tileMap.map_data[x,y].GetTileType() == TileType.Inside && tileMap.map_data[x, y+1].GetTileType() == TileType.Wall && tileMap.map_data[x, y - 1].GetTileType() == TileType.Wall) {
                    tileMap.map_data[x, y].HangingObjectValueAbove = 1;
                } else {
                    tileMap.map_data[x, y].HangingObjectValueAbove = 0;
                }

            }
        }
    }

	/// <summary>
	/// Builds the static batch from everything CreateObjectOfAppropriateSize parented under
	/// RoomObjectBatcher.
	/// </summary>
	public void BatchSprites(){
		RoomObjectBatcher.Build ();
	}

    /// <summary>
    /// Loads corridor props only; lastType is left unchanged.
    /// </summary>
    public void LoadInForCorridoor() {
        //Load in from disk
        string levelName = "SecurityLevel" + playerData.GetLevel();
        // The lookup key is the editor asset path including the Assets/Resources prefix, while the
        // Resources.LoadAll calls below use the path relative to Resources. GetLookupTable returns
        // null when no entry matches.
        string directoryPath = "Assets/Resources/BackgroundProps/" + levelName + "/Corridor";
        DirectoryNameLookUp dir = GetLookupTable(directoryPath);
        // Random.Range with int arguments excludes the upper bound, so any listed subfolder can be
        // picked. Each reload may pick a different subfolder.
        string chosenDirectory = dir.SubDirectories[UnityEngine.Random.Range(0, dir.SubDirectories.Count)];

        groundedObjects = new List<Transform>(Resources.LoadAll<Transform>("BackgroundProps/" + levelName + "/Corridor/" + chosenDirectory + "/GroundObjects"));
        hangingObjects = new List<Transform>(Resources.LoadAll<Transform>("BackgroundProps/" + levelName + "/Corridor/" + chosenDirectory + "/HangingObjects"));
    }

    /// <summary>
    /// Picks one random subfolder for this room type and loads its ground, hanging and light
    /// prefabs. Every room decorated before the type changes reuses that same subfolder.
    /// </summary>
    public void LoadInForRoom(string type) {
        string levelName = "SecurityLevel" + playerData.GetLevel();
        string directoryPath = "Assets/Resources/BackgroundProps/" + levelName + "/" + type;
        DirectoryNameLookUp dir = GetLookupTable(directoryPath);
        string chosenDirectory = dir.SubDirectories[UnityEngine.Random.Range(0, dir.SubDirectories.Count)];
        
        groundedObjects = new List<Transform>(Resources.LoadAll<Transform>("BackgroundProps/" + levelName + "/" + type + "/"+chosenDirectory+"/GroundObjects"));
        hangingObjects = new List<Transform>(Resources.LoadAll<Transform>("BackgroundProps/" + levelName + "/" + type + "/"+chosenDirectory+"/HangingObjects"));
        lightObjects = new List<RoomLight>(Resources.LoadAll<RoomLight>("BackgroundProps/" + levelName + "/" + type + "/" + chosenDirectory + "/LightObjects"));
    }

    /// <summary>
    /// Rooms flagged BasiliskRoom get no props, lights or steam at all.
    /// </summary>
    public void DecorateRoom(DRoom room, string type) {
        if (room.SpecialIdentifier == "BasiliskRoom") {
            return;
        }

        if (type != lastType) {
            //If the directory is different then we need to reload from the resources folders.
            //Else we can just reuse the past loaded ones.
            LoadInForRoom(type);
        }
        // Set after the optional reload so the next call can compare against it.
        lastType = type;
        // Rooms up to 8 tiles wide get at most one light searched outward from the centre. Wider
        // rooms get lights spread along their whole ceiling.
        if (lightObjects != null) {
            if (room.width <= 8)
            {
                DoLighting(lightObjects, room);
            }
            else
            {
                DoWideRoomLighting(lightObjects, room);
            }
        }

        // Places objects row by row from 1 to height-3 above room.bottom. Each row's hanging pass
        // looks one row higher.
        for (int y = 1; y < room.height-2; y++) {
            DoObjects(groundedObjects, hangingObjects, room, 1, -1, y);
        }

        // Tile coordinates become world positions by multiplying by 4. The steam sits at the
        // room's horizontal centre, one tile below its centre row, rotated 90 degrees about X.
        RoomSteam rmSteam = Instantiate(RoomSteam,new Vector3(room.center_x*4,(room.center_y-1)*4, 0), Quaternion.Euler(new Vector3(90,0,0))) as RoomSteam;
        rmSteam.Setup(room, roomDetector, systemData.GetFloat("ParticleFX"));
    }
    private void DoLighting(List<RoomLight> objects, DRoom room) {
        if (objects == null) {
            Debug.Log("Objects is null jesus");
        }
        // A light goes on a column whose top-row tile is Wall or Indestructible and whose tile
        // just under the top still has a nonzero LightObjectValue. Because && binds tighter than
        // ||, the test below rejects a column when the top tile is neither of those types or when
        // that value is 0.
        if (objects != null && objects.Count > 0) {
            int x = room.center_x;
            // count flips sign on every rejected candidate, and currentX grows only after the
            // positive side is tried. The columns tested are centre, +1, -1, +2, -2 and so on.
            int count = -1;
            int currentX = 0;
            while (currentX < (room.width - 2) / 2) {
                if (tileMap.map_data[room.center_x + currentX * count, room.top].GetTileType() != TileType.Wall && tileMap.map_data[room.center_x + currentX * count, room.top].GetTileType() != TileType.Indestructible || tileMap.map_data[room.center_x + currentX * count, room.top - 1].LightObjectValue == 0) {
                    //Continue.
                    count *= -1;
                    if (currentX != 0 && count <= 0) {
                        //Do nothing.
                    } else {
                        currentX++;
                    }
                } else {
                    x = room.center_x + currentX * count;
                    break;
                }

                // The search stops when currentX reaches (width-2)/2. For width 8 that limit is 3,
                // so offsets 0, +1, -1, +2 and -2 are tried before giving up with no light.
                if (currentX >= (room.width - 2) / 2) {
                    Debug.Log("Hello I am a room "+room.RoomType+" and I have decided in my wisdom to not have a light.");return;
                }
            }

            // Sits half a tile below the top row.
            Vector3 lightObj = new Vector3(x*4, (room.top-0.5f)*4, RoomObjectDepth);

            RoomLight LightObject = Instantiate(objects[UnityEngine.Random.Range(0, objects.Count)], lightObj, Quaternion.identity) as RoomLight;
            // Parenting to the top-row tile keeps the light attached to it.
            LightObject.transform.parent = tileMap.map_data[x, room.top].transform;
            // Zeroing LightObjectValue on the chosen column and both neighbours stops later
            // lights, and the entrance chandelier check in DecorateCorridoor, from using these
            // columns.
            tileMap.map_data[x, room.top - 1].LightObjectValue = 0;
            tileMap.map_data[x - 1, room.top - 1].LightObjectValue = 0;
            tileMap.map_data[x + 1, room.top - 1].LightObjectValue = 0;
            LightObject.Setup(room.width, room.height, playerData, todManager.LevelBrightness);
            AllRoomLights.Add(LightObject);
        }
    }

    /// <summary>
    /// Scans ceiling columns from left+2 to left+width-3 and places a light on every column that
    /// passes the same test as DoLighting.
    /// </summary>
    private void DoWideRoomLighting(List<RoomLight> objects, DRoom room)
    {
        if (objects == null)
        {
            Debug.Log("Objects is null jesus");
        }
        if (objects != null && objects.Count > 0)
        {
            int x = room.center_x;
            for (int i = room.left+2; i < room.left + (room.width - 2); i++)
            {
                // Columns past size_x-3 are rejected so the x+2 write below stays inside the map.
                // The x+3 write is guarded separately.
                if (tileMap.map_data[i, room.top].GetTileType() != TileType.Wall && tileMap.map_data[i, room.top].GetTileType() != TileType.Indestructible || tileMap.map_data[i, room.top - 1].LightObjectValue == 0 || i > tileMap.size_x-3)
                {
                    //Continue.
                    
                    //Do nothing.
                }
                else
                {
                    x = i;
                    Vector3 lightObj = new Vector3(x * 4, (room.top - 0.5f) * 4, RoomObjectDepth);

                    RoomLight LightObject = Instantiate(objects[UnityEngine.Random.Range(0, objects.Count)], lightObj, Quaternion.identity) as RoomLight;
                    LightObject.transform.parent = tileMap.map_data[x, room.top].transform;
                    // Clearing x-1 through x+3 rejects the next three candidates, so lights end up
                    // at least four tiles apart. With left=10 and width 12, the scan covers
                    // 12..19, and a light at 12 makes 16 the next possible spot.
                    tileMap.map_data[x, room.top - 1].LightObjectValue = 0;
                    tileMap.map_data[x - 1, room.top - 1].LightObjectValue = 0;
                    tileMap.map_data[x + 1, room.top - 1].LightObjectValue = 0;
                    tileMap.map_data[x + 2, room.top - 1].LightObjectValue = 0;
                    if (tileMap.GetTileAt(x + 3, room.top - 1) != null)
                    {
                        tileMap.map_data[x + 3, room.top - 1].LightObjectValue = 0;
                    }
                    LightObject.Setup(room.width, room.height, playerData, todManager.LevelBrightness);
                    AllRoomLights.Add(LightObject);
                }
                
            }
        }
    }

    /// <summary>
    /// fromOnLeft and toOnRight trim the scanned span at each end: tiles left+fromOnLeft up to
    /// left+width+toOnRight-1. bottomOffset selects the row above room.bottom, and hanging objects
    /// use the row above that.
    /// </summary>
    private void DoObjects(List<Transform> groundedObjects, List<Transform> hangingObjects, DRoom room, int fromOnLeft, int toOnRight, int bottomOffset) {
        if (groundedObjects != null && groundedObjects.Count > 0) {
            int i = fromOnLeft;
            while (i < room.width + toOnRight) {
                // Ground props start on tiles with a positive rightward run and a Wall directly
                // below, or on StepsEnd tiles. The run and headroom counts, times 4, give the
                // largest prop in world units.
                if ((tileMap.map_data[room.left + i, room.bottom + bottomOffset].GroundObjectValue > 0
                    && tileMap.map_data[room.left + i, room.bottom + bottomOffset - 1].GetTileType() == TileType.Wall) ||
                    tileMap.map_data[room.left + i, room.bottom + bottomOffset].GetTileType() == TileType.StepsEnd) {
                    //Get it from objects
                    Vector3 objectSize = CreateObjectOfAppropriateSize(groundedObjects, new Vector3((room.left + i - 0.5f) * 4, (room.bottom + bottomOffset - 0.5f) * 4, RoomObjectDepth), tileMap.map_data[room.left + i, room.bottom + bottomOffset].GroundObjectValue * 4, tileMap.map_data[room.left + i, room.bottom + bottomOffset].GroundObjectValueAbove * 4);
                    // The size is in world units. A zero width returns from the whole method,
                    // which also skips the supports, drapes and hanging objects for this row.
                    int SizeX = Mathf.CeilToInt(objectSize.x);
                    if (SizeX == 0) {
                        Debug.Log("WARNING: object was size 0 renderer. Make sure the core object has a minimum 4x4 renderer to tile properly");
                        return;
                    }
                    // Clears HangingObjectValue over the rows the prop's height reaches, so the
                    // hanging pass does not stack objects on it. isWithinMapData guards the map
                    // edge.
                    for (int y = Mathf.CeilToInt(objectSize.y / 4f); y > 0; y--) {
                        for (int x = 0; x < SizeX; x++) {
                            if (tileMap.isWithinMapData(room.left + i + x, room.bottom + bottomOffset + y - 1)) {
                                tileMap.map_data[room.left + i + x, room.bottom + bottomOffset + y - 1].HangingObjectValue = 0;
                            }
                        }
                    }
                    // Advances by the prop's width in tiles. An 8.3-unit prop gives SizeX 9 and
                    // moves 2 tiles on. The (4, 0, 0) fallback from CreateObjectOfAppropriateSize
                    // moves 1 tile.
                    i += SizeX / 4;
                } else {
                    i += 1;
                }
            }
        }

        

        // Wall boards appear only above level 1. supportSettings is indexed by level number, so it
        // needs an entry at that index.
        if(playerData.GetLevel() > 1) {
            // The extra condition stops the whole loop when the trimmed room width reaches the map
            // width.
            for (int i = fromOnLeft+1; room.width + toOnRight - 1 < tileMap.size_x && i < (room.width + toOnRight)-1; i++) {//CAREFUL THIS DOESN'T GET OUT OF RANGE!
                // A bottom board goes on tiles still marked as open floor.
                // CreateObjectOfAppropriateSize zeroes the mark on tiles where a prop started.
                if (supportSettings[playerData.GetLevel()].BottomWallBoard != string.Empty && tileMap.map_data[room.left + i, room.bottom + bottomOffset].GroundObjectValue > 0) {
                    Vector3 pos = new Vector3((room.left + i) * 4, (room.bottom + bottomOffset) * 4, RoomObjectDepth);
                    tk2dBatchedSprite bsprite = new tk2dBatchedSprite();
                    bsprite.spriteCollection = supportCollection;
                    // Sprite names are the configured prefix plus a random suffix from 1 to
                    // BottomWallBoardCount inclusive.
                    string number = supportSettings[playerData.GetLevel()].BottomWallBoard + UnityEngine.Random.Range(1, supportSettings[playerData.GetLevel()].BottomWallBoardCount + 1);
                    bsprite.color = supportSettings[playerData.GetLevel()].colour;
                    bsprite.spriteId = supportCollection.GetSpriteIdByName(number);
                    bsprite.baseScale = new Vector3(1, 1, 1);
                    bsprite.relativeMatrix.SetTRS(pos, Quaternion.Euler(0, 0, 0), Vector3.one);
                    batchedSupports.Add(bsprite);
                }

                // A top board goes under any top-row tile that is not Inside, flipped by a
                // 180-degree rotation to hang from the ceiling.
                if(supportSettings[playerData.GetLevel()].TopWallBoard != string.Empty && tileMap.map_data[room.left+i, room.top].GetTileType() != TileType.Inside) {
                    Vector3 pos = new Vector3((room.left + i) * 4, (room.top - 1) * 4, RoomObjectDepth);
                    tk2dBatchedSprite bsprite = new tk2dBatchedSprite();
                    bsprite.spriteCollection = supportCollection;
                    string number = supportSettings[playerData.GetLevel()].TopWallBoard + UnityEngine.Random.Range(1, supportSettings[playerData.GetLevel()].TopWallBoardCount + 1);
                    bsprite.color = supportSettings[playerData.GetLevel()].colour;
                    bsprite.spriteId = supportCollection.GetSpriteIdByName(number);
                    bsprite.baseScale = new Vector3(1, 1, 1);
                    bsprite.relativeMatrix.SetTRS(pos, Quaternion.Euler(0, 0, 180), Vector3.one);
                    batchedSupports.Add(bsprite);
                }
            }

        }
        // Casino drapes on level 3, one per column inside the trimmed span, for rooms taller than
        // 4 tiles.
        if(room.height > 4 && playerData.GetLevel() == 3) {
            for(int i = fromOnLeft+1; i < (room.width + toOnRight)-1; i++) {
                tk2dSlicedSprite drap = Instantiate(DrapePrefab_casino, new Vector3((room.left + i) * 4, (room.top - 1) * 4, RoomObjectDepth), Quaternion.identity) as tk2dSlicedSprite;
                // The drape height is (height-4)*200 plus 0 to 49. A room of height 5 gives 200 to
                // 249 and height 6 gives 400 to 449, which the 400 check below separates.
                drap.dimensions = new Vector2(drap.dimensions.x, (room.height - 4) * 200 + UnityEngine.Random.Range(0, 50));
                if (drap.dimensions.y < 400) {
                    Destroy(drap);
                }
            }
        }
        // The hanging pass reads the row one above the ground row and starts one tile further in
        // from the left.
        if (hangingObjects != null && hangingObjects.Count > 0) {
            int i = fromOnLeft + 1;
            while (i < room.width + toOnRight) {
                if (tileMap.map_data[room.left + i, room.bottom + bottomOffset + 1].HangingObjectValue > 0) {
                    //Get it from objects
                    Vector3 objectSize = CreateObjectOfAppropriateSize(hangingObjects, new Vector3((room.left + i - 0.5f) * 4, (room.bottom + bottomOffset + 1 - 0.5f) * 4, RoomObjectDepth), tileMap.map_data[room.left + i, room.bottom + bottomOffset + 1].HangingObjectValue * 4, tileMap.map_data[room.left + i, room.bottom + bottomOffset + 1].HangingObjectValue * 4);

                    int SizeX = Mathf.CeilToInt(objectSize.x);
                    if (SizeX == 0) {
                        Debug.Log("WARNING: object was size 0 renderer. Make sure the core object has a minimum 4x4 renderer to tile properly");
                        return;
                    }

                    // Only the starting tile's hanging value is cleared here. Tiles covered
                    // further right are skipped because i jumps past them.
                    tileMap.map_data[room.left + i, room.bottom + bottomOffset + 1].HangingObjectValue = 0;

                    i += SizeX/4;
                } else {
                    i += 1;
                }
            }
        }
    }

    /// <summary>
    /// Tries up to ten random prefabs, then each prefab in list order, and returns the renderer
    /// bounds of the first one that fits within SizeX by SizeY world units. Fitting instances stay
    /// in the scene; the rest are destroyed. If nothing fits it returns (4, 0, 0), so callers step
    /// one tile and clear one row.
    /// </summary>
    private Vector3 CreateObjectOfAppropriateSize(List<Transform> theObjects, Vector3 pos, int SizeX, int SizeY) {
        int times = 0;
        while (times < 10) {
            Transform t = Instantiate(theObjects[UnityEngine.Random.Range(0, theObjects.Count)], pos, Quaternion.identity) as Transform;
            // Random attempts are parented under RoomObjectBatcher so BatchSprites includes them.
            // Instances from the ordered fallback loop below are not parented there and are not
            // added to AllRoomObjects.
            t.parent = RoomObjectBatcher.transform;
            // Only instances with an enabled renderer join the distance-culling list.
            if (t.renderer.enabled) {
                AllRoomObjects.Add(t.gameObject);
            }
            if (t.renderer.bounds.size.x <= SizeX) {
                if (t.renderer.bounds.size.y <= SizeY) {
                    //Set the grounded object value to 0.
                    tileMap.map_data[(int)tileMap.GetMapPosition(pos, true).x, (int)tileMap.GetMapPosition(pos, true).y].GroundObjectValue = 0;
                    return t.renderer.bounds.size;
                }
            }
            // A rejected instance is taken back off the culling list and destroyed before the next
            // try.
            times++;
            AllRoomObjects.Remove(t.gameObject);
            Destroy(t.gameObject);
        }

        for (int i = 0; i < theObjects.Count; i++) {
            Transform t = Instantiate(theObjects[i], pos, Quaternion.identity) as Transform;
            if (t.renderer.bounds.size.x <= SizeX) {
                if (t.renderer.bounds.size.y <= SizeY) {
                    //Set the grounded object value to 0.
                    tileMap.map_data[(int)tileMap.GetMapPosition(pos, true).x, (int)tileMap.GetMapPosition(pos, true).y].GroundObjectValue = 0;
                    return t.renderer.bounds.size;
                }
            }
            AllRoomObjects.Remove(t.gameObject);
            Destroy(t.gameObject);
        }
        // A 4-wide, zero-height result makes the caller advance one tile and clear no hanging
        // rows.
        return new Vector3(4, 0, 0);
    }

    /// <summary>
    /// Runs only on levels 0 and 1, the opposite of the wall-board branch in DoObjects. It adds two
    /// posts and two beams of random wood sprites around the room.
    /// </summary>
    public void AddRoomBorderSupports(DRoom room) {
        if (playerData.GetLevel() > 1) {
            return;
        }

        //Add supports for the room
        for (int i = 0; i < 2; i++) {
            // i = 0 puts a post at room.left and i = 1 puts one at room.right, both starting one
            // row below the bottom.
            Vector3 pos = new Vector3(room.left * 4, (room.bottom - 1) * 4, RoomObjectDepth);
            if (i == 1) {
                pos = new Vector3(room.right * 4, (room.bottom - 1) * 4, RoomObjectDepth);
            }
            float width = UnityEngine.Random.Range(1.6f, 2.0f);
            // With int arguments Random.Range returns -2, -1, 0 or 1, so the tilt is a whole
            // number of degrees.
            float rotation = UnityEngine.Random.Range(-2, 2);
            float height = room.height * 4;

            tk2dBatchedSprite bsprite = new tk2dBatchedSprite();
            bsprite.spriteCollection = supportCollection;
            string number = "Wood_0" + UnityEngine.Random.Range(1, 7);
            bsprite.color = supportSettings[playerData.GetLevel()].colour;
            bsprite.spriteId = supportCollection.GetSpriteIdByName(number);
            // The vertical scale is height/4, which is room.height, so the sprite stretches over
            // the room's full height.
            bsprite.baseScale = new Vector3(width, height / 4, 1);
            // Shifted up by half the length so the sprite's centre sits mid-span.
            pos.y += height / 2;
            bsprite.relativeMatrix.SetTRS(pos, Quaternion.Euler(0, 0, rotation), Vector3.one);
            batchedSupports.Add(bsprite);
        }

        // Horizontal beams along the rows below the bottom and below the top, (width-1) tiles
        // long, rotated -90 degrees and centred by shifting half their length to the right.
        for (int i = 0; i < 2; i++) {
            Vector3 pos = new Vector3(room.left * 4, (room.bottom - 1) * 4, RoomObjectDepth);
            if (i == 1) {
                pos = new Vector3(room.left * 4, (room.top - 1) * 4, RoomObjectDepth);
            }
            float width = UnityEngine.Random.Range(1.6f, 2.0f);
            float rotation = UnityEngine.Random.Range(-2, 2);
            float height = (room.width - 1) * 4;

            tk2dBatchedSprite bsprite = new tk2dBatchedSprite();
            bsprite.spriteCollection = supportCollection;
            // Picks one of Wood_01 to Wood_06; the int range excludes 7.
            string number = "Wood_0" + UnityEngine.Random.Range(1, 7);
            bsprite.color = supportSettings[playerData.GetLevel()].colour;
            bsprite.spriteId = supportCollection.GetSpriteIdByName(number);
            bsprite.baseScale = new Vector3(width, height / 4, 1);
            pos.x += height / 2;
            bsprite.relativeMatrix.SetTRS(pos, Quaternion.Euler(0, 0, -90 + rotation), Vector3.one);
            batchedSupports.Add(bsprite);
        }
    }

    /// <summary>
    /// Decorates a corridor using whichever ground and hanging prefab lists were loaded last.
    /// </summary>
    public void DecorateCorridoor(DRoom room) {
        if (room.SpecialIdentifier == "EntranceHall" || room.SpecialIdentifier == "EntranceHallBack") {
            //Do an entrance chandelier thing.
            List<RoomLight> lightObjects = new List<RoomLight>(Resources.LoadAll<RoomLight>("BackgroundProps/SecurityLevel" + playerData.GetLevel() + "/Corridor"));
            // The chandelier probe starts two tiles in from the left for EntranceHall and two
            // tiles in from the right for EntranceHallBack, at the corridor's centre row.
            Vector3 lightObj = new Vector3((room.SpecialIdentifier == "EntranceHall" ? room.left + 2 : room.right - 2) * 4, room.center_y * 4, RoomObjectDepth);
            RaycastHit hit;
            // Casts up to 20 units upward against groundCheckMask. A light is placed only if the
            // hit collider carries a Tile whose LightObjectValue is still nonzero, and it is
            // parented to that collider. It is not added to AllRoomLights, so Update never culls
            // it.
            if (Physics.Raycast(lightObj, Vector3.up, out hit, 20,groundCheckMask)) {
                Tile hitTile = hit.collider.GetComponent<Tile>();
                if (hitTile != null && hitTile.LightObjectValue != 0) {
					RoomLight LightObject = Instantiate(lightObjects[UnityEngine.Random.Range(0,lightObjects.Count)], new Vector3(hit.point.x, hit.point.y, RoomObjectDepth), Quaternion.identity) as RoomLight;
					LightObject.transform.parent = hit.collider.transform;
                }
            }
        }

        if (room.CorridoorType == CorridoorType.Horizontal) {
            // Horizontal corridors place objects on the row one above their bottom.
            DoObjects(groundedObjects, hangingObjects, room, 1, -1, 1);
        }

        if (room.CorridoorType == CorridoorType.Horizontal) {
            //Do supports
            int fourFromFloor = (room.bottom + 1);

            for (int i = 1; i < room.width - 1; i++) {
                // Skips columns whose bottom tile lies inside a room.
                if (tileMap.IsPointInRoom(room.left + i, room.bottom, false) != null) {//CHANCE IS IF A ROOM MIGHT GET TOO BIG THIS WILL NO LONGER WORK!
                    continue;
                }
                // Skips columns where the corridor's bottom row tile is Inside or the two tiles
                // above bottom+1 are both Inside, so posts go only where there is floor and no
                // open space above.
                if (tileMap.map_data[room.left+i, fourFromFloor-1].GetTileType() == TileType.Inside) {
                    continue;
                }
                
                if (tileMap.map_data[room.left+i, fourFromFloor+1].GetTileType() == TileType.Inside && tileMap.map_data[room.left+i, fourFromFloor+2].GetTileType() == TileType.Inside) {
                    continue;
                }

                Vector3 pos1 = new Vector3((room.left + i) * 4, room.bottom * 4+2, RoomObjectDepth);
                RaycastHit hit;
                // The post starts 2 units above the bottom row and its length is measured by a
                // 30-unit upward raycast against SupportSizeMask. A miss places no post.
                if (Physics.Raycast(pos1, Vector3.up, out hit, 30, SupportSizeMask)) {
                    float width = UnityEngine.Random.Range(supportSettings[playerData.GetLevel()].minX, supportSettings[playerData.GetLevel()].maxX);
                    float rotation = UnityEngine.Random.Range(supportSettings[playerData.GetLevel()].minRot, supportSettings[playerData.GetLevel()].maxRot);
                    float height = Vector3.Distance(pos1, hit.point);
                    {
                        tk2dBatchedSprite bsprite = new tk2dBatchedSprite();
                        bsprite.spriteCollection = supportCollection;
                        int chosenNumber = UnityEngine.Random.Range(1, supportSettings[playerData.GetLevel()].HorizontalCount + 1);
                        string number = supportSettings[playerData.GetLevel()].HorizontalGraphic + chosenNumber;
                        bsprite.color = supportSettings[playerData.GetLevel()].colour;
                        bsprite.spriteId = supportCollection.GetSpriteIdByName(number);
                        // The vertical scale is length/3, and the position is raised by half the
                        // length to centre the sprite on the span.
                        bsprite.baseScale = new Vector3(width, height / 3, 1);
                        pos1.y += height / 2;
                        bsprite.relativeMatrix.SetTRS(pos1, Quaternion.Euler(0, 0, rotation), Vector3.one);
                        batchedSupports.Add(bsprite);
                    }
                }
            }
        } else if (room.CorridoorType == CorridoorType.Vertical) {
            //Do supports
            int oneFromLeft = room.left;
            // One-tile-wide corridors use room.left itself as the column next to the wall.
            if (room.width > 1) {
                oneFromLeft += 1;
            }
            for (int i = 1; i < room.height - 1; i++) {
                float centre = room.left +(room.width /2.0f);
                Vector3 pos = new Vector3((centre)*4 - 4, (room.bottom + i) * 4, 0);
                // On level 2 and above, every odd row gets a corridor light prefab for the level:
                // 3, 4 and 5 have their own prefab, and every other level uses the mansion one.
                if (playerData.GetLevel() >= 2 && i % 2 != 0) {
                    Transform VerticalCorridorLight;
                    if (playerData.GetLevel() == 3) {
                        VerticalCorridorLight = Instantiate(VerticalCorridorLight_casino, pos, Quaternion.identity) as Transform;
                    }else if (playerData.GetLevel() == 4) {
                        VerticalCorridorLight = Instantiate(VerticalCorridorLight_bank, pos, Quaternion.identity) as Transform;
                    }
                    else if (playerData.GetLevel() == 5)
                    {
                        VerticalCorridorLight = Instantiate(VerticalCorridorLight_police, pos, Quaternion.identity) as Transform;
                    }
                    else {
                        VerticalCorridorLight = Instantiate(VerticalCorridorLight_mansion, pos, Quaternion.identity) as Transform;
                    }

                    if (VerticalCorridorLight != null) {
                        AllVerticalCorridorLights.Add(VerticalCorridorLight.gameObject);
                    }
                }

                // Only the topmost decorated row, height-2, triggers the lift column, and only on
                // levels 2 and 5.
                if (i == room.height-2) {
                    //Top floor, add lifts
                    if (playerData.GetLevel() == 2 || playerData.GetLevel() == 5) {
                        DoMansionLifts(room.center_x, room.bottom + i);
                    }
                }

                if (tileMap.IsPointInRoom(room.left, room.bottom + i, false) != null) {
                    continue;
                }
                // The horizontal brace is skipped when the row starts in a room, when the tile
                // left of the column is Inside, when the two tiles to its right are both Inside,
                // or when either of them is a Window.
                if (tileMap.map_data[oneFromLeft-1, room.bottom + i].GetTileType() == TileType.Inside) {
                    continue;
                }
                
                if (tileMap.map_data[oneFromLeft+1, room.bottom + i].GetTileType() == TileType.Inside && tileMap.map_data[oneFromLeft+2, room.bottom + i].GetTileType() == TileType.Inside) {
                    continue;
                }
                if (tileMap.map_data[oneFromLeft+1, room.bottom + i].GetTileType() == TileType.Window || tileMap.map_data[oneFromLeft+2, room.bottom + i].GetTileType() == TileType.Window) {
                    continue;
                }

                Vector3 pos1 = new Vector3((oneFromLeft)*4-2, (room.bottom + i) * 4, 0);
                RaycastHit hit;
                // Casts right from half a tile left of the column, up to 10 units, to measure the
                // brace length. The sprite is rotated -90 degrees and shifted right by half that
                // length.
                if (Physics.Raycast(pos1, Vector3.right, out hit, 10, SupportSizeMask)) {
                    float width = UnityEngine.Random.Range(supportSettings[playerData.GetLevel()].minX, supportSettings[playerData.GetLevel()].maxX);
                    float rotation = UnityEngine.Random.Range(supportSettings[playerData.GetLevel()].minRot, supportSettings[playerData.GetLevel()].maxRot);
                    float height = Vector3.Distance(pos1, hit.point);
                    {
                        tk2dBatchedSprite bsprite = new tk2dBatchedSprite();
                        bsprite.spriteCollection = supportCollection;
                        bsprite.color = supportSettings[playerData.GetLevel()].colour;
                        int chosenNumber = UnityEngine.Random.Range(1, supportSettings[playerData.GetLevel()].VerticalCount + 1);
                        string number = supportSettings[playerData.GetLevel()].VerticalGraphic + chosenNumber;
                        bsprite.spriteId = supportCollection.GetSpriteIdByName(number);
                        bsprite.baseScale = new Vector3(width, height / 3, 1);
                        pos1.x += height / 2;
                        bsprite.relativeMatrix.SetTRS(pos1, Quaternion.Euler(0, 0, -90 + rotation), Vector3.one);
                        batchedSupports.Add(bsprite);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies every queued background support into the batcher and rebuilds it without colliders,
    /// with flattened depth and camera sorting, then does the same for the foreground list. The
    /// lists are not cleared, so a second call rebuilds with everything queued so far.
    /// </summary>
    public void BatchSupports()
    {
        supportBatcher.batchedSprites = new tk2dBatchedSprite[batchedSupports.Count];
        for (int i = 0; i < batchedSupports.Count; i++)
        {
            supportBatcher.batchedSprites[i] = batchedSupports[i];
        }
        supportBatcher.SetFlag(tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);
        supportBatcher.SetFlag(tk2dStaticSpriteBatcher.Flags.FlattenDepth, true);
        supportBatcher.SetFlag(tk2dStaticSpriteBatcher.Flags.SortToCamera, true);
        supportBatcher.Build();

        BatchSupportsFG();
    }

    public void BatchSupportsFG() {
        supportBatcherFG.batchedSprites = new tk2dBatchedSprite[batchedSupportsFG.Count];
        for (int i = 0; i < batchedSupportsFG.Count; i++) {
            supportBatcherFG.batchedSprites[i] = batchedSupportsFG[i];
        }
        supportBatcherFG.SetFlag(tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);
        supportBatcherFG.SetFlag(tk2dStaticSpriteBatcher.Flags.FlattenDepth, true);
        supportBatcherFG.SetFlag(tk2dStaticSpriteBatcher.Flags.SortToCamera, true);
        supportBatcherFG.Build();
    }

    /// <summary>
    /// Walks down the column from y, at most 30 rows. Each step queues a lift_top one tile above
    /// the current row, a random lift_middle_1 to 4 where this tile and the next one down are both
    /// not Wall, and a lift_bottom followed by a stop where the next one down is Wall or
    /// Indestructible.
    /// </summary>
    private void DoMansionLifts(int x, int y) {
        for (int i = 0; i < 30; i++) {//thirty Floors should be enough
            tk2dBatchedSprite bsprite = new tk2dBatchedSprite();
            bsprite.spriteCollection = supportCollection;
            bsprite.color = supportSettings[playerData.GetLevel()].colour;
            bsprite.spriteId = supportCollection.GetSpriteIdByName("lift_top");
            bsprite.baseScale = new Vector3(1, 1, 1);
            bsprite.relativeMatrix.SetTRS(new Vector3(x * 4, (y - i + 1) * 4, 0), Quaternion.Euler(0, 0, 0), Vector3.one);
            batchedSupportsFG.Add(bsprite);
            // The (y - i - 1) > 1 guard keeps the lookups above row 1. Trace with y=10 and a Wall
            // at 7: tops go at 11, 10 and 9, middles at 10 and 9, and the bottom at 8, where the
            // walk ends.
            if ((y - i - 1) > 1 && tileMap.map_data[x, y - i].GetTileType() != TileType.Wall && tileMap.map_data[x, y - i - 1].GetTileType() != TileType.Wall) {

                bsprite = new tk2dBatchedSprite();
                bsprite.spriteCollection = supportCollection;
                bsprite.color = supportSettings[playerData.GetLevel()].colour;
                string startName = "lift_middle_" + UnityEngine.Random.Range(1, 5);
                bsprite.spriteId = supportCollection.GetSpriteIdByName(startName);
                bsprite.baseScale = new Vector3(1, 1, 1);
                bsprite.relativeMatrix.SetTRS(new Vector3(x * 4, (y - i) * 4, 0), Quaternion.Euler(0, 0, 0), Vector3.one);
                batchedSupportsFG.Add(bsprite);
            }
            if ((y - i - 1) > 1 && tileMap.map_data[x, y - i].GetTileType() != TileType.Wall) {
                if (tileMap.map_data[x, y - i - 1].GetTileType() == TileType.Wall || tileMap.map_data[x, y - i - 1].GetTileType() == TileType.Indestructible) {
                    //Lowest floor of the elevator
                    bsprite = new tk2dBatchedSprite();
                    bsprite.spriteCollection = supportCollection;
                    bsprite.color = supportSettings[playerData.GetLevel()].colour;
                    bsprite.spriteId = supportCollection.GetSpriteIdByName("lift_bottom");
                    bsprite.baseScale = new Vector3(1, 1, 1);
                    bsprite.relativeMatrix.SetTRS(new Vector3(x * 4, (y - i) * 4, 0), Quaternion.Euler(0, 0, 0), Vector3.one);
                    batchedSupportsFG.Add(bsprite);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Linear search on exact path text; returns the first match or null when none matches.
    /// </summary>
    public DirectoryNameLookUp GetLookupTable(string path) {
        foreach (DirectoryNameLookUp dir in directoryNameLookUpTable) {
            if (dir.Path == path) {
                return dir;
            }
        }
        return null;
    }

    /// <summary>
    /// Maps the room type to its prop folder name; any other room type is left undecorated.
    /// </summary>
    public void DecorateRoomBackground(DRoom room) {
        switch (room.RoomType) {
            case RoomType.Generic:
                DecorateRoom(room, "Generic");
                break;
            case RoomType.Cellar:
                DecorateRoom(room, "Cellar");
                break;

            case RoomType.Attic:
                DecorateRoom(room, "Attic");
                break;

            case RoomType.Entrance:
                DecorateRoom(room, "Entrance");
                break;
        }
    }
}
