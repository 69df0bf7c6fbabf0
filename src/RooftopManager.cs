/*
 * Decorates building tops in a generated tile map for the current level by casting rays straight
 * down from above the map and placing props where they hit tile objects. SetupRooftop is the main
 * entry: it walks the columns placing roof props, then adds building toppers, drainpipes and the
 * level-one board, and finally builds the static sprite batch. Roof slopes are added separately
 * through AddRoofSlopes, which also rewrites tile types in the map data. The level number from
 * player data indexes every per-level list and resource path.
 */
using UnityEngine;
using System.Collections.Generic;

public class RooftopManager : MonoBehaviour
{
    //48x48
    public List<int> objectsCount_1x1;
    //96x48
    public List<int> objectsCount_2x1;
    //144x48
    public List<int> objectsCount_3x1;

    public DTileMap tileMap;
    /// <summary>
    /// Limits every downward raycast in this class to these layers.
    /// </summary>
    public LayerMask mask;

    public Drainpipe drainPipe;

    public PlayerData playerData;
    public TileManager tileManager;

    public GameObject RooftopBoard;
    public GameObject SnowSlope;

    public WeatherManager weatherManager;
    public RainManager rainManager;

    /// <summary>
    /// Roof props and drainpipes are parented under this object so Build can merge them into one
    /// static batch.
    /// </summary>
    public tk2dStaticSpriteBatcher roofBatcher;

    public List<LevelBuildingToppers> buildingToppers;

    public void BatchSprites()
    {
        roofBatcher.Build();
    }

    public void SetupRooftop()
    {
        //From left to right, Spawn a raycast at the top of the tilemap at each block's x position.
        for (int x = 0; x < tileMap.size_x - 2; x++)
        {
            RaycastHit theRaycast;
            // The ray starts five cells above the map top in this column and points down, so it
            // reports the highest masked collider there.
            if (Physics.Raycast(new Vector3(x * tileMap.GetColliderSize(), (tileMap.size_y + 5) * tileMap.GetColliderSize()), Vector3.down, out theRaycast, Mathf.Infinity, mask))
            {
                if (theRaycast.collider.gameObject.name.StartsWith("Tile"))
                {

                    Tile _tile = theRaycast.transform.GetComponent<Tile>();
                    
                    // The hit tile's edge count caps how wide a prop may be at this spot.
                    int maxWidth = PickAnObjectWidth(_tile.DetermineEdgeCount());

                    // Adding 1 makes the variant count itself reachable, so a count of 4 yields a
                    // variant from 1 to 4.
                    int objectValue = Random.Range(1, GetList(maxWidth)[playerData.GetLevel()]+1);

                    // For example, level 2, width 3 and variant 1 loads
                    // RooftopProps/RoofObject_2_3_1.
                    string loadString = "RooftopProps/RoofObject_" + playerData.GetLevel() + "_" + maxWidth + "_" + objectValue;

                    GameObject newRoofObj = Instantiate(Resources.Load(loadString, typeof(GameObject)), new Vector3(theRaycast.point.x, theRaycast.point.y, Random.Range(0.1f, 1f)), Quaternion.identity) as GameObject;
                    newRoofObj.transform.parent = roofBatcher.transform;
                    // Skip the columns this prop covers; with the loop's own increment, a width-3
                    // prop at column 4 sends the next ray to column 7.
                    x += maxWidth - 1;
                }
            }
        }
        AddBuidingToppers();
        AddDrainpipes();
        AddRooftopBoard();
        // Batching runs last, after every prop and drainpipe has been parented under the batcher.
        BatchSprites();
    }

    public void AddBuidingToppers()
    {
        // Stop when this level has no toppers, since the random pick below needs at least one
        // entry.
        if (buildingToppers[playerData.GetLevel()].levelBuildingToppers.Count == 0)
        {
            return;
        }
        for (int x = 0; x < tileMap.size_x; )
        {
            int attempts = 0;
            RaycastHit theRaycast;
            if (Physics.Raycast(new Vector3(x * tileMap.GetColliderSize(), (tileMap.size_y + 5) * tileMap.GetColliderSize()), Vector3.down, out theRaycast, Mathf.Infinity, mask))
            {
                if (theRaycast.collider.gameObject.name.StartsWith("Tile"))
                {
                    Tile _tile = theRaycast.transform.GetComponent<Tile>();

                    int edgeCount = _tile.DetermineEdgeCount();

                    BuildingTopper newBuildingTopper = Instantiate(
                    buildingToppers[playerData.GetLevel()].levelBuildingToppers[Random.Range(0, buildingToppers[playerData.GetLevel()].levelBuildingToppers.Count)],
                    theRaycast.point + new Vector3(0, -2f, Random.Range(0, 2f)), Quaternion.identity) as BuildingTopper;


                    // Setup receives the edge count and decides whether the topper fits; a
                    // rejected or too-wide topper is destroyed and the scan moves one column on.
                    if (newBuildingTopper.Setup(edgeCount))
                    {
                        int buildingTopperWidth = newBuildingTopper.Width;
                        if (buildingTopperWidth <= edgeCount)
                        {
                            // The extra 1 leaves a free column after each topper: a width-2 topper
                            // at column 5 sends the next ray to column 8.
                            x += buildingTopperWidth + 1;
                        }
                        else
                        {
                            Destroy(newBuildingTopper.gameObject);
                            x++;
                        }                        
                    }
                    else
                    {
                        Destroy(newBuildingTopper.gameObject);
                        x++;
                    }
                }
                else
                {
                    x++;
                }
            }
            else
            {
                x++;
            }
            
        }
    }

    public void AddRoofSlopes()
    {
        // Columns stay three in from each side; the body reads the map at mapX - 1 and writes up
        // to mapX + 2.
        for (int x = 3; x < tileMap.size_x - 3; x++)
        {
            RaycastHit theRaycast;

            if (Physics.Raycast(new Vector3(x * tileMap.GetColliderSize(), (tileMap.size_y + 1) * tileMap.GetColliderSize()), Vector3.down, out theRaycast, Mathf.Infinity, mask))
            {
                if (theRaycast.collider.gameObject.name.StartsWith("Tile"))
                {
                    Tile _tile = theRaycast.transform.GetComponent<Tile>();
                    

                    // A slope is only considered where the row above is inside the map and the
                    // cell up and to the left is open exterior.
                    if (_tile.mapY + 1 < tileMap.size_y && tileMap.map_data[_tile.mapX - 1, _tile.mapY + 1].GetTileType() == TileType.ExteriorEmpty)
                    {
                        bool canRotate = false;
                        bool canFlip = false;

                        // A ground object value of at least 3 above the roof turns that cell and
                        // its two right neighbours into wall, slope and slope end.
                        if (tileMap.map_data[_tile.mapX, _tile.mapY + 1].GroundObjectValue >= 3 )
                        {
                            tileMap.map_data[_tile.mapX, _tile.mapY + 1].SetTileType(TileType.Wall);
                            tileMap.map_data[_tile.mapX + 1, _tile.mapY + 1].SetTileType(TileType.RoofSlope);
                            tileMap.map_data[_tile.mapX + 2, _tile.mapY + 1].SetTileType(TileType.RoofSlopeEnd);

                            tileMap.map_data[_tile.mapX, _tile.mapY + 1].recalculateTileGraphic(tileManager.RoofTileSet);

                            // Redraw the three roof tiles underneath, whose upper neighbours just
                            // changed type, and clear the ground object value of the cells above.
                            for (int i = 0; i <= 2; i++)
                            {
                                tileMap.map_data[_tile.mapX + i, _tile.mapY].recalculateTileGraphic(tileManager.TileSet);

                                tileMap.map_data[_tile.mapX + i, _tile.mapY + 1].GroundObjectValue = 0;
                            }
                            GameObject newSlope = Instantiate(tileManager.RoofSlope, tileMap.RealWorldPosition(_tile.mapX, _tile.mapY + 1) + new Vector3(6, 0.05f, 0), Quaternion.identity) as GameObject;

                            if (weatherManager.isSnowing)
                            {
                                GameObject newSnowSlope = Instantiate(SnowSlope, newSlope.transform.position, Quaternion.identity) as GameObject;
                                newSnowSlope.transform.parent = newSlope.transform;
                                newSnowSlope.transform.localPosition = new Vector3(-2, 0.4f, -0.1f);
                            }

                            newSlope.transform.localScale = new Vector3(newSlope.transform.localScale.x, newSlope.transform.localScale.y, newSlope.transform.localScale.z);
                        }
                    }    
                }
            }
        }
    }

    void AddRooftopBoard()
    {
        if (playerData.GetLevel() != 1)
            return;

        Vector3 rooftopBoardPosition;
        // Treats each cell as 4 units wide with integer maths: size_x 25 gives 100 / 2 = 50, the
        // horizontal middle.
        rooftopBoardPosition.x = tileMap.size_x * 4 / 2;
        rooftopBoardPosition.y = (tileMap.size_y - 1) * 4;
        rooftopBoardPosition.z = 1;

        Instantiate(RooftopBoard, rooftopBoardPosition, Quaternion.identity);
    }

    int PickAnObjectWidth(int maxObjectWidth)
    {
        // Integer Random.Range excludes its upper bound, so case 2 returns 1 or 2 and any other
        // value returns 2 or 3.
        switch (maxObjectWidth)
        {
            case 1:
                return 1;
            case 2:
                return Random.Range(1, 3);
            default:
                return Random.Range(2, 4);
        }
    }

    List<int> GetList(int width)
    {
        switch (width)
        {
            case 1:
                return objectsCount_1x1;
            case 2:
                return objectsCount_2x1;
            default:
                return objectsCount_3x1;
        }
    }

    void AddDrainpipes()
    {
        // These bounds keep x - 1, x + 1 and y + 1 inside the map for the neighbour checks.
        for (int x = 1; x < tileMap.size_x - 1; x++)
        {
            for (int y = 0; y < tileMap.size_y - 1; y++)
            {
                // A pipe hangs beside a solid block whose top is open exterior; each open exterior
                // side gets its own pipe.
                if (tileMap.map_data[x, y].GetTileType() == TileType.Wall || tileMap.map_data[x, y].GetTileType() == TileType.Indestructible)
                {
                    if (tileMap.map_data[x, y + 1].GetTileType() == TileType.ExteriorEmpty)
                    {
                        if (tileMap.map_data[x - 1, y].GetTileType() == TileType.ExteriorEmpty)
                        {
                            Drainpipe newDrainPipe = Instantiate(drainPipe, tileMap.RealWorldPosition(x - 1, y), Quaternion.identity) as Drainpipe;
                            newDrainPipe.transform.parent = roofBatcher.transform;
                            newDrainPipe.DoDrainpipe(tileMap, x - 1, y, 1);
                        }
                        if (tileMap.map_data[x + 1, y].GetTileType() == TileType.ExteriorEmpty)
                        {
                            Drainpipe newDrainPipe = Instantiate(drainPipe, tileMap.RealWorldPosition(x + 1, y), Quaternion.identity) as Drainpipe;
                            newDrainPipe.transform.parent = roofBatcher.transform;
                            // The right-hand pipe is mirrored with a negative x scale and given
                            // direction -1.
                            newDrainPipe.transform.localScale = new Vector3(-1, 1, 1);
                            newDrainPipe.DoDrainpipe(tileMap, x + 1, y, -1);
                        }
                    }
                }
            }
        }
    }
}

/// <summary>
/// Wrapper so each level's topper list can be one list element; Unity does not serialize a list of
/// lists directly.
/// </summary>
[System.Serializable]
public class LevelBuildingToppers
{
    public List<BuildingTopper> levelBuildingToppers;
}
