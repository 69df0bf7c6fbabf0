/*
 * Places enemies and security cameras for a procedurally built level. SetupBaddySystem seeds the
 * random generator from the map seed and picks the biped types for the level. It then scatters
 * roof spawns along the top of the map and rolls one-off specials such as thieves, gat bots, cube
 * bots, shield bots and the delayed leech. Rooms are filled lazily: once the room detector comes
 * near, Update places floor, floating and wall baddies and maybe a camera, then drops the room
 * from the list. Every placement marks tile heat through DeclareTileHeat, and later placements
 * check that heat with isCoolEnough.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaddyPlacementManager : MonoBehaviour
{
    public bool DontPlaceBaddies = false;
    public DTileMap tileMap;
    public MapObjectSpawner mapObjectSpawner;
    public LevelStarter levelStarter;
    public AlarmManager alarmManager;
    public HighlighterGUI highlighterGUI;
    public List<BaddyPool> BipedBaddyPool;
    public List<BaddyPool> FloaterBaddyPool;
    public List<BaddyPool> WallBaddyPool;
    public JetpackBaddy jetpackBaddy;
    public Baddy thiefBaddy;
    public Baddy GatBotBaddy;
    public CubebotBaddy CubeBot;
    public Baddy ShieldBot;
    public Leech Leech;
    public SecCam SecurityCamera;
    public Transform CharacterBatcher;
    /// <summary>
    /// The biped types for this level, filled by DetermineChosenBaddies; both roof spawns and room
    /// floors draw from it.
    /// </summary>
    public List<Baddy> ourChosenBaddies;
    public Transform RoomDetector;
    /// <summary>
    /// Rooms not yet populated; Update removes each one once filled. Only SetupBaddySystem sets it,
    /// so that method must run before Update.
    /// </summary>
    private List<DRoom> roomList;
    private List<DRoom> corridorList;
    public CanvasGroup LeechWarningCanvas;
    public UnityEngine.UI.Image LeechTextBG;
    public UnityEngine.UI.Text LeechText;

    public LayerMask mask;
    public LayerMask secCamRoofFinderMask;
    public Leech theLeech;

    void Start()
    {

       
    }

    float CalculateVolume(DRoom room)
    {
        // Area in tiles; a 6 by 4 room gives 24.
        return room.width * room.height;
    }

    public void SetupBaddySystem()
    {
        // Seeding from the map seed makes the same seed give the same rolls below.
        Random.seed = tileMap.SeedActual;
        int soldierLevel = mapObjectSpawner.playerData.GetLevel();//level determines which baddies we can choose from
       
        // Show builds use the level-1 choices here, while later checks still read the real level.
        if(mapObjectSpawner.playerData.GetIsShowBuild()){
                soldierLevel = 1;
        }
        
            // Runs before the DontPlaceBaddies check, so ourChosenBaddies is filled even when no
            // baddies are placed.
            DetermineChosenBaddies(soldierLevel);
           
        if (DontPlaceBaddies)
        { return; }
            int step = 4;
        if(mapObjectSpawner.playerData.GetLevel() != 5){//No crossspawns in prison secStationLevel
            // Every fourth column from 6 up to, not including, size_x - 6 gets a position one row
            // above the map top. AddObjectToSpace raycasts down from there to the roof, and both
            // rolls may spawn at the same column.
            for (int i = 6; i < tileMap.size_x - 6; i += step)
            {
                Vector3 pos = tileMap.RealWorldPosition(i, tileMap.size_y + 1);
                pos.z = mapObjectSpawner.standardCharacterDepth + Random.Range(0f, 0.4f);

                // The x limits are in world units: more than 8 and less than (size_x - 8) * 4.
                // With size_x 40 that keeps jetpacks between x 8 and 128.
                if (Random.value < 0.1f && mapObjectSpawner.playerData.GetLevel() >= 3 && pos.x > 8 && pos.x < (tileMap.size_x - 8)*4)
                {
                    AddObjectToSpace(pos, jetpackBaddy);
                }

                if (Random.value < 0.2f && mapObjectSpawner.playerData.GetLevel() >= 2)
                {
                    AddObjectToSpace(pos, ourChosenBaddies[Random.Range(0, ourChosenBaddies.Count)]);
                }
            }
        }

        roomList = tileMap.GetRooms();
        corridorList = tileMap.corridoors;

        #region one-offs

        // Levels 3 and 4 only: a 10% chance of one thief in a random room.
        if (soldierLevel >= 3 && soldierLevel < 5 && Random.value <= 0.1f)
        {
            AddBaddyToRoomFloor(roomList[Random.Range(0, roomList.Count)], thiefBaddy, true);
        }
        // Levels 1 to 4 after more than 20 completed heists: a 5% chance to start DoLeech.
        if (soldierLevel > 0 && Random.value > 0.95f && soldierLevel < 5 && mapObjectSpawner.playerData.TotalCompletedHeists > 20)
        {
            StartCoroutine("DoLeech");
        }
        // Above level 1, a 6% chance puts gat bots in corridors, each horizontal corridor then
        // taking one with 35% odds.
        if (soldierLevel > 1 && Random.value > 0.94f)
        {
            foreach (DRoom r in tileMap.corridoors)
            {
                if (r.CorridoorType == CorridoorType.Horizontal)
                {
                    if (Random.value <= 0.35f)
                    {
                        AddBaddyToRoomFloor(r, GatBotBaddy, false);
                    }
                }
            }
        }

        // On levels 3 and 4 each room gets a cube bot with 10% odds and, in the next block, a
        // shield bot with 20%.
        if (soldierLevel >= 3 && soldierLevel < 5)
        {
            foreach(DRoom r in tileMap.GetRooms())
            {
                if (Random.value <= 0.1f)
                {
                    AddBaddyToRoomFloor(r, CubeBot, true);
                }
            }
        }

        if (soldierLevel >= 3 && soldierLevel < 5)
        {
            foreach (DRoom r in tileMap.GetRooms())
            {
                if (Random.value <= 0.2f)
                {
                    AddBaddyToRoomFloor(r, ShieldBot, false);
                }
            }
        }

      

        #endregion one-offs
    }

   

    private void DetermineChosenBaddies(int SecLevel)
    {
        // Reseeded so the shuffle depends only on the map seed.
        Random.seed = tileMap.SeedActual;

        // For the first three heists on level 0, the entry at index 1 is taken out of the pool
        // list itself and only one type is allowed. The list stays shortened for the rest of this
        // component's life and needs at least two entries.
        if (SecLevel == 0 && mapObjectSpawner.playerData.TotalCompletedHeists < 3)
        {//make so the readier option is removed initially
            BipedBaddyPool[0].LevelBaddies.RemoveAt(1);
            BipedBaddyPool[0].MaxBaddyTypes = 1;
        }

        ourChosenBaddies = new List<Baddy>();
        //Everything is just shuffled with these. 
        for (int i = 0; i < BipedBaddyPool[SecLevel].LevelBaddies.Count; i++)
        {
            // Fisher-Yates shuffle: each slot i swaps with a random slot from i to the end, so
            // every order is equally likely.
            var temp = BipedBaddyPool[SecLevel].LevelBaddies[i];
            int randomIndex = Random.Range(i, BipedBaddyPool[SecLevel].LevelBaddies.Count);
            BipedBaddyPool[SecLevel].LevelBaddies[i] = BipedBaddyPool[SecLevel].LevelBaddies[randomIndex];
            BipedBaddyPool[SecLevel].LevelBaddies[randomIndex] = temp;
        }
        // The first MaxBaddyTypes entries of the shuffled list become the choices, so
        // MaxBaddyTypes must not exceed the list's count; with four types and a limit of 2, two
        // random types are kept.
        for (int i = 0; i < BipedBaddyPool[SecLevel].MaxBaddyTypes; i++)
        {
            ourChosenBaddies.Add(BipedBaddyPool[SecLevel].LevelBaddies[i]);
        }
    }

    void Update()
    {
        if (DontPlaceBaddies)
        { return; }
        // Iterates a copy because rooms are removed from roomList inside the loop.
        foreach (DRoom room in roomList.ToArray())
        {
            
            // Room centres are in tiles; times 4 gives world units, the scale used throughout this
            // class.
            Vector3 roomCenter = new Vector3(room.Center.x * 4f, room.Center.y * 4f, 0);
            // The trigger distance scales with screen width: 1920 pixels gives 64 units.
            float distanceToGenerate = (Screen.currentResolution.width/30f);
            
            if (Vector3.Distance(roomCenter, RoomDetector.position) < distanceToGenerate)
            {
                
                // Reseeded per room so its rolls don't depend on how many random calls ran before
                // the player arrived.
                Random.seed = tileMap.SeedActual;
                float size_x = CalculateVolume(room);
                // One biped per 12 tiles of area, truncated and capped at 3: 24 tiles give 2 and
                // 50 give 3. Under two completed heists it is always 1, even where the area would
                // give 0.
                int maxBaddies = (int)(size_x / 12);
                if (maxBaddies > 3)
                {
                    maxBaddies = 3;
                }
                if(mapObjectSpawner.playerData.TotalCompletedHeists < 2)
                {
                    maxBaddies = 1;
                }
                for (int i = 0; i < maxBaddies; i++)
                {
                    if (BipedBaddyPool[mapObjectSpawner.playerData.GetLevel()].LevelBaddies.Count > 0)
                    {
                        AddBaddyToRoomFloor(room, ourChosenBaddies[Random.Range(0, ourChosenBaddies.Count)], true);
                    }
                }
                // Floaters need a room at least 4 tiles tall and more than two completed heists.
                if (FloaterBaddyPool[mapObjectSpawner.playerData.GetLevel()].LevelBaddies.Count > 0 && room.height >= 4 && mapObjectSpawner.playerData.TotalCompletedHeists > 2)
                {
                    AddBaddyToRoomSpace(room, FloaterBaddyPool[mapObjectSpawner.playerData.GetLevel()].LevelBaddies[Random.Range(0, FloaterBaddyPool[mapObjectSpawner.playerData.GetLevel()].LevelBaddies.Count)], true);
                }

                if (mapObjectSpawner.playerData.GetLevel() > 0 && Random.Range(0f, 1f) < 0.4f && WallBaddyPool[mapObjectSpawner.playerData.GetLevel()].LevelBaddies.Count > 0)
                {//Spawning a wall baddie in a room
                    AddBaddyToRoomWall(room, WallBaddyPool[mapObjectSpawner.playerData.GetLevel()].LevelBaddies[Random.Range(0, WallBaddyPool[mapObjectSpawner.playerData.GetLevel()].LevelBaddies.Count)]);
                }

                // Cameras appear only from eight completed heists: 40% odds per room up to level
                // 2, 60% above.
                if (mapObjectSpawner.playerData.TotalCompletedHeists >= 8)
                {
                    float secam_threshold = 0.6f;
                    if (mapObjectSpawner.playerData.GetLevel() <= 2)
                    {
                        secam_threshold = 0.4f;
                    }
                    if (Random.value < secam_threshold)
                    {
                        AddSecurityCamera(room);
                    }
                }
                
                // Removing the room means it is filled only once.
                roomList.Remove(room);
            }
        }
    }

    /// <summary>
    /// Sets the chosen tile to heat 4 and adds 2 to its four neighbours. For a room it also sets
    /// the whole column from bottom up to top to 4. The neighbours must lie inside the map.
    /// </summary>
    void DeclareTileHeat(int x, int y, DRoom theRoom)
    {
        tileMap.map_data[x, y].SetHeatLevel(4f);
        tileMap.map_data[x - 1, y].AddToHeatLevel(2f);
        tileMap.map_data[x + 1, y].AddToHeatLevel(2f);
        tileMap.map_data[x, y - 1].AddToHeatLevel(2f);
        tileMap.map_data[x, y + 1].AddToHeatLevel(2f);
        if (theRoom != null)
        {
            for (int j = theRoom.bottom; j < theRoom.top; j++)//fill in the entire column
            {

                tileMap.map_data[x, j].SetHeatLevel(4f);
            }
        }
    }

    void AddBaddyToRoomFloor(DRoom room, Baddy objectPrefab, bool ignoreExclusionZones)
    {
        // On every level except 4, rooms tagged EntranceHall or EntranceHallBack get no floor
        // baddies.
        if(mapObjectSpawner.playerData.GetLevel() != 4){//Bank has no baddies in the entrance hall
            if (room.SpecialIdentifier == "EntranceHall" || room.SpecialIdentifier == "EntranceHallBack")
            {
                return;
            }
        }
        int iterations = 0;
        // Up to width * height + 1 random tries; if none passes, this call places no baddy.
        while (iterations <= room.width * room.height)
        {
            // Random.Range with ints excludes its max, so x runs from left+1 to right-2 and y from
            // bottom to top-1.
            int x = Random.Range(room.left + 1, room.right - 1);
            int y = Random.Range(room.bottom, room.top);
            iterations++;

            if (tileMap.map_data[x, y].GetTileType() == TileType.Empty)
            {
                // Drops the point onto the floor below, then converts back to the map cell one row
                // above the hit.
                Vector3 spawnPos = GetFloorSpawnPos(tileMap.RealWorldPosition(x, y) ,room.height);
                
                int x_p = (int)tileMap.GetMapPosition(spawnPos, true).x;
                int y_p = (int)tileMap.GetMapPosition(spawnPos, true).y + 1;
                // Clamping keeps y_p - 2, x_p - 1 and x_p + 1 inside the map for the checks below.
                if (y_p < 3)
                    y_p = 3;
                if (x_p < 4)
                    x_p = 4;
                if (x_p > tileMap.size_x - 4)
                    x_p = tileMap.size_x - 4;
                // The cell must be empty with a wall two rows down and no spikes one row down. It
                // also needs an open neighbour, an open cell SideSpace tiles to one side, and a
                // cool heat level.
                if (tileMap.map_data[x_p, y_p].GetTileType() == TileType.Empty)
                {
                    if(y_p -2 >0 && tileMap.map_data[x_p, y_p -2].GetTileType() == TileType.Wall){
                        if(tileMap.map_data[x_p, y_p -1].GetTileType() != TileType.Spikes){
                        
                            if (tileMap.map_data[x_p - 1, y_p].GetTileType() == TileType.Empty || tileMap.map_data[x_p + 1, y_p].GetTileType() == TileType.Empty)
                            {
                                
                                if (tileMap.map_data[x_p - objectPrefab.SideSpace, y_p].GetTileType() == TileType.Empty || tileMap.map_data[x_p + objectPrefab.SideSpace, y_p].GetTileType() == TileType.Empty)
                                {
                                
                                    if(tileMap.map_data[x_p,y_p].isCoolEnough(0f)){
                                        //Now it can be safely placed
                                        
                                        spawnPos.y += 2;//platform
                                        spawnPos.z = mapObjectSpawner.standardCharacterDepth + Random.Range(0f, 0.1f);
                                        DeclareTileHeat(x_p, y_p, room);
                                        // Only one baddy is placed per call; the break below ends
                                        // the tries.
                                        Baddy obj = Instantiate(objectPrefab, spawnPos, Quaternion.identity) as Baddy;
                                        obj.transform.parent = CharacterBatcher;
                                        obj.Setup(tileMap, mapObjectSpawner.thePlayer.playerHealth, levelStarter, alarmManager, this);
                                        break;
                                    }
                                }
                            
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places a baddy at an exact spot without parenting it under CharacterBatcher; the direction
    /// is set after Setup.
    /// </summary>
    public Baddy PlaceBaddyAt(Baddy theBaddy, Vector3 thePos, CharacterDirection dir){
        Baddy obj = Instantiate(theBaddy, thePos, Quaternion.identity) as Baddy;
        obj.Setup(tileMap, mapObjectSpawner.thePlayer.playerHealth, levelStarter, alarmManager, this);
        obj.direction = dir;
        return obj;
    }

    Vector3 GetFloorSpawnPos(Vector3 startPos, float roomHeight)
    {
        RaycastHit hit;
        // Casts down at most roomHeight * 4 units. A hit counts only on a collider whose name
        // starts with Tile; otherwise the start point is returned unchanged.
        if (Physics.Raycast(startPos, Vector3.down, out hit, roomHeight * 4, mask))
        {
            if (hit.collider.gameObject.name.StartsWith("Tile"))
            {
                return hit.point;
            }
        }
        return startPos;
    }

    void AddBaddyToRoomSpace(DRoom room, Baddy objectPrefab, bool ignoreExclusionZones)
    {
        int iterations = 0;
        while (iterations <= room.width * room.height)
        {
            // Floaters need no floor: any empty interior tile at least two tiles from the sides
            // and one from floor and ceiling will do, checked with isCoolEnough(1) instead of 0.
            int x = Random.Range(room.left + 2, room.right - 2);
            int y = Random.Range(room.bottom + 1, room.top - 1);
            iterations++;
            if (tileMap.map_data[x, y].GetTileType() == TileType.Empty && tileMap.map_data[x, y].isCoolEnough(1))
            {
                Vector3 pos = tileMap.RealWorldPosition(x, y);
                pos.z = mapObjectSpawner.standardCharacterDepth + Random.Range(0f, 0.1f);
                DeclareTileHeat(x, y, room);
                Baddy obj = Instantiate(objectPrefab, pos, Quaternion.identity) as Baddy;
                obj.transform.parent = CharacterBatcher;
                obj.Setup(tileMap, mapObjectSpawner.thePlayer.playerHealth, levelStarter, alarmManager, this);
                break;
            }
        }
    }

    void AddObjectToSpace(Vector3 spawnPos, Baddy objectPrefab)
    {
        RaycastHit hit;
        // Casts down without a length limit from above the map; the baddy appears 8 units above
        // the roof tile hit.
        if (Physics.Raycast(spawnPos, Vector3.down, out hit, System.Single.PositiveInfinity, secCamRoofFinderMask))
        {
            if (hit.collider.gameObject.name.StartsWith("Tile"))
            {
                Baddy obj = Instantiate(objectPrefab, hit.point + new Vector3(0, 8, 0), Quaternion.identity) as Baddy;
                obj.transform.parent = CharacterBatcher;
                obj.Setup(tileMap, mapObjectSpawner.thePlayer.playerHealth, levelStarter, alarmManager, this);
            }
        }
    }

    void AddBaddyToRoomWall(DRoom room, Baddy objectPrefab)
    {
        int iteration = 0;
        int x = room.left + 1;
        int y = room.bottom + 2;

        // Pass 0 climbs column left+1 looking for a wall to its left, and pass 1 climbs right-1
        // looking for one to its right. Each starts two rows above the floor, so a room gets at
        // most one wall baddy per side.
        for (int j = 0; j < 2; j++)
        {
            while (iteration <= room.height)
            {
                iteration++;
                // y < size_y stops the climb from leaving the map.
                if (y < tileMap.size_y && tileMap.map_data[x, y].GetTileType() == TileType.Empty)
                {
                    //if the thing on the left or right of the position we're at is a wall...
                    if (tileMap.map_data[x + ((j == 0) ? -1 : 1), y].GetTileType() == TileType.Wall && tileMap.map_data[x, y].isCoolEnough(0f))
                    {
                        //Then we can place a baddie on the wall in this room!
                        Vector3 pos = tileMap.RealWorldPosition(x, y);
                        pos.z = mapObjectSpawner.standardCharacterDepth + Random.Range(0f, 0.1f);
                        // The prefab must be a WallBaddy, or the cast gives null.
                        WallBaddy obj = Instantiate(objectPrefab, pos, Quaternion.identity) as WallBaddy;
                        obj.transform.parent = CharacterBatcher;
                        // Left-wall baddies get direction 1, right-wall ones -1.
                        obj.direction = (CharacterDirection)((j == 1) ? -1 : 1);
                        obj.AttachToWall();
                        obj.Setup(tileMap, mapObjectSpawner.thePlayer.playerHealth, levelStarter, alarmManager, this);
                        iteration = room.height;
                        DeclareTileHeat(x, y, room);
                        break;
                    }
                }
                y++;
            }
            x = room.right - 1;
            iteration = 0;
            y = room.bottom + 2;
        }
    }

    void AddSecurityCamera(DRoom r)
    {
        // The AI vault room never gets a camera here.
        if (r == tileMap.AIVault)
        {
            return;
        }
        RaycastHit hit;
        Vector3 roomCenter = new Vector3(r.Center.x * 4f, r.Center.y * 4f, -1f);
        // Casts up from the room centre, no further than the room's height in units, to find the
        // ceiling.
        if (Physics.Raycast(roomCenter, Vector3.up, out hit, r.height * 4, secCamRoofFinderMask))
        {
            Vector2 mapPos = tileMap.GetMapPosition(hit.point + new Vector3(0f, -2f, 0f), true);
            // The cell 2 units below the hit must have wall above it and empty cells on both
            // sides.
            if (tileMap.map_data[(int)mapPos.x, (int)mapPos.y + 1].GetTileType() == TileType.Wall)
            {

                if (tileMap.map_data[(int)mapPos.x, (int)mapPos.y].GetTileType() == TileType.Empty && tileMap.map_data[(int)mapPos.x - 1, (int)mapPos.y].GetTileType() == TileType.Empty && tileMap.map_data[(int)mapPos.x + 1, (int)mapPos.y].GetTileType() == TileType.Empty)
                {
                    SecCam cam = Instantiate(SecurityCamera, hit.point + new Vector3(0f, -0.2f, 0f), Quaternion.identity) as SecCam;
                    cam.ourFOV.Setup(alarmManager);
                    // Vision spans the room's height less one tile: 3 tiles give 8 units, while a
                    // 6-tile room's 20 is capped at 16.
                    cam.ourFOV.visionDistance = (r.height - 1) * 4;
                    if (cam.ourFOV.visionDistance > 16)
                    {//cap at 16
                        cam.ourFOV.visionDistance = 16;
                    }
                    cam.ourFOV.SetOwningTile(tileMap.GetTile((int)mapPos.x, (int)mapPos.y + 1));
                    cam.transform.parent = CharacterBatcher;
                }
            }
        }
    }

    void AddAIVaultObjects()
    {
        Vector3 camPos = new Vector3(tileMap.AIVault.center_x * 4, tileMap.AIVault.Center.y * 4f, -1f);
        RaycastHit cameraRaycast;
        if (Physics.Raycast(camPos, Vector3.up, out cameraRaycast, 100, secCamRoofFinderMask))
        {
            GameObject o = Instantiate(SecurityCamera, cameraRaycast.point + new Vector3(0f, -0.2f, 0f), Quaternion.identity) as GameObject;
            SecCamFOV camFOV = o.transform.GetComponentInChildren<SecCamFOV>();
            camFOV.SetOwningTile(cameraRaycast.collider.GetComponent<Tile>());
            camFOV.visionDistance = 20f;
            o.transform.parent = transform;
        }
    }

    public IEnumerator DoLeech()
    {
        // Waits 30 to 179 seconds, since int Random.Range excludes 180, then drops the leech at
        // the map's horizontal middle, 15 units above the top.
        yield return new WaitForSeconds(Random.Range(30,180));
        theLeech = Instantiate(Leech, new Vector3(tileMap.size_x * 4 / 2, (tileMap.size_y * 4 + 15), mapObjectSpawner.standardCharacterDepth), Quaternion.identity) as Leech;
        theLeech.Setup(mapObjectSpawner.playerData, LeechWarningCanvas, LeechTextBG, LeechText, tileMap);
    }

    public void StopLeech()
    {
        if (theLeech != null)
        {
            theLeech.EndedLevelStop();
        }
    }

}

/// <summary>
/// One pool per level, indexed by level number; MaxBaddyTypes is how many types
/// DetermineChosenBaddies keeps.
/// </summary>
[System.Serializable]
public class BaddyPool
{
    public int MaxBaddyTypes;
    public List<Baddy> LevelBaddies;
}
