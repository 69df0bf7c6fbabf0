/*
 * Builds a randomized, grid-based building level when the scene starts, and afterwards answers
 * grid and world-position queries about it. Awake seeds Unity's random generator. Start sizes a
 * Tile grid by level, fills it with Brick, carves rooms that pass RoomCollides, links them with
 * tunnels and cuts the two edge entrances. It then layers doors, walls, roof and side cut-outs,
 * computers, security stations, windows, skylights, steps and arches, and on the top level the
 * vault, before handing off to the background, decorator and rooftop managers for graphics and
 * batching. Every pass reads and rewrites the shared map_data grid and the rooms and corridoors
 * lists, and later passes test tile types left by earlier ones, so reordering the calls in Start
 * changes the layout.
 */
using UnityEngine;
using System.Collections.Generic;
using tk2dRuntime.TileMap;

/// <summary>
/// With ExecuteInEditMode, Unity also calls Awake, Start and Update on this component in the
/// editor, so generation and the debug outline drawing are not limited to play mode.
/// </summary>
[ExecuteInEditMode]
public class DTileMap : MonoBehaviour
{
    /// <summary>
    /// Grid width and height in tiles; Start overwrites both before map_data is allocated, so
    /// values set in the inspector are replaced.
    /// </summary>
    public int size_x;
    public int size_y;
    /// <summary>
    /// Read only when useOverride is true; otherwise Awake replaces it with five random letters.
    /// </summary>
    public string seed = string.Empty;
    /// <summary>
    /// Tile (a, b) is spawned at world (a*4, b*4), and RealWorldPosition, GetMapPosition and
    /// FillExterior convert with this same value.
    /// </summary>
    private int tileColliderSize = 4;         //This will determine the size of the Bounding Box AND the Tiles spawned....

    public Tile TilePrefab;
    public GameObject ExteriorBottom;
    public OutsideTile OutsideTile;
    public SetSpritePerTileSet CeilingArch;
    public TODManager todManager;
    /// <summary>
    /// Indexed [column, row] with row 0 at the bottom: DoTunneling moves Up by incrementing y, and
    /// room.bottom is below room.top. It stays null until Start allocates it.
    /// </summary>
    public Tile[,] map_data;
    /// <summary>
    /// Set by ConnectRoomToOutside to one row below the entrance room's bottom. MakeRoof,
    /// DigInSides and FillExterior read these, so they must run after both entrances exist.
    /// </summary>
    public int groundLevel_left;
    public int groundLevel_right;
    /// <summary>
    /// Holds the random rooms plus the vault and the two entrance halls that ConnectRoomToOutside
    /// appends; the in-place shuffle in Start reorders it.
    /// </summary>
    private List<DRoom> rooms;
    /// <summary>
    /// Each entry is a bounding box around a tunnel, recorded after the tunnel is dug; the tiles
    /// themselves live only in map_data.
    /// </summary>
    public List<DRoom> corridoors;
    /// <summary>
    /// After Start this refers to the same list object as rooms, not a copy.
    /// </summary>
    private List<DRoom> jumbledRooms;
    /// <summary>
    /// These are the rooms chosen as the leftmost and rightmost, not the entrance-hall DRoom
    /// objects built for them.
    /// </summary>
    public DRoom Entrance_left;
    public DRoom Entrance_right;
    /// <summary>
    /// Set only when the level equals maxSecurityLevel; null on other levels.
    /// </summary>
    public DRoom AIVault;
    private DRoom LowestRoom;
    public DRoom HighestRoom;
    public DRoom SecurityRoom;
    /// <summary>
    /// Turns true only as the last step of Start, so other code can poll it before reading the map.
    /// </summary>
    public bool isFinished = false;
    public PlayerData playerData;
    public SystemData systemData;
    public WeatherManager weatherManager;
    public MapObjectSpawner mapObjectSpawner;
    /// <summary>
    /// When the level equals this value, Start builds the vault and DetermineComputerPosition
    /// places no computers.
    /// </summary>
    public int maxSecurityLevel = 5;
    public bool useOverride = false;
    public TileManager tileManager;
    public BackgroundTileManager backgroundTileManager;
    public RoomDecorator roomDecorator;
    public RooftopManager roofTopManager;
    public tk2dStaticSpriteBatcher TileBatcher;
    public Transform backgroundBatcher;
    public Thinksquirrel.Utilities.CameraShake cameraShake;
    public BulletTime bulletTime;
    public PauseManager pauseManager;
    public LayerMask groundCheckMask;
    public bool IsTutorial;


    /// <summary>
    /// The integer seed actually fed to Random, recorded in Awake so a layout can be traced back to
    /// it.
    /// </summary>
    public int SeedActual;

    /// <summary>
    /// Up means +y and Down means -y in DoTunneling; Left and Right move along x.
    /// </summary>
    enum Direction
    {
        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// World units per tile; every world/grid conversion in this class divides or multiplies by
    /// this.
    /// </summary>
    public int GetColliderSize()
    {
        return tileColliderSize;
    }


    /// <summary>
    /// Returns the live list, so callers see the shuffled order and any later additions.
    /// </summary>
    public List<DRoom> GetRooms()
    {
        return rooms;
    }

    /// <summary>
    /// Runs before Start, so the seed is fixed before any generation call draws a random number.
    /// </summary>
    void Awake()
    {
        if (useOverride)
        {
            Random.seed = seed.GetHashCode();
        }
        else
        {
            seed = string.Empty;
            // int Random.Range excludes its upper bound, so each character is a code from 65 to
            // 89, the uppercase letters A to Y.
            for (int i = 0; i < 5; i++)
                seed += (char)Random.Range(65, 90);

            Random.seed = seed.GetHashCode();
        }
        // Read back from Random.seed after seeding, so it holds the value actually used in both
        // branches.
        SeedActual = Random.seed;
    }

    /// <summary>
    /// Kept as a field, not a local, so DetermineComputerPosition's running count survives across
    /// its loop over rooms.
    /// </summary>
    private int computerCount = 0;

    // Use this for initialization
    void Start()
    {
        // Load must run before any GetLevel call below, because the level drives the grid size,
        // room fractions and every later pass.
        playerData.Load();
        weatherManager.ChooseWeather();
        tileManager.LoadInLevelSpecificTileSets(playerData.GetLevel());
        // A base of 28 columns (20 rows) is scaled by a level-dependent factor from
        // Maths.GetFloatAsBetween, then 0–4 random tiles are added, since int Random.Range
        // excludes 5.
        size_x = ((int)(28f * Maths.GetFloatAsBetween(playerData.GetLevel(), 0, 5, 1f, 2))) + Random.Range(0, 5);
        size_y = ((int)(20f * Maths.GetFloatAsBetween(playerData.GetLevel(), 0, 5, 1, 2f))) + Random.Range(0, 5);
        DRoom newRoom;
        // A room's width is drawn from size_x / roomMaxFraction_x up to size_x /
        // roomMinFraction_x. For example, size_x 30 with fractions 7 and 3 gives Random.Range(4,
        // 10), so widths of 4 to 9 tiles. Height works the same way with size_y.
        int roomMinFraction_x = 3;
        int roomMaxFraction_x = 7;
        int roomMinFraction_y = 3;
        int roomMaxFraction_y = 7;

        if (playerData.GetIsShowBuild())
        {
            // A show build gets 34–40 by 23–29 tiles, replacing the level-based size.
            size_x = 34 + Random.Range(0, 7);
            size_y = 23 + Random.Range(0, 7);
        }

        if (playerData.GetLevel() == 0)
        {
            roomMinFraction_x = 3;
            roomMaxFraction_x = 4;
            roomMinFraction_y = 4;
            roomMaxFraction_y = 5;
        }

        if (playerData.GetLevel() == 2)
        {
            roomMinFraction_x = 3;
            roomMaxFraction_x = 4;
            roomMinFraction_y = 5;
            roomMaxFraction_y = 5;
        }

        if (playerData.GetLevel() == 3)
        {
            // This runs after the show-build branch, so level 3 always gets a tall, narrow grid of
            // 28–32 by 53–57 tiles.
            size_x = 28 + Random.Range(0, 5);
            size_y = 47 + Random.Range(6, 11);
            roomMinFraction_x = 2;
            roomMaxFraction_x = 3;
            roomMinFraction_y = 9;
            roomMaxFraction_y = 7;
        }

        if (playerData.GetLevel() == 4)
        {
            roomMinFraction_x = 3;
            roomMaxFraction_x = 4;
            roomMinFraction_y = 5;
            roomMaxFraction_y = 8;
        }

        if (playerData.GetLevel() == 5)
        {
            roomMinFraction_x = 5;
            roomMaxFraction_x = 8;
            roomMinFraction_y = 8;
            roomMaxFraction_y = 9;
        }

        // Allocated only after every size override above, because the loops below and all later
        // passes index it by these final sizes.
        map_data = new Tile[size_x, size_y];

        Debug.Log("Generated a map of size: (" + size_x + ", " + size_y + ") at Level " + playerData.GetLevel());
        for (int a = 0; a < size_x; a++)
        {
            for (int b = 0; b < size_y; b++)
            {
                // Every cell starts as Brick; rooms and tunnels are carved out of this solid block
                // afterwards.
                Tile tile = Instantiate(TilePrefab, new Vector3(a * tileColliderSize, b * tileColliderSize, 0), Quaternion.identity) as Tile;
                tile.SetupTileManager(tileManager);
                tile.transform.parent = TileBatcher.transform;
                map_data[a, b] = tile;
                map_data[a, b].SetTileType(TileType.Brick);
                map_data[a, b].SetPositionInMap(a, b);
            }
        }
        // Both batchers are built right after the tiles are created and parented under
        // TileBatcher.
        TileBatcher.Build();
        tileManager.DetailsBatcher.Build();


        rooms = new List<DRoom>();
        corridoors = new List<DRoom>();

        //Create Vault at the max security level..
        if (playerData.GetLevel() == maxSecurityLevel)
        {
            // The vault is added before any random room so RoomCollides keeps other rooms out of
            // its 9×9 area. It is centred horizontally, and its bottom sits 9 rows below the
            // grid's middle row.
            newRoom = new DRoom();
            newRoom.width = 9;
            newRoom.height = 9;
            newRoom.left = (size_x / 2) - (newRoom.width / 2);
            newRoom.bottom = size_y / 2 - newRoom.height;
            AIVault = newRoom;
            newRoom.SpecialIdentifier = "BasiliskRoom";
            rooms.Add(newRoom);
        }

        // The budget is 25 attempts per column; for example, size_x 30 gives 750. Only collisions
        // spend it, so the loop ends when the budget reaches zero or the number of rooms placed
        // reaches the shrinking budget.
        int attemptToGo = size_x * 25;
        while (rooms.Count < attemptToGo && attemptToGo > 0)
        {
            int w = Random.Range(size_x / roomMaxFraction_x, size_x / roomMinFraction_x);
            int h = Random.Range(size_y / roomMaxFraction_y, size_y / roomMinFraction_y);
            newRoom = new DRoom();
            // left is drawn from 3 to size_x - w - 4 and bottom from 2 to size_y - h - 2, which
            // keeps a margin of solid tiles around the rooms for entrances and exterior carving.
            newRoom.left = Random.Range(3, size_x - w - 3);
            newRoom.bottom = Random.Range(2, size_y - h - 1);
            newRoom.width = w;
            newRoom.height = h;
            if (!RoomCollides(newRoom))
                rooms.Add(newRoom);
            else
            {
                attemptToGo--;
                if (attemptToGo <= 0)
                    break;
            }
        }

        Debug.Log("Managed " + rooms.Count + " rooms.");
        // Each room's outline becomes Wall and its interior Empty, tagged with the room, before
        // any tunnels are dug.
        foreach (DRoom r in rooms)
            MakeRoom(r);

        // This first pass runs before any tunnels exist; the second call after GoThroughEachRoom
        // catches walls that tunnels have since opened.
        MakeDoors();

        // Each room first tries to tunnel down to a room below, then left, then right, stopping at
        // the first that finds a target. The returned room is used only to decide whether to try
        // the next direction.
        foreach (DRoom loopRoom in rooms)
        {
            DRoom tmp;

            switch (playerData.GetLevel())
            {
                case 0:
                    tmp = connectRoomsVertically(loopRoom, 1f);
                    if (tmp == null)
                        tmp = connectRoomsHorizontally(loopRoom, Direction.Left, 1);
                    if (tmp == null)
                        tmp = connectRoomsHorizontally(loopRoom, Direction.Right, 1);
                    break;
                case 1:
                    // At level 1 the downward link is attempted only about half the time, so more
                    // rooms fall back to horizontal tunnels.
                    tmp = connectRoomsVertically(loopRoom, 0.5f);
                    if (tmp == null)
                        tmp = connectRoomsHorizontally(loopRoom, Direction.Left, 1);
                    if (tmp == null)
                        tmp = connectRoomsHorizontally(loopRoom, Direction.Right, 1);
                    break;
                default:
                    tmp = connectRoomsVertically(loopRoom, 1f);
                    if (tmp == null)
                    {
                        tmp = connectRoomsHorizontally(loopRoom, Direction.Left, 1);
                        if (tmp == null)
                        {
                            tmp = connectRoomsHorizontally(loopRoom, Direction.Right, 1);
                        }
                    }
                    break;
            }
        }

        // Ties on center_x keep the earlier room in the list.
        Entrance_left = rooms[0];
        foreach (DRoom loopRoom in rooms)
        {
            if (loopRoom.center_x < Entrance_left.center_x)
                Entrance_left = loopRoom;
        }

        // ConnectRoomToOutside appends the entrance hall to rooms, so the searches below also
        // consider it.
        ConnectRoomToOutside(Entrance_left, 0);

        Entrance_right = rooms[0];
        foreach (DRoom loopRoom in rooms)
        {
            if (loopRoom.center_x > Entrance_right.center_x)
                Entrance_right = loopRoom;
        }
        ConnectRoomToOutside(Entrance_right, size_x - 1);

        // The scan runs after both halls are appended, so a hall can be chosen as the lowest or
        // highest room.
        LowestRoom = rooms[0];
        HighestRoom = rooms[0];
        foreach (DRoom loopRoom in rooms)
        {
            if (loopRoom.bottom < LowestRoom.bottom)
                LowestRoom = loopRoom;

            if (loopRoom.bottom > HighestRoom.bottom)
                HighestRoom = loopRoom;
        }

        // ConnectLower tunnels upward from the lowest room.
        if (LowestRoom != Entrance_left)
        {
            ConnectLower(LowestRoom);
        }

        // A Fisher–Yates shuffle done in place on the same list, so rooms itself is reordered and
        // rooms[0] afterwards is no longer the vault. DetermineComputerPosition and
        // SetupSecurityStation walk this random order.
        jumbledRooms = rooms;
        for (int i = 0; i < jumbledRooms.Count; i++)
        {
            DRoom temp = jumbledRooms[i];
            int randomIndex = UnityEngine.Random.Range(i, jumbledRooms.Count);
            jumbledRooms[i] = jumbledRooms[randomIndex];
            jumbledRooms[randomIndex] = temp;
        }

        // Runs after all tunnelling, so its double walls overwrite any tunnel tiles that reached
        // the vault's edges.
        if (playerData.GetLevel() == maxSecurityLevel)
            MakeAIVault();



        // Adds pillars, spikes and level-5 wall blocks inside rooms before the second door pass
        // and the wall pass.
        GoThroughEachRoom();

        // Tunnels now open room walls, so this pass can find door spots that the first pass could
        // not.
        MakeDoors();
        // Any Brick touching open space becomes Wall here. MakeRoof, MakeWindows and the later
        // checks all test for Wall, so this must precede them.
        GoThroughEveryTile();

        DetermineComputerPosition();
        // Needs groundLevel_left and groundLevel_right from ConnectRoomToOutside, and it turns the
        // solid mass above the building into ExteriorEmpty.
        MakeRoof();
        // The cut-out width grows with the level: 4 columns per level on each side, and none at
        // level 0.
        DigInSides(playerData.GetLevel() * 4);
        SetupSecurityStation();
        // Windows are placed only where a tile has ExteriorEmpty on one side, so this must follow
        // MakeRoof and DigInSides.
        MakeWindows();
        MakeSkylights();
        MakeSteps();
        MakeArches();
        FillExterior();

        // The door and spike cleanup runs after steps, arches and the exterior are placed.
        FinalSillyDoorAndSpikeCheck();

        //***BACKGROUNDS***
        DRoom lowestEnterence = Entrance_left.bottom < Entrance_right.bottom ? Entrance_left : Entrance_right;
        todManager.Setup(); //Randomly set TOD
        backgroundTileManager.BackgroundAllEmptyTiles();
        // Corridors are skinned before rooms, and both run after every empty tile has received a
        // default background.
        SkinCorridoor(lowestEnterence);
        SkinRoom(lowestEnterence);


        // Bordering runs for corridors first, then for rooms.
        foreach (DRoom loopRoom in corridoors)
            backgroundTileManager.BorderRoom(loopRoom);
        foreach (DRoom loopRoom in rooms)
            backgroundTileManager.BorderRoom(loopRoom);

        // Final per-tile pass: any remaining Brick becomes Wall, the tile value is computed, and
        // then a graphic is chosen.
        for (int x = 0; x < size_x; x++)
        {
            for (int y = 0; y < size_y; y++)
            {
                if (map_data[x, y].GetTileType() == TileType.Brick)
                    map_data[x, y].SetTileType(TileType.Wall);

                // The roof tile set is used when the tile above is ExteriorEmpty or the tile is in
                // the top row. The top-row test is checked first, so y + 1 is never read out of
                // range. Otherwise a surface Wall gets the level material and everything else gets
                // stone.
                map_data[x, y].DetermineTileValue();

                //Apply the Roof Graphics...
                if (((y < (size_y - 1)) && map_data[x, y + 1].GetTileType() == TileType.ExteriorEmpty) || (y == (size_y - 1)))
                    map_data[x, y].DetermineTileGraphic(tileManager.RoofTileSet, tileManager.roofMaterial);
                else if (IsSurfaceTileType(x, y) && map_data[x, y].GetTileType() == TileType.Wall)
                    map_data[x, y].DetermineTileGraphic(tileManager.TileSet, tileManager.LevelTileMaterial);
                else
                    map_data[x, y].DetermineTileGraphic(tileManager.TileSet, tileManager.stoneMaterial);

                //Apply Backgrounds
                backgroundTileManager.SpawnBackgroundTile(x, y, map_data[x, y].room);
            }
        }

        // The background sprites are batched only after every tile has spawned its background in
        // the loop above.
        backgroundTileManager.BatchSprites();
        roomDecorator.CalculateTileGroundObjectValues();
        roofTopManager.SetupRooftop();
        roofTopManager.AddRoofSlopes();

        // Rooms and corridors are decorated only after CalculateTileGroundObjectValues and the
        // rooftop setup.
        foreach (DRoom loopRoom in rooms)
        {
            roomDecorator.DecorateRoomBackground(loopRoom);
            roomDecorator.AddRoomBorderSupports(loopRoom);
        }

        roomDecorator.LoadInForCorridoor();
        foreach (DRoom loopRoom in corridoors)
        {
            roomDecorator.DecorateCorridoor(loopRoom);
        }

        roomDecorator.BatchSupports();
        roomDecorator.BatchSprites();

        // Tile batch objects are created only after every tile has its final type and graphic.
        tileManager.CreateTileBatchObjects();
        tileManager.SetupDestroyedTileBatch();

        isFinished = true;

        // A forced collection runs once after generation, when the many temporary objects made
        // during the build are no longer referenced.
        System.GC.Collect();
    }

    /// <summary>
    /// True only for the even tile values 2 through 14; 0, odd values and values above 14 count as
    /// non-surface. The values come from Tile.DetermineTileValue, so this must run after it.
    /// </summary>
    private bool IsSurfaceTileType(int x, int y)
    {
        int tValue = map_data[x, y].GetTileValue();
        if (tValue == 2 || tValue == 4 || tValue == 6 || tValue == 8 || tValue == 10 || tValue == 12 || tValue == 14)
            return true;

        return false;
    }

    /// <summary>
    /// Gives each corridor a type and one of two backgrounds chosen by a coin flip, using the same
    /// attic, cellar and generic rules as SkinRoom.
    /// </summary>
    private void SkinCorridoor(DRoom lowestEnterence)
    {
        foreach (DRoom loopRoom in corridoors)
        {
            // Attic when the corridor is within 3–4 rows of the grid top, or when the tile two
            // columns in from its left edge, 3 or 4 rows above its top, is exterior. Each bounds
            // test comes before the matching index, so the || short-circuits before any
            // out-of-range read.
            if (loopRoom.top + 3 >= size_y || map_data[loopRoom.left + 2, loopRoom.top + 3].GetTileType() == TileType.ExteriorEmpty || loopRoom.top + 4 >= size_y || map_data[loopRoom.left + 2, loopRoom.top + 4].GetTileType() == TileType.ExteriorEmpty)
            {
                loopRoom.RoomType = RoomType.Attic;
                loopRoom.ChangeBackgroundType((BackgroundType)(Random.value < 0.5f ? BackgroundType.CorridoorAttic : BackgroundType.CorridoorAtticDusty), this);
            }
            else if (loopRoom.bottom < lowestEnterence.bottom)
            {
                loopRoom.RoomType = RoomType.Cellar;
                loopRoom.ChangeBackgroundType((BackgroundType)(Random.value < 0.5f ? BackgroundType.CorridoorCellar : BackgroundType.CorridoorCellarDark), this);
            }
            else
            {
                loopRoom.RoomType = RoomType.Generic;
                loopRoom.ChangeBackgroundType((BackgroundType)(Random.value < 0.5f ? BackgroundType.CorridoorRandom1 : BackgroundType.CorridoorRandom2), this);
            }
        }
    }

    /// <summary>
    /// Uses the same attic, cellar and generic rules as SkinCorridoor, but with room backgrounds.
    /// </summary>
    private void SkinRoom(DRoom lowestEnterence)
    {
        foreach (DRoom loopRoom in rooms)
        {
            if (loopRoom.top + 3 >= size_y || map_data[loopRoom.left + 2, loopRoom.top + 3].GetTileType() == TileType.ExteriorEmpty || loopRoom.top + 4 >= size_y || map_data[loopRoom.left + 2, loopRoom.top + 4].GetTileType() == TileType.ExteriorEmpty)
            {
                loopRoom.RoomType = RoomType.Attic;
                loopRoom.ChangeBackgroundType((BackgroundType)(Random.value < 0.5f ? BackgroundType.AtticRandom1 : BackgroundType.AtticDusty2), this);
            }
            else if (loopRoom.bottom < lowestEnterence.bottom)
            {
                loopRoom.RoomType = RoomType.Cellar;
                loopRoom.ChangeBackgroundType((BackgroundType)(Random.value < 0.5f ? BackgroundType.CellarRandom1 : BackgroundType.CellarDark1), this);
            }
            else
            {
                loopRoom.RoomType = RoomType.Generic;
                loopRoom.ChangeBackgroundType((BackgroundType)(Random.value < 0.5f ? BackgroundType.LightWhitePeel : BackgroundType.LightWhite), this);
            }
            // The two entrance halls keep the background chosen above but are retagged as
            // Entrance.
            if (loopRoom.SpecialIdentifier == "EntranceHall" || loopRoom.SpecialIdentifier == "EntranceHallBack")
                loopRoom.RoomType = RoomType.Entrance;
        }
    }



    /// <summary>
    /// Scans straight down from the room's right wall column. If it hits a room, it digs a one- or
    /// two-column shaft into it, records the shaft in corridoors and returns the room found;
    /// otherwise it returns null.
    /// </summary>
    DRoom connectRoomsVertically(DRoom room, float ignoreIfOver)
    {
        // Random.value is at most 1, so a threshold of 1f never skips, while 0.5f skips about half
        // the time.
        if (Random.value > ignoreIfOver)
            return null;

        int attemptPoint_y = room.bottom;
        int attemptPoint_x = room.right;

        // Scan steps before testing, so the first tile checked is one row below room.bottom.
        DRoom newRoom_Right = Scan(attemptPoint_x, attemptPoint_y, 0, -1);
        if (newRoom_Right != null)
        {
            room.isConnected = newRoom_Right.isConnected = true;

            int width = 1;

            DRoom tmp = new DRoom();
            // The depth covers the gap plus 3 tiles. For example, room.bottom 10 and target top 6
            // give a count of 7, digging rows 11 down to 5, one row inside the target. DoTunneling
            // can stop earlier at open space.
            DoTunneling(Direction.Down, attemptPoint_x, attemptPoint_y + 1, (room.bottom - newRoom_Right.top) + 3, tmp);

            // There is a 20% chance of a second column at x + 1, except on level 4. width becomes
            // 4, and attemptPoint_x moves left so the recorded box starts one column further left.
            if (Random.value > 0.8f && playerData.GetLevel() != 4)
            {
                DoTunneling(Direction.Down, attemptPoint_x + 1, attemptPoint_y + 1, (room.bottom - newRoom_Right.top) + 3, tmp);
                width += 3;
                attemptPoint_x--;
            }

            // Runs only for the first few heists and only when the target room is taller than 3.
            // It reuses attemptPoint_x, which may already have moved left by one.
            if (newRoom_Right.height > 3 && playerData.TotalCompletedHeists <= 2)
            {
                //Fill in the height if it is a Multi Level step down so The player doesnt get spooked..
                map_data[(attemptPoint_x), newRoom_Right.bottom + 1].SetTileType(TileType.Wall);
                map_data[(attemptPoint_x), newRoom_Right.bottom + 2].SetTileType(TileType.Empty);
                map_data[(attemptPoint_x) + 1, newRoom_Right.bottom + 2].SetTileType(TileType.Empty);
                map_data[(attemptPoint_x) - 1, newRoom_Right.bottom + 2].SetTileType(TileType.Empty);
            }

            // With the example above (bottom 10, top 6) the box has bottom 10 - 4 - 1 = 5 and
            // height 4 + 3 + 1 = 8. Its width is the dug width plus one column on each side.
            tmp.left = attemptPoint_x - 1;
            tmp.bottom = attemptPoint_y - (room.bottom - newRoom_Right.top) - 1;
            tmp.width = width + 2;
            tmp.height = (room.bottom - newRoom_Right.top) + 3 + 1;
            tmp.CorridoorType = CorridoorType.Vertical;
            corridoors.Add(tmp);

            room.AddedCorridor = newRoom_Right.AddedCorridor = true;
            return newRoom_Right;
        }

        return null;
    }

    /// <summary>
    /// Scans left or right along the row just above the room's floor. If it hits a room, it tunnels
    /// between the two walls, records the tunnel and returns the room reached; otherwise it returns
    /// null.
    /// </summary>
    DRoom connectRoomsHorizontally(DRoom room, Direction dir, float ignoreIfOver)
    {
        if (Random.value > ignoreIfOver)
            return null;

        // bottom + 1 is the first row above the floor wall, so the tunnel runs at floor level in
        // both rooms.
        int attemptPoint_y = room.bottom + 1;
        int attemptPoint_x = dir == Direction.Left ? room.left : room.right;
        DRoom connectedRoom = Scan(attemptPoint_x, attemptPoint_y, dir == Direction.Left ? -1 : 1, 0);


        if (connectedRoom != null)
        {
            room.isConnected = connectedRoom.isConnected = true;
            DRoom tmp = new DRoom();

            int height = 3;

            // Distance between the two facing walls plus 2. For example, room.left 20 and
            // connectedRoom.right 12 give 10, digging columns 20 down to 11, which ends one column
            // inside the other room.
            int calc = dir == Direction.Left ? room.left - connectedRoom.right + 2 : connectedRoom.left - room.right + 2;
            DoTunneling(dir, attemptPoint_x, attemptPoint_y, (calc), tmp);

            // A second row is dug only when both rooms are at least 5 tall, raising the recorded
            // height from 3 to 4.
            if (room.height >= 5 && connectedRoom.height >= 5)
            {
                DoTunneling(dir, attemptPoint_x, attemptPoint_y + 1, calc, tmp);
                height++;
            }

            // With the example above, the box for a left tunnel starts at 20 - 10 = 10 and spans
            // calc + 2 = 12 columns.
            tmp.left = dir == Direction.Left ? attemptPoint_x - calc : attemptPoint_x - 1;
            tmp.bottom = attemptPoint_y - 1;
            tmp.height = height;
            tmp.width = calc + 2;
            tmp.CorridoorType = CorridoorType.Horizontal;
            corridoors.Add(tmp);

            room.AddedCorridor = connectedRoom.AddedCorridor = true;
            return connectedRoom;
        }

        return null;
    }

    /// <summary>
    /// Scans straight up from the right end of the room's top row and, if it hits a room, digs
    /// upward toward it, with a second column 60% of the time. It records no corridor and sets no
    /// AddedCorridor flag.
    /// </summary>
    void ConnectLower(DRoom room)
    {
        int attemptPoint_y = room.top;
        int attemptPoint_x = room.right;

        DRoom newRoom_Right = Scan(attemptPoint_x, attemptPoint_y, 0, 1);
        if (newRoom_Right != null)
        {
            room.isConnected = newRoom_Right.isConnected = true;
            DRoom tmp = new DRoom();
            // Starts one row below room.top and digs the gap to the target's bottom plus 3.
            DoTunneling(Direction.Up, attemptPoint_x, attemptPoint_y - 1, (newRoom_Right.bottom - room.top) + 3, tmp);



            if (Random.value > 0.4f)
            {
                DoTunneling(Direction.Up, attemptPoint_x + 1, attemptPoint_y - 1, (newRoom_Right.bottom - room.top) + 3, tmp);
            }
        }
    }

    /// <summary>
    /// Walks one step at a time in direction (xd, yd) and returns the first room whose bounds,
    /// border included, contain the point. It returns null once the walk leaves the grid.
    /// </summary>
    public DRoom Scan(int x, int y, int xd, int yd = 0)
    {
        // The bounds test happens before each step, so the last point tested may lie just outside
        // the grid. IsPointInRoom only compares numbers, so no array read happens there.
        while ((x >= 0) && (x < size_x) && (y >= 0) && (y < size_y))
        {
            x += xd;
            y += yd;
            DRoom roomAtPoint = IsPointInRoom(x, y);
            if (roomAtPoint != null)
                return roomAtPoint;

        }
        return null;
    }

    /// <summary>
    /// Column 0 and row 0 are excluded here (x &gt; 0, y &gt; 0); GetTileIncEdges and GetTileAt
    /// include them.
    /// </summary>
    public Tile GetTile(int x, int y)
    {
        if (x > 0 && x < size_x && y > 0 && y < size_y)
            return map_data[x, y];

        return null;
    }

    /// <summary>
    /// Returns null for any coordinate outside 0..size-1 instead of throwing.
    /// </summary>
    public Tile GetTileIncEdges(int x, int y)
    {
        if (x >= 0 && x < size_x && y >= 0 && y < size_y)
            return map_data[x, y];

        return null;
    }

    /// <summary>
    /// Checks the candidate against every room placed so far, including the vault when it exists.
    /// </summary>
    bool RoomCollides(DRoom r)
    {
        foreach (DRoom other in rooms)
        {
            if (r.CollidesWith(other))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same bounds rule as GetTileIncEdges.
    /// </summary>
    public Tile GetTileAt(int x, int y)
    {
        if (x < 0 || x >= size_x || y < 0 || y >= size_y)
            return null;
        return map_data[x, y];
    }

    /// <summary>
    /// Grid-to-world conversion for tile centres; fractional grid coordinates are allowed.
    /// </summary>
    public Vector3 RealWorldPosition(float x, float y)
    {
        return new Vector3(x * GetColliderSize(), y * GetColliderSize(), 0f);
    }

    /// <summary>
    /// Adds half a tile (4 / 2 = 2 in integer division) and then truncates, which rounds to the
    /// nearest tile centre. For example, world x 5 gives (5+2)/4 = 1.75, so 1, and x 6 gives 2. The
    /// int cast truncates toward zero, so world x down to about -5.9 still gives 0 before clamping.
    /// </summary>
    public Vector2 GetMapPosition(Vector3 worldPos, bool clampToGrid = true)
    {
        int newX = (int)((worldPos.x + (GetColliderSize() / 2)) / GetColliderSize());
        int newY = (int)((worldPos.y + (GetColliderSize() / 2)) / GetColliderSize());
        if (clampToGrid)
        {
            if (newX < 0)
                newX = 0;
            if (newX >= size_x)
                newX = size_x - 1;
            if (newY < 0)
                newY = 0;
            if (newY >= size_y)
                newY = size_y - 1;
        }
        return new Vector2(newX, newY);
    }

    /// <summary>
    /// Uses the same rounding as GetMapPosition but does not clamp; any point off the grid reads as
    /// ExteriorEmpty.
    /// </summary>
    public TileType GetMapTypeFromPosition(Vector3 worldPos)
    {
        int newX = (int)((worldPos.x + (GetColliderSize() / 2)) / GetColliderSize());
        int newY = (int)((worldPos.y + (GetColliderSize() / 2)) / GetColliderSize());

        if (newX < 0 || newX >= size_x || newY < 0 || newY >= size_y)
            return TileType.ExteriorEmpty;

        return map_data[newX, newY].GetTileType();
    }

    /// <summary>
    /// The outer ring of the box becomes Wall. Interior tiles become Empty, get the Room background
    /// and point back to this room through Tile.room, which is how later code finds a tile's room.
    /// </summary>
    void MakeRoom(DRoom r)
    {
        r.BackgroundType = BackgroundType.Room;
        BackgroundType bType = r.BackgroundType;

        for (int i = 0; i < r.width; i++)
        {
            for (int k = 0; k < r.height; k++)
            {
                if (i == 0 || i == r.width - 1 || k == 0 || k == r.height - 1)
                    map_data[r.left + i, r.bottom + k].SetTileType(TileType.Wall);

                else
                {
                    map_data[r.left + i, r.bottom + k].SetTileType(TileType.Empty);
                    map_data[r.left + i, r.bottom + k].SetBackgroundType(bType, true);
                    map_data[r.left + i, r.bottom + k].room = r;
                }
            }
        }
    }

    /// <summary>
    /// Digs up to count tiles from (x, y) in dir, making each Empty with a Brick background and
    /// tagging it with the given corridor DRoom.
    /// </summary>
    void DoTunneling(Direction dir, int x, int y, int count, DRoom room)
    {
        int tilesDug = 0;
        int dx = 0;
        int dy = 0;
        while (tilesDug < count)
        {
            tilesDug++;

            // Outside level 0 the tunnel stops at the first tile that is already Empty, such as a
            // room interior or another tunnel. At level 0 it digs the full count.
            if (map_data[x + dx, y + dy].GetTileType() == TileType.Empty && playerData.GetLevel() != 0)
                return;

            map_data[x + dx, y + dy].SetTileType(TileType.Empty);
            map_data[x + dx, y + dy].SetBackgroundType(BackgroundType.Brick, true);
            map_data[x + dx, y + dy].room = room;

            switch (dir)
            {
                case Direction.Left: dx--; break;
                case Direction.Right: dx++; break;
                case Direction.Up: dy++; break;
                case Direction.Down: dy--; break;
            }
        }
    }

    /// <summary>
    /// For each room, finds at most one door on its left wall and one on its right wall. A door
    /// goes at the first row, from the bottom up, where the wall tile is open, both horizontal
    /// neighbours are Empty and the tile below is Wall.
    /// </summary>
    void MakeDoors()
    {
        foreach (DRoom r in rooms)
        {
            for (int y = r.bottom; y < r.top; y++)
            {
                // The bounds keep y from 4 to size_y - 4 and the wall column away from the grid
                // edges, so the reads at r.left ± 2 and y - 1 to y + 2 stay inside the grid.
                if (y + 1 < size_y - 2 && y - 1 > 2 && r.left + 1 < size_x - 2 && r.left - 1 > 2)
                {
                    // The wall tile can be Empty only if a tunnel has already cut through it, so
                    // doors appear only where corridors meet walls.
                    if (map_data[r.left, y - 1].GetTileType() == TileType.Wall && map_data[r.left, y].GetTileType() == TileType.Empty && map_data[r.left + 1, y].GetTileType() == TileType.Empty && map_data[r.left - 1, y].GetTileType() == TileType.Empty)
                    {
                        map_data[r.left, y].SetTileType(TileType.InteriorDoor);
                        ///Put Wall above Door in Empty Space
                        map_data[r.left - 1, y - 1].SetTileType(TileType.Wall);
                        map_data[r.left + 1, y - 1].SetTileType(TileType.Wall);

                        // Clears two tiles out from the door on both sides so there is floor space
                        // on each side.
                        map_data[r.left - 2, y].SetTileType(TileType.Empty);
                        map_data[r.left + 2, y].SetTileType(TileType.Empty);

                        map_data[r.left, y - 1].SetTileType(TileType.Wall);   //Doorframe above

                        map_data[r.left, y + 1].SetTileType(TileType.Wall);   //Door top wall
                        map_data[r.left, y + 2].SetTileType(TileType.Wall);   //Door top wall

                        map_data[r.left, y].SetBackgroundType(BackgroundType.Brick, false); //Set inside background as Brick to create "Frame of Background"

                        //If Door Had Gap Above this code fills it.
                        int z = 1;
                        bool j = true;
                        while (j)
                        {
                            if (y + z > size_y - 1)
                                j = false;
                            if (map_data[r.left, y + z].IsEmpty())
                                map_data[r.left, y + z].SetTileType(TileType.Wall);
                            else
                                j = false;
                            z++;
                        }

                        //Tell Rooms door is Connected!
                        DRoom l = IsPointInRoom(r.left - 1, y);
                        DRoom k = IsPointInRoom(r.left + 1, y);

                        if (l != null && k != null)
                        {
                            l.isConnected = true;
                            k.isConnected = true;
                        }
                        // Stops after the first door on this wall, so each wall side gets at most
                        // one door.
                        break;
                    }
                }
            }

            for (int y = r.bottom; y < r.top; y++)
            {
                if (y + 1 < size_y - 2 && y - 1 > 2 && r.right + 1 < size_x - 2 && r.right - 1 > 2)
                {
                    if (map_data[r.right, y - 1].GetTileType() == TileType.Wall && map_data[r.right, y].GetTileType() == TileType.Empty && map_data[r.right + 1, y].GetTileType() == TileType.Empty && map_data[r.right - 1, y].GetTileType() == TileType.Empty)
                    {
                        map_data[r.right, y].SetTileType(TileType.InteriorDoor);
                        ///Put Wall above Door in Empty Space
                        map_data[r.right - 1, y - 1].SetTileType(TileType.Wall);
                        map_data[r.right + 1, y - 1].SetTileType(TileType.Wall);

                        map_data[r.right - 2, y].SetTileType(TileType.Empty);
                        map_data[r.right + 2, y].SetTileType(TileType.Empty);

                        map_data[r.right, y - 1].SetTileType(TileType.Wall);   //Doorframe above

                        // The right-side door gets one wall tile above it, while the left-side
                        // door gets two.
                        map_data[r.right, y + 1].SetTileType(TileType.Wall);   //Door top wall

                        map_data[r.right, y].SetBackgroundType(BackgroundType.Brick, false); //Set inside background as Brick to create "Frame of Background"

                        //If Door Had Gap Above this code fills it.
                        int z = 1;
                        bool j = true;
                        while (j)
                        {
                            if (y + z > size_y - 1)
                                j = false;
                            if (map_data[r.right, y + z].IsEmpty())
                                map_data[r.right, y + z].SetTileType(TileType.Wall);
                            else
                                j = false;
                            z++;
                        }

                        //Tell Rooms door is Connected!
                        DRoom l = IsPointInRoom(r.right - 1, y);
                        DRoom k = IsPointInRoom(r.right + 1, y);

                        if (l != null && k != null)
                        {
                            l.isConnected = true;
                            k.isConnected = true;
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when the tile is Steps or StepsEnd.
    /// </summary>
    bool CheckIsSteps(int x, int y)
    {
        if (map_data[x, y].GetTileType() == TileType.Steps || map_data[x, y].GetTileType() == TileType.StepsEnd)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tests whether a step can be attached beside solid tile (x, y) in direction Dir (-1 left, +1
    /// right). (x, y) must be Wall or Indestructible with Empty above; the next two tiles below row
    /// y in that direction must be Wall; the 2×2 block beside it must be Empty; and the tile three
    /// columns over must pass OkForStairs.
    /// </summary>
    bool CheckStepsViability(int x, int y, int Dir)
    {
        TileType temp = map_data[x, y].GetTileType();

        if (temp == TileType.Wall || temp == TileType.Indestructible)
        { }
        else
            return false;

        if (map_data[x, y + 1].GetTileType() != TileType.Empty)
            return false;

        if (map_data[x + (Dir * 1), y - 1].GetTileType() != TileType.Wall)
            return false;

        if (map_data[x + (Dir * 2), y - 1].GetTileType() != TileType.Wall)
            return false;

        for (int xx = 1; xx < 3; xx++)
            for (int yy = 0; yy < 2; yy++)
            {
                if (map_data[x + (xx * Dir), y + yy].GetTileType() != TileType.Empty)
                    return false;
            }

        // The tile just past where the step will go must be passable or one of the listed objects.
        if (!OkForStairs(map_data[x + ((3) * Dir), y].GetTileType()))
            return false;



        return true;
    }

    /// <summary>
    /// Tile types that may sit directly past a new step: open space, doors, computers, security
    /// stations and other step ends.
    /// </summary>
    bool OkForStairs(TileType t)
    {
        if (t == TileType.Empty || t == TileType.Computer || t == TileType.SecurityStation || t == TileType.StepsEnd || t == TileType.ExteriorEmpty || t == TileType.InteriorDoor || t == TileType.ExteriorDoor)
            return true;

        return false;
    }

    /// <summary>
    /// Marks the tile only if it is still plain Empty, so other tile types two rows above a step
    /// are left as they are.
    /// </summary>
    void DeclareEmptyStepsTop(int x, int y)
    {
        if (map_data[x, y].GetTileType() == TileType.Empty)
            map_data[x, y].SetTileType(TileType.StepsTop);
    }

    /// <summary>
    /// Applies MakeWalls to every cell, bottom row first within each column.
    /// </summary>
    void GoThroughEveryTile()
    {
        for (int x = 0; x < size_x; x++)
        {
            for (int y = 0; y < size_y; y++)
            {
                MakeWalls(x, y);
            }
        }
    }

    /// <summary>
    /// A door with a Wall directly on either side is turned back into Wall. A spike with Empty
    /// directly below gets a Wall under it.
    /// </summary>
    void FinalSillyDoorAndSpikeCheck()
    {
        for (int x = 0; x < size_x; x++)
        {
            for (int y = 0; y < size_y; y++)
            {
                if (map_data[x, y].GetTileType() == TileType.InteriorDoor)
                {
                    //Get Rid of Door Next to A wall..
                    if (map_data[x - 1, y] != null && map_data[x - 1, y].GetTileType() == TileType.Wall)
                        map_data[x, y].SetTileType(TileType.Wall);
                    if (map_data[x + 1, y] != null && map_data[x + 1, y].GetTileType() == TileType.Wall)
                        map_data[x, y].SetTileType(TileType.Wall);
                }
                if (map_data[x, y].GetTileType() == TileType.Spikes)
                    if (map_data[x, y - 1] != null && map_data[x, y - 1].GetTileType() == TileType.Empty)
                        map_data[x, y - 1].SetTileType(TileType.Wall);
            }
        }
    }

    /// <summary>
    /// Adds a ceiling-arch sprite under a wall tile wherever empty space below meets a wall
    /// diagonally below. The sprite is mirrored with a -1 x scale for the left-hand case, and both
    /// cases can fire for the same tile.
    /// </summary>
    void MakeArches()
    {
        for (int x = 1; x < size_x - 1; x++)
            for (int y = 1; y < size_y; y++)
            {
                if (y > 0)
                {
                    // The arch sprite is placed at the empty tile's position (y - 1) but parented
                    // to the wall tile above. GetTile never returns null here because x and y
                    // start at 1.
                    if (map_data[x, y - 1].GetTileType() == TileType.Empty && map_data[x + 1, y - 1].GetTileType() == TileType.Wall && map_data[x, y].GetTileType() == TileType.Wall)
                    {
                        SetSpritePerTileSet ceilArc = Instantiate(CeilingArch, new Vector3(x * GetColliderSize(), (y - 1) * GetColliderSize(), 0), Quaternion.identity) as SetSpritePerTileSet;
                        ceilArc.transform.SetParent(GetTile(x, y).transform);
                        ceilArc.Setup(tileManager);
                    }
                    if (map_data[x, y - 1].GetTileType() == TileType.Empty && map_data[x - 1, y - 1].GetTileType() == TileType.Wall && map_data[x, y].GetTileType() == TileType.Wall)
                    {
                        SetSpritePerTileSet ceilArc = Instantiate(CeilingArch, new Vector3(x * GetColliderSize(), (y - 1) * GetColliderSize(), 0), Quaternion.identity) as SetSpritePerTileSet;
                        ceilArc.transform.SetParent(GetTile(x, y).transform);
                        ceilArc.transform.localScale = new Vector3(-1, 1, 1);
                        ceilArc.Setup(tileManager);
                    }
                }
            }
    }

    /// <summary>
    /// Places a two-tile step beside every solid ledge that passes CheckStepsViability: Steps next
    /// to the ledge, StepsEnd one further, walls beneath both and StepsTop marks two rows up.
    /// </summary>
    void MakeSteps()
    {
        for (int x = 0; x < size_x; x++)
        {
            for (int y = 0; y < size_y; y++)
            {
                if (x > 2 && x < size_x - 2 && y > 2 && y < size_y - 2)
                {
                    // The leftward and rightward checks both run for the same tile, so a ledge can
                    // receive steps on both sides.
                    if (CheckStepsViability(x, y, -1))
                    {
                        map_data[x - 1, y].SetDirection(ObjectDirection.Right);
                        map_data[x - 1, y].SetTileType(TileType.Steps);
                        map_data[x - 2, y].SetTileType(TileType.StepsEnd);
                        DeclareEmptyStepsTop(x - 2, y + 2);
                        DeclareEmptyStepsTop(x - 1, y + 2);
                        DeclareEmptyStepsTop(x, y + 2);
                        map_data[x - 1, y - 1].SetTileType(TileType.Wall);
                        map_data[x - 2, y - 1].SetTileType(TileType.Wall);
                    }
                    if (CheckStepsViability(x, y, 1))
                    {
                        map_data[x + 1, y].SetDirection(ObjectDirection.Left);
                        map_data[x + 1, y].SetTileType(TileType.Steps);
                        map_data[x + 2, y].SetTileType(TileType.StepsEnd);
                        DeclareEmptyStepsTop(x + 2, y + 2);
                        DeclareEmptyStepsTop(x + 1, y + 2);
                        DeclareEmptyStepsTop(x, y + 2);
                        map_data[x + 1, y - 1].SetTileType(TileType.Wall);
                        map_data[x + 2, y - 1].SetTileType(TileType.Wall);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens an exterior door at the map edge column on the row above the room's floor, digs a
    /// passage inward to the room's near wall, records the ground level, and appends an
    /// entrance-hall DRoom covering the passage to rooms.
    /// </summary>
    void ConnectRoomToOutside(DRoom room, int mapPosStart)
    {
        int attemptPoint_x = mapPosStart;
        int attemptPoint_y = room.bottom + 1;

        map_data[attemptPoint_x, attemptPoint_y].SetTileType(TileType.ExteriorDoor);
        map_data[attemptPoint_x, attemptPoint_y].SetBackgroundType(BackgroundType.Brick, true);

        int endPoint_x = mapPosStart == 0 ? room.left : room.right;

        attemptPoint_x += attemptPoint_x < endPoint_x ? 1 : -1;
        int width = 0;
        // int Random.Range excludes its upper bound, so climb always equals the level: the passage
        // is cleared that many extra rows upward.
        int climb = Random.Range(playerData.GetLevel(), playerData.GetLevel() + 1);

        // slopeEnd is 0 or 1; when it is 1, the row below the passage floor is also cleared.
        int slopeEnd = Random.Range(0, 2);
        // Climb is dropped to 0 when the passage would reach within 2 rows of the grid top.
        if (attemptPoint_y + climb >= size_y - 2)
            climb = 0;

        // The first step goes toward endPoint_x and later steps go toward room.center_x; the loop
        // ends on the near wall column, which is left for the door choice below.
        while (attemptPoint_x != endPoint_x)
        {
            width++;
            map_data[attemptPoint_x, attemptPoint_y].SetTileType(TileType.Empty);

            for (int i = 0; i <= climb; i++)
                map_data[attemptPoint_x, attemptPoint_y + i].SetTileType(TileType.Empty);

            for (int i = 0; i <= slopeEnd; i++)
                map_data[attemptPoint_x, attemptPoint_y - i].SetTileType(TileType.Empty);

            map_data[attemptPoint_x, attemptPoint_y].SetBackgroundType(BackgroundType.Brick, true);
            attemptPoint_x += attemptPoint_x < room.center_x ? 1 : -1;
        }

        // The room's wall tile at passage height becomes a door or plain open space, with even
        // odds.
        if (Random.value < 0.5f)
            map_data[attemptPoint_x, attemptPoint_y].SetTileType(TileType.InteriorDoor);
        else
            map_data[attemptPoint_x, attemptPoint_y].SetTileType(TileType.Empty);

        map_data[attemptPoint_x, attemptPoint_y].SetBackgroundType(BackgroundType.Brick, true);

        if (mapPosStart == 0)
            groundLevel_left = room.bottom - 1;
        else
            groundLevel_right = room.bottom - 1;


        // For a left entrance at room.left 5: columns 1–4 are dug, so width is 4 and the hall
        // spans columns 0–5 (width + 2). The right hall is mirrored from size_x - width. Only the
        // left hall is marked isConnected here.
        if (mapPosStart == 0)
        {
            DRoom tmp = new DRoom();
            tmp.left = 0;
            tmp.bottom = attemptPoint_y - slopeEnd - 1;
            tmp.height = 3 + slopeEnd + climb;
            tmp.width = width + 2;
            tmp.RoomType = RoomType.Entrance;
            tmp.CorridoorType = CorridoorType.Horizontal;
            tmp.isConnected = true;

            // With slopeEnd 1, tmp.bottom + 1 is the dropped row below the passage floor. A
            // Steps/StepsEnd pair at columns 1–2 leads back up to the door when column 3 on that
            // row is open.
            if (slopeEnd > 0 && map_data[tmp.left + 3, tmp.bottom + 1].GetTileType() == TileType.Empty)
            {
                map_data[tmp.left + 1, tmp.bottom + 1].SetTileType(TileType.Steps);
                map_data[tmp.left + 2, tmp.bottom + 1].SetTileType(TileType.StepsEnd);
            }

            tmp.SpecialIdentifier = "EntranceHall";
            rooms.Add(tmp);
        }
        else
        {
            DRoom tmp = new DRoom();
            tmp.bottom = attemptPoint_y - slopeEnd - 1;
            tmp.height = 3 + slopeEnd + climb;
            tmp.width = width + 2;
            tmp.left = size_x - tmp.width;
            tmp.CorridoorType = CorridoorType.Horizontal;
            tmp.RoomType = RoomType.Entrance;

            // Mirrors the left-hand steps at columns size_x - 2 and size_x - 3, and sets the
            // step's direction to Right.
            if (slopeEnd > 0 && map_data[size_x - 4, tmp.bottom + 1].GetTileType() == TileType.Empty)
            {
                map_data[size_x - 2, tmp.bottom + 1].SetDirection(ObjectDirection.Right);
                map_data[size_x - 2, tmp.bottom + 1].SetTileType(TileType.Steps);
                map_data[size_x - 3, tmp.bottom + 1].SetTileType(TileType.StepsEnd);
            }

            tmp.SpecialIdentifier = "EntranceHallBack";
            rooms.Add(tmp);
        }
    }

    /// <summary>
    /// Returns the room's index in rooms, or 0 when the room is absent, which cannot be told apart
    /// from a match at index 0.
    /// </summary>
    int GetRoomPositionInList(DRoom r1)
    {
        int i = 0;
        foreach (DRoom room in rooms)
        {
            if (room == r1)
            {

                return i;
            }
            i++;
        }

        return 0;
    }

    /// <summary>
    /// Brick touching an Empty tile among its eight neighbours becomes Wall. Walls not flagged
    /// IsBoarder get a Brick background.
    /// </summary>
    void MakeWalls(int x, int y)
    {
        if (map_data[x, y].GetTileType() == TileType.Brick && HasAdjacentEmpty(x, y))
        {
            map_data[x, y].SetTileType(TileType.Wall);
            if (!map_data[x, y].IsBoarder)
                map_data[x, y].SetBackgroundType(BackgroundType.Brick, false);
        }
        else if (map_data[x, y].GetTileType() == TileType.Wall)
        {
            if (!map_data[x, y].IsBoarder)
                map_data[x, y].SetBackgroundType(BackgroundType.Brick, false);
        }
    }

    /// <summary>
    /// Walks columns from left + 2 to right - 3. After two completed heists it may set floor
    /// spikes, and on level 5 it may add solid blocks inside the room.
    /// </summary>
    void AddRoomDetail(DRoom r)
    {
        for (int x = r.left + 2; x < r.right - 2; x++)
        {
            float randCall = UnityEngine.Random.Range(0.0f, 1.0f);
            int firstStartHeight = r.bottom + 1;

            // Each column has a 20% chance. The spike replaces the floor wall only when the two
            // tiles above it are open, and the tile below the spike is made Wall.
            if (randCall <= 0.2f && playerData.TotalCompletedHeists >= 2)
            {
                if (map_data[x, firstStartHeight].IsEmpty() && map_data[x, firstStartHeight + 1].IsEmpty() && map_data[x, firstStartHeight - 1].GetTileType() == TileType.Wall)
                {
                    map_data[x, firstStartHeight - 1].SetTileType(TileType.Spikes);
                    map_data[x, firstStartHeight - 1].SetBackgroundType(BackgroundType.Brick, true);
                    map_data[x, firstStartHeight - 2].SetTileType(TileType.Wall);
                }
            }

            for (int y = r.bottom + 2; y < r.top - 2; y++)
            {
                // Each interior tile with two open tiles below it has a 50% chance of becoming
                // Wall. Rows are scanned upward, so a new block blocks the next two rows above it,
                // leaving blocks in one column at least three rows apart.
                if (UnityEngine.Random.value <= 0.5f && playerData.GetLevel() == 5)
                {
                    if (map_data[x, y].IsEmpty() && map_data[x, y - 1].IsEmpty() && map_data[x, y - 2].IsEmpty())
                    {
                        map_data[x, y].SetTileType(TileType.Wall);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Checks all eight neighbours, guarding each against the grid edges. Only TileType.Empty
    /// counts; doors, steps and other passable types do not.
    /// </summary>
    bool HasAdjacentEmpty(int x, int y)
    {
        if (x > 0 && map_data[x - 1, y].GetTileType() == TileType.Empty) return true;
        if (x < size_x - 1 && map_data[x + 1, y].GetTileType() == TileType.Empty) return true;
        if (y > 0 && map_data[x, y - 1].GetTileType() == TileType.Empty) return true;
        if (y < size_y - 1 && map_data[x, y + 1].GetTileType() == TileType.Empty) return true;

        //Corner piece detect..
        if (x > 0 && y > 0 && map_data[x - 1, y - 1].GetTileType() == TileType.Empty) return true;
        if (x < size_x - 1 && y > 0 && map_data[x + 1, y - 1].GetTileType() == TileType.Empty) return true;
        if (x > 0 && y < size_y - 1 && map_data[x - 1, y + 1].GetTileType() == TileType.Empty) return true;
        if (x < size_x - 1 && y < size_y - 1 && map_data[x + 1, y + 1].GetTileType() == TileType.Empty) return true;

        return false;
    }

    /// <summary>
    /// For each column, walks down from the top row and turns solid Brick or Wall into
    /// ExteriorEmpty until it nears the building. The loop variable y indexes columns (first
    /// dimension) and x indexes rows.
    /// </summary>
    void MakeRoof()
    {
        bool isFlaggedForRoofCheck = false;
        for (int y = 0; y < size_x; y++)
        {
            for (int x = size_y - 1; x > 1; x--)
            {
                // Rows at or below the entrance ground level set the stop flag: the left ground
                // level applies to the left half and the right ground level to the right half. The
                // exact middle column (y == size_x / 2) matches neither branch and stops only at a
                // wall.
                if (y < size_x / 2 && x <= groundLevel_left)
                    isFlaggedForRoofCheck = true;
                else if (y > size_x / 2 && x <= groundLevel_right)
                    isFlaggedForRoofCheck = true;
                else if (map_data[y, x].GetTileType() == TileType.Brick && !HasWallNext(y, x, -1) && !isFlaggedForRoofCheck)
                {
                    // A tile is carved only when the tile below it is not open room space, so the
                    // solid lid directly over an open room is kept.
                    if (map_data[y, x - 1].GetTileType() != TileType.Empty)
                        map_data[y, x].SetTileType(TileType.ExteriorEmpty);
                }
                else if (map_data[y, x].GetTileType() == TileType.Wall && !HasWallNext(y, x, -1) && !isFlaggedForRoofCheck)
                {
                    if (map_data[y, x - 1].GetTileType() != TileType.Empty)
                        map_data[y, x].SetTileType(TileType.ExteriorEmpty);
                }

                // The flag is set when the tile two rows below is Wall. For example, with a room's
                // top wall at row 15, rows 19–17 are carved and row 16 stays as a one-tile cap.
                if (HasWallNext(y, x - 1, -1))
                    isFlaggedForRoofCheck = true;
            }
            // The stop flag is reset for each new column.
            isFlaggedForRoofCheck = false;
        }
    }

    /// <summary>
    /// Carves the solid Brick at the upper sides of the building into exterior space, maxSides
    /// columns in from each edge and starting 3 rows above each entrance's ground level.
    /// </summary>
    void DigInSides(int maxSides)
    {
        // Skipped when the two side bands would cover the whole width, and always skipped at level
        // 0.
        if (maxSides * 2 > size_x)
            return;

        if (playerData.GetLevel() == 0)
            return;

        // The left loop covers columns 0 through maxSides (maxSides + 1 columns), while the right
        // loop covers the last maxSides columns.
        for (int x = maxSides; x >= 0; x--)
        {
            for (int y = groundLevel_left + 3; y < size_y - 1; y++)
            {
                // Brick with a Wall directly above it is kept.
                if (map_data[x, y].GetTileType() == TileType.Brick && !HasWallNext(x, y, +1))
                {
                    map_data[x, y].SetTileType(TileType.ExteriorEmpty);
                }
            }
        }

        for (int x = size_x - maxSides; x < size_x; x++)
        {
            for (int y = groundLevel_right + 3; y < size_y - 1; y++)
            {
                if (map_data[x, y].GetTileType() == TileType.Brick && !HasWallNext(x, y, +1))
                {
                    map_data[x, y].SetTileType(TileType.ExteriorEmpty);
                }
            }
        }
    }

    /// <summary>
    /// Checks the tile yOffset rows away. It is always false when y is 0 or 1, which also guards
    /// the y - 1 read when yOffset is -1.
    /// </summary>
    bool HasWallNext(int x, int y, int yOffset)
    {
        if (y > 1 && map_data[x, y + yOffset].GetTileType() == TileType.Wall)
            return true;

        return false;
    }

    /// <summary>
    /// Turns wall and open tiles that separate interior space from exterior space into windows,
    /// with a limit per column, and seals the rest with Wall. Each window faces the exterior side,
    /// and some are reinforced.
    /// </summary>
    void MakeWindows()
    {
        float percentageChanceReinforced = -1;
        bool isAtNextWindowReinforced = false;
        switch (playerData.GetLevel())
        {
            case 0:
                break;
            case 1:
                percentageChanceReinforced = 0.05f;
                break;
            case 2:
                percentageChanceReinforced = 0.1f;
                break;
            case 3:
                percentageChanceReinforced = 0.3f;
                break;
            case 4:
                percentageChanceReinforced = 0.6f;
                break;
            case 5:
                percentageChanceReinforced = 0.8f;
                break;
        }

        // totalWindows is level + 1, except at level 0, where it is 1 before two completed heists
        // and 3 after. winCount resets for each column, so the limit applies per column, not per
        // map.
        int totalWindows = playerData.GetLevel() + 1;
        if (playerData.GetLevel() == 0)
        {
            if (playerData.TotalCompletedHeists < 2)
                totalWindows = 1;
            else
                totalWindows = 3;
        }
        int winCount = 0;
        isAtNextWindowReinforced = false;

        for (int x = 0; x < size_x; x++)
        {
            for (int y = 1; y < size_y - 1; y++)
            {
                var currentTile = map_data[x, y].GetTileType();
                // Candidates are scanned bottom-up within a column, so the lowest qualifying
                // openings become windows.
                if (currentTile == TileType.Wall || currentTile == TileType.Indestructible || currentTile == TileType.Empty)
                {
                    if (HasExteriorEmptyLeftOrRight(x, y))
                    {
                        //MAKE WINDOW
                        if (winCount < totalWindows && map_data[x, y - 1].GetTileType() != TileType.InteriorDoor)
                        {
                            // Wall or exterior tiles directly above and below a window become
                            // Indestructible.
                            map_data[x, y].SetTileType(TileType.Window);

                            // The reinforcement flag is rolled at the end of each column and
                            // applies to the next one. The first column is never reinforced, and
                            // level 0 never is either, because its chance is -1.
                            map_data[x, y].isReinforced = isAtNextWindowReinforced;
                            if (map_data[x, y - 1].GetTileType() == TileType.Wall || map_data[x, y - 1].GetTileType() == TileType.ExteriorEmpty)
                                map_data[x, y - 1].SetTileType(TileType.Indestructible);
                            if (map_data[x, y + 1].GetTileType() == TileType.Wall || map_data[x, y + 1].GetTileType() == TileType.ExteriorEmpty)
                                map_data[x, y + 1].SetTileType(TileType.Indestructible);

                            // The window faces left when the exterior is on its left side,
                            // otherwise right.
                            if ((x - 1 > 0))
                            {
                                if (map_data[x - 1, y].GetTileType() == TileType.ExteriorEmpty)
                                    map_data[x, y].SetDirection(ObjectDirection.Left);
                                else
                                    map_data[x, y].SetDirection(ObjectDirection.Right);
                            }
                            else
                            {
                                map_data[x, y].SetDirection(ObjectDirection.Left);
                            }

                            winCount++;
                        }

                        //FILL IN THE REST
                        else if (winCount >= totalWindows && map_data[x, y - 1].GetTileType() != TileType.InteriorDoor)
                        {
                            // Once the column's limit is reached, further openings to the exterior
                            // are sealed with Wall, unless a door lies directly below.
                            map_data[x, y].SetTileType(TileType.Wall);
                            winCount++;
                        }
                    }
                }
            }
            // The per-column window count and reinforcement flag reset here before the next
            // column's roll.
            winCount = 0;
            isAtNextWindowReinforced = false;
            if (UnityEngine.Random.Range(0.0f, 1.0f) < percentageChanceReinforced)
                isAtNextWindowReinforced = true;
        }
    }

    /// <summary>
    /// True when exactly one side is ExteriorEmpty and the other side is plain Empty. The two
    /// outermost columns and rows on the low side, and the last column and row, are never
    /// candidates.
    /// </summary>
    bool HasExteriorEmptyLeftOrRight(int x, int y)
    {
        if (x <= 1 || x >= size_x - 1 || y <= 1 || y >= size_y - 1)
            return false;
        if ((map_data[x - 1, y].GetTileType() == TileType.ExteriorEmpty) && (map_data[x + 1, y].GetTileType() == TileType.Empty))
            return true;
        if ((map_data[x - 1, y].GetTileType() == TileType.Empty) && (map_data[x + 1, y].GetTileType() == TileType.ExteriorEmpty))
            return true;
        return false;
    }

    /// <summary>
    /// Opens a skylight above a room or corridor centre when the roof directly above it has been
    /// carved away. Rooms also get Indestructible tiles on either side of the skylight and, from
    /// level 2, a 50% chance of reinforcement; corridors get neither.
    /// </summary>
    void MakeSkylights()
    {
        foreach (DRoom r in rooms)
        {
            if (r.top + 3 >= size_y)
                continue;
            if (r.center_x + 3 >= size_x)
                continue;
            // Requires exterior space two rows above the top wall, a Wall at the centre of the top
            // row, and Wall to the right of the skylight position.
            if (map_data[r.center_x, r.top + 2].GetTileType() == TileType.ExteriorEmpty && map_data[r.center_x, r.top].GetTileType() == TileType.Wall && map_data[r.center_x + 1, r.top + 1].GetTileType() == TileType.Wall)
            {
                if (playerData.GetLevel() >= 2 && Random.value > 0.5f)
                    map_data[r.center_x, r.top + 1].isReinforced = true;

                map_data[r.center_x, r.top + 1].SetTileType(TileType.Skylight);
                map_data[r.center_x, r.top].SetTileType(TileType.Empty);
                map_data[r.center_x - 1, r.top + 1].SetTileType(TileType.Indestructible);
                map_data[r.center_x + 1, r.top + 1].SetTileType(TileType.Indestructible);

                map_data[r.center_x, r.top + 1].SetBackgroundType(BackgroundType.Brick, true);
            }
        }

        // The corridor version uses the same test but without the flanking Indestructible tiles or
        // reinforcement.
        foreach (DRoom r in corridoors)
        {
            if (r.top + 3 >= size_y)
                continue;
            if (r.center_x + 3 >= size_x)
                continue;

            if (map_data[r.center_x, r.top + 2].GetTileType() == TileType.ExteriorEmpty && map_data[r.center_x, r.top].GetTileType() == TileType.Wall && map_data[r.center_x + 1, r.top + 1].GetTileType() == TileType.Wall)
            {
                map_data[r.center_x, r.top + 1].SetTileType(TileType.Skylight);
                map_data[r.center_x, r.top].SetTileType(TileType.Empty);
                map_data[r.center_x, r.top + 1].SetBackgroundType(BackgroundType.Brick, true);
            }
        }
    }

    /// <summary>
    /// True when x &gt; 0 and the tile at (x, y) has type t.
    /// </summary>
    bool CheckLocalTile(int x, int y, TileType t)
    {
        if (x > 0)
        {
            if (map_data[x, y].GetTileType() == t && map_data[x, y].GetTileType() == t)
                return true;

        }
        return false;
    }

    /// <summary>
    /// For each room, adds a centred pillar when the room is large enough, then runs AddRoomDetail.
    /// </summary>
    void GoThroughEachRoom()
    {
        foreach (DRoom r in rooms)
        {
            //Randomly Place some Pillars
            if (r.height > 6 && r.width > 8)
            {
                // pillarSize is 2 or 3, spread around center_x on row center_y. For example,
                // center_x 10 gives columns 9–11 for size 3 or 9–10 for size 2. Only Empty tiles
                // become Wall.
                int pillarSize = UnityEngine.Random.Range(2, 4);
                for (int i = 0; i < pillarSize; i++)
                {
                    if (map_data[r.center_x - (pillarSize / 2) + i, r.center_y].GetTileType() == TileType.Empty)
                    {
                        map_data[r.center_x - (pillarSize / 2) + i, r.center_y].SetTileType(TileType.Wall);
                        // Sets HangingObjectValue to 0 on the tile two rows above the room's
                        // bottom wall in each pillar column.
                        map_data[r.center_x - (pillarSize / 2) + i, r.bottom + 2].HangingObjectValue = 0;
                    }
                }
            }

            AddRoomDetail(r);
        }
    }

    /// <summary>
    /// Places the left slope 2.5 tiles left of the grid and the right slope 1.5 tiles past its end,
    /// both one row above their ground level, and the bottom piece at the middle column at world y
    /// 0.
    /// </summary>
    void FillExterior()
    {
        Instantiate(tileManager.ExteriorSlope_Left, new Vector3(-tileColliderSize * 2.5f, (groundLevel_left + 1) * tileColliderSize, 0), Quaternion.identity);
        Instantiate(tileManager.ExteriorSlope_Right, new Vector3(size_x * tileColliderSize + (tileColliderSize * 1.5f), (groundLevel_right + 1) * tileColliderSize, 0), Quaternion.identity);
        Instantiate(ExteriorBottom, new Vector3((size_x / 2) * tileColliderSize, 0, 0), Quaternion.identity);
    }

    /// <summary>
    /// Walks the shuffled rooms and, in each, puts a Computer on the first open floor tile near the
    /// centre, with Indestructible floor under it.
    /// </summary>
    void DetermineComputerPosition()
    {
        if (playerData.GetLevel() == maxSecurityLevel)
            return;

        // maxComputersOnMap is the level or level + 1. The count check below uses >, so up to
        // maxComputersOnMap + 1 computers can be placed; a show build allows up to 6.
        int maxComputersOnMap = Random.Range(playerData.GetLevel(), playerData.GetLevel() + 2);

        foreach (DRoom loopRooms in jumbledRooms)
        {
            if (loopRooms.SpecialIdentifier == "EntranceHall" || loopRooms.SpecialIdentifier == "EntranceHallBack")
                continue;
            if (computerCount > maxComputersOnMap && !playerData.GetIsShowBuild())
                return;
            if (computerCount > 5 && playerData.GetIsShowBuild())
                return;
            // At level 0 only rooms that received a corridor get a computer.
            if (playerData.GetLevel() == 0 && !loopRooms.AddedCorridor)
                continue;

            int x = 0;
            bool clock = false;
            // The search visits column offsets 0, 1, -1, 2, -2, ... and stops when the positive
            // offset reaches width / 2 - 1. For width 10 it tries 0, 1, -1, 2, -2, 3, -3. A
            // success jumps x to the limit to exit.
            while (x < loopRooms.width / 2 - 1)
            {
                if (map_data[loopRooms.center_x + x, loopRooms.bottom + 1].GetTileType() == TileType.Empty && map_data[loopRooms.center_x + x, loopRooms.bottom].GetTileType() == TileType.Wall)
                {
                    map_data[loopRooms.center_x + x, loopRooms.bottom + 1].SetTileType(TileType.Computer);
                    map_data[loopRooms.center_x + x, loopRooms.bottom].SetTileType(TileType.Indestructible);
                    x = loopRooms.width / 2 - 1;
                    computerCount++;
                }
                else
                {
                    // Alternates between mirroring the offset and mirroring plus one, producing
                    // the outward zigzag.
                    if (clock)
                    {
                        x = x * -1;
                        clock = false;
                    }
                    else
                    {
                        x = x * -1;
                        x++;
                        clock = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Checks whether a station fits at (x, y), with x far enough from both edges and y low enough.
    /// Columns x and x + 1, rows y - 1 to y + 1, must all be Wall or empty.
    /// </summary>
    bool IsRoomForSecStationRight(int x, int y)
    {
        if (x + 5 >= size_x - 4)
            return false;
        if (y + 3 > size_y - 2 || x < 6)
            return false;
        for (int w = x; w < x + 2; w++)
            for (int z = 0; z < 3; z++)
            {
                if (map_data[w, y - 1 + z].GetTileType() == TileType.Wall || map_data[w, y - 1 + z].IsEmpty())
                    continue;
                else
                    return false;
            }

        return true;
    }

    /// <summary>
    /// Mirror of IsRoomForSecStationRight: checks columns x and x - 1 and keeps x - 5 above 4.
    /// </summary>
    bool IsRoomForSecStationLeft(int x, int y)
    {
        if (x - 5 <= 4)
            return false;
        if (y + 3 > size_y - 2 || x > size_x - 6)
            return false;
        for (int w = x; w > x - 2; w--)
            for (int z = 0; z < 3; z++)
            {
                if (map_data[w, y - 1 + z].GetTileType() == TileType.Wall || map_data[w, y - 1 + z].IsEmpty())
                    continue;
                else
                    return false;
            }

        return true;
    }

    /// <summary>
    /// Fills columns x to x + 3, rows y to y + 2, with Wall for open tiles, whichever the
    /// direction. It then lays out the station, with offsets of +1 per step for Left and -1 for
    /// Right.
    /// </summary>
    void BuildSecRoom(int x, int y, Direction dir)
    {
        for (int w = x; w < x + 4; w++)
        {
            for (int z = y; z < y + 3; z++)
            {
                // Any cell in the block outside the grid returns immediately, so the station and
                // door below are never placed for that room.
                if (w >= size_x || w <= 0 || z <= 0 || z >= size_y)
                    return;

                if (map_data[w, z].IsEmpty())
                    map_data[w, z].SetTileType(TileType.Wall);
                if (map_data[w, z].GetTileType() == TileType.Steps || map_data[w, z].GetTileType() == TileType.StepsEnd)
                    map_data[w, z + 1].SetTileType(TileType.Empty);
            }
        }
        // Layout, with s as the step sign: station at x+s on row y+1 facing dir; Indestructible at
        // x+s and x+2s on row y; door at x+3s on row y+1; open tiles at x+2s and x+4s unless they
        // are exterior or window; walls on row y+2 above.
        map_data[x + (dir == Direction.Left ? 1 : -1), y + 1].SetTileType(TileType.SecurityStation);
        map_data[x + (dir == Direction.Left ? 1 : -1), y + 1].SetDirection(dir == Direction.Left ? ObjectDirection.Left : ObjectDirection.Right);
        map_data[x + (dir == Direction.Left ? 1 : -1), y].SetTileType(TileType.Indestructible);
        map_data[x + (dir == Direction.Left ? 2 : -2), y].SetTileType(TileType.Indestructible);
        map_data[x + (dir == Direction.Left ? 3 : -3), y + 1].SetTileType(TileType.InteriorDoor);
        if (map_data[x + (dir == Direction.Left ? 2 : -2), y + 1].GetTileType() != TileType.ExteriorEmpty)
            if (map_data[x + (dir == Direction.Left ? 2 : -2), y + 1].GetTileType() != TileType.Window)
                map_data[x + (dir == Direction.Left ? 2 : -2), y + 1].SetTileType(TileType.Empty);
        if (map_data[x + (dir == Direction.Left ? 4 : -4), y + 1].GetTileType() != TileType.ExteriorEmpty)
            if (map_data[x + (dir == Direction.Left ? 4 : -4), y + 1].GetTileType() != TileType.Window)
                map_data[x + (dir == Direction.Left ? 4 : -4), y + 1].SetTileType(TileType.Empty);
        if (map_data[x + (dir == Direction.Left ? 4 : -4), y + 1].GetTileType() != TileType.ExteriorEmpty)
            if (map_data[x + (dir == Direction.Left ? 4 : -4), y + 1].GetTileType() != TileType.Indestructible)
                if (map_data[x + (dir == Direction.Left ? 4 : -4), y + 1].GetTileType() != TileType.Window)
                    map_data[x + (dir == Direction.Left ? 4 : -4), y + 2].SetTileType(TileType.Empty);
        map_data[x + (dir == Direction.Left ? 2 : -2), y + 2].SetTileType(TileType.Wall);
        map_data[x + (dir == Direction.Left ? 3 : -3), y + 2].SetTileType(TileType.Wall);
        if (map_data[x + (dir == Direction.Left ? 1 : -1), y + 2].GetTileType() != TileType.Indestructible)
            map_data[x + (dir == Direction.Left ? 1 : -1), y + 2].SetTileType(TileType.Wall);
        map_data[x + (dir == Direction.Left ? 3 : -3), y].SetTileType(TileType.Wall);
        map_data[x + (dir == Direction.Right ? -2 : 2), y + 1].SetHeatLevel(5);
    }

    /// <summary>
    /// The station count is per level: 0 at level 0, 1 at level 1, 1 or 2 at levels 2 and 3, 2 at
    /// level 4 and 6 at level 5.
    /// </summary>
    void SetupSecurityStation()
    {
        int totalSecStations = 0;
        switch (playerData.GetLevel())
        {
            case 0:
                break;
            case 1:
                totalSecStations = 1;
                break;
            case 2:
                if (UnityEngine.Random.value < 0.5f)
                    totalSecStations = 1;
                else
                    totalSecStations = UnityEngine.Random.Range(1, 3);
                break;
            case 3:
                {
                    totalSecStations = UnityEngine.Random.Range(1, 3);
                }
                break;
            case 4:
                totalSecStations = 2;
                break;
            case 5:
                totalSecStations = 6;
                break;
        }

        List<DRoom> rightStations = new List<DRoom>();
        List<DRoom> leftStations = new List<DRoom>();
        int xx = 0;

        // Walks the shuffled rooms, skipping the two chosen entrance rooms and the vault, until
        // enough rooms have been accepted.
        foreach (DRoom room in jumbledRooms)
        {
            if (room == Entrance_left || room == Entrance_right)
                continue;
            if (room == AIVault)
                continue;
            if (xx >= totalSecStations)
                continue;

            // A coin flip picks the side. If that side lacks space, the room is skipped rather
            // than tried on the other side.
            if (UnityEngine.Random.value > 0.5f)
            {
                if (IsRoomForSecStationRight(room.right - 1, room.bottom))
                {
                    rightStations.Add(room);
                    xx++;
                }
            }
            else
            {
                if (IsRoomForSecStationLeft(room.left + 1, room.bottom))
                {
                    leftStations.Add(room);
                    xx++;
                }
            }
        }

        int stations = 0;
        // Right-side stations are built before left-side ones, and each build can overwrite tiles
        // an earlier one set.
        foreach (DRoom tempRoom in rightStations)
        {
            BuildSecRoom(tempRoom.right - 1, tempRoom.bottom, Direction.Right);
            stations++;
        }

        foreach (DRoom tempRoom in leftStations)
        {
            BuildSecRoom(tempRoom.left + 1, tempRoom.bottom, Direction.Left);
            stations++;
        }
    }

    /// <summary>
    /// Thickens the vault's outline to two tiles of Wall on every side, then sets the basilisk at
    /// the centre and a three-tile Indestructible ledge.
    /// </summary>
    void MakeAIVault()
    {
        for (int h = 0; h < AIVault.height; h++)
        {
            map_data[AIVault.left, AIVault.bottom + h].SetTileType(TileType.Wall);
            map_data[AIVault.left + 1, AIVault.bottom + h].SetTileType(TileType.Wall);
            map_data[AIVault.right, AIVault.bottom + h].SetTileType(TileType.Wall);
            map_data[AIVault.right - 1, AIVault.bottom + h].SetTileType(TileType.Wall);
        }

        for (int w = 0; w < AIVault.width; w++)
        {
            map_data[AIVault.left + w, AIVault.bottom].SetTileType(TileType.Wall);
            map_data[AIVault.left + w, AIVault.bottom + 1].SetTileType(TileType.Wall);
            map_data[AIVault.left + w, AIVault.top].SetTileType(TileType.Wall);
            map_data[AIVault.left + w, AIVault.top - 1].SetTileType(TileType.Wall);
        }

        // The basilisk sits two rows above the bottom wall on an Indestructible tile, and the
        // ledge is two rows higher.
        map_data[AIVault.center_x, AIVault.bottom + 2].SetTileType(TileType.DevilsBasilisk);
        map_data[AIVault.center_x, AIVault.bottom + 1].SetTileType(TileType.Indestructible);

        map_data[AIVault.center_x, AIVault.bottom + 4].SetTileType(TileType.Indestructible);
        map_data[AIVault.center_x - 1, AIVault.bottom + 4].SetTileType(TileType.Indestructible);
        map_data[AIVault.center_x + 1, AIVault.bottom + 4].SetTileType(TileType.Indestructible);
    }

    /// <summary>
    /// Tries random cells within the x and y ranges (upper bounds excluded) and sets type t on open
    /// ones, until number are placed or the attempts run out.
    /// </summary>
    void PlaceTileType(int number, int startFrom_x, int end_x, int startFrom_y, int end_y, TileType t)
    {
        int u = 0;
        int x = 0;

        while (u < number)
        {
            int attempt_x = UnityEngine.Random.Range(startFrom_x, end_x);
            int attempt_y = UnityEngine.Random.Range(startFrom_y, end_y);

            if (map_data[attempt_x, attempt_y].IsEmpty())
            {
                map_data[attempt_x, attempt_y].SetTileType(t);
                u++;
            }

            // x counts every attempt, successes included, so the method gives up after 11 attempts
            // and may place fewer than number.
            x++;
            if (x > 10)
                u = number;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        foreach (DRoom room in rooms)
        {
            // Draws a blue X of 4 world units at each room's centre scaled by 4, then its outline
            // inset 2 units from the outer tile edges, with the top edge in cyan.
            Debug.DrawLine(room.Center * 4 + new Vector3(-2, -2), room.Center * 4 + new Vector3(2, 2), Color.blue);
            Debug.DrawLine(room.Center * 4 + new Vector3(-2, 2), room.Center * 4 + new Vector3(2, -2), Color.blue);

            Debug.DrawLine(new Vector3(room.left * 4 + 2, room.bottom * 4 + 2), new Vector3(room.left * 4 + 2, room.top * 4 - 2), Color.blue);
            Debug.DrawLine(new Vector3(room.left * 4 + 2, room.top * 4 - 2), new Vector3(room.right * 4 - 2, room.top * 4 - 2), Color.cyan);
            Debug.DrawLine(new Vector3(room.right * 4 - 2, room.top * 4 - 2), new Vector3(room.right * 4 - 2, room.bottom * 4 + 2), Color.blue);
            Debug.DrawLine(new Vector3(room.right * 4 - 2, room.bottom * 4 + 2), new Vector3(room.left * 4 + 2, room.bottom * 4 + 2), Color.blue);


        }
        foreach (DRoom room in corridoors)
        {

            int roomLeft = room.left;
            int roomRight = room.right;
            int roomTop = room.top;
            int roomDown = room.bottom;
            // Horizontal corridors are drawn red and vertical ones green, using the same 2-unit
            // inset as rooms.
            Color color = room.CorridoorType == CorridoorType.Horizontal ? Color.red : Color.green;
            Debug.DrawLine(new Vector3(room.left * 4 + 2, room.bottom * 4 + 2), new Vector3(room.left * 4 + 2, room.top * 4 - 2), color);
            Debug.DrawLine(new Vector3(room.left * 4 + 2, room.top * 4 - 2), new Vector3(room.right * 4 - 2, room.top * 4 - 2), color);
            Debug.DrawLine(new Vector3(room.right * 4 - 2, room.top * 4 - 2), new Vector3(room.right * 4 - 2, room.bottom * 4 + 2), color);
            Debug.DrawLine(new Vector3(room.right * 4 - 2, room.bottom * 4 + 2), new Vector3(room.left * 4 + 2, room.bottom * 4 + 2), color);
        }
    }

    /// <summary>
    /// True for 0 &lt;= x &lt; size_x and 0 &lt;= y &lt; size_y.
    /// </summary>
    public bool isWithinMapData(int x, int y)
    {
        if (x >= size_x || x < 0 || y >= size_y || y < 0)
            return false;

        return true;
    }

    /// <summary>
    /// Returns the first room in list order whose box contains the point. Without the border, the
    /// room's outer ring of tiles is excluded. After the shuffle in Start, the list order is
    /// random.
    /// </summary>
    public DRoom IsPointInRoom(int x, int y, bool IncluedBorder = true)
    {
        int toAdd = IncluedBorder ? 0 : 1;
        foreach (DRoom r in rooms)
        {
            if (!(x < r.left + toAdd || x > r.right - toAdd || y < r.bottom + toAdd || y > r.top - toAdd))
            {

                return r;
            }
        }
        return null;
    }

    /// <summary>
    /// Same test over corridoors; overlapping tunnels resolve to the first one recorded.
    /// </summary>
    public DRoom IsPointInCorridor(int x, int y, bool IncluedBorder = true)
    {
        int toAdd = IncluedBorder ? 0 : 1;
        foreach (DRoom r in corridoors)
        {
            if (!(x < r.left + toAdd || x > r.right - toAdd || y < r.bottom + toAdd || y > r.top - toAdd))
            {
                return r;
            }
        }
        return null;
    }
}
