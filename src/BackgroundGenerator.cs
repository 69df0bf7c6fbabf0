/*
 * Builds the level's distant scenery. SetupSky spawns the sky prefab for the current level.
 * SetupBackgrounds places two rows of ten building prefabs, one running left from x = 0 and one
 * running right from the map's right edge. Each building gets its own depth from GetNewZPosition,
 * which records used depths in usedZpositions. Everything is parented under the batcher and built
 * into one static batch at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundGenerator : MonoBehaviour
{
    public DTileMap tileMap;
    public GameObject BGBuilding;
    public tk2dStaticSpriteBatcher DistantBGBatcher;
    public PlayerData playerData;
    private Vector3 furthestPos;
    public tk2dSprite floor;
    public List<int> usedZpositions;
    public Transform LondonSkyline;

    public void SetupSky(){
        Instantiate(Resources.Load(("LevelItems/Skies/SkyElements_"+playerData.GetLevel()),typeof(GameObject)),Vector3.zero,Quaternion.identity);
    }

    public void SetupBackgrounds()
    {
        usedZpositions = new List<int>();
        string resourceName = "";
        // Random.Range with ints excludes the maximum, so a limit of 2 always picks prefab suffix
        // 1 and the casino's 3 picks 1 or 2.
        int maxBGspawnNum = 2;
        switch(tileMap.playerData.GetLevel()){
            case(1):resourceName = "BGparts/BuildingBG_warehouse"; LondonSkyline.localScale = new Vector3(0.02f,0.02f,0.1f);break;
            case(2):resourceName = "BGparts/BuildingBG_mansion";LondonSkyline.localScale = new Vector3(0.02f,0.02f,0.1f); break;
            case(3):resourceName = "BGparts/BuildingBG_casino";LondonSkyline.localScale = new Vector3(0.03f,0.03f,0.1f);maxBGspawnNum=3; break;    
            case(4):resourceName = "BGparts/BuildingBG_bank"; LondonSkyline.localScale = new Vector3(0.02f,0.02f,0.1f);break;
            case(5):resourceName = "BGparts/BuildingBG_police";LondonSkyline.localScale = new Vector3(0.03f,0.03f,0.1f); break;
            default:resourceName = "BGparts/BuildingBG";LondonSkyline.localScale = new Vector3(0.03f,0.03f,0.1f); break;
        }
        for (int i = 0; i < 10; i++)
        {

            // x is i times a random negative offset, so building 0 sits at x = 0 and the rest
            // spread left; y is 10 to 20 units below the left ground level.
            GameObject BGB = Instantiate(Resources.Load(resourceName + Random.Range(1,maxBGspawnNum)), new Vector3((i * Random.Range(-5, -30)), tileMap.groundLevel_left * tileMap.GetColliderSize() + Random.Range(-10, -20), GetNewZPosition(30,79)), Quaternion.identity) as GameObject;
            BGB.transform.parent = DistantBGBatcher.transform;
            UpdateFurthestPos(BGB.transform.position);
            // -999 is GetNewZPosition's sign that no free depth was found.
            if(BGB.transform.position.z == -999){
                Destroy(BGB);//destroy cos no space found
            }
        }
        // Cleared so the right row draws its depths afresh; the two rows can share a depth.
        usedZpositions.Clear();
        for (int i = 0; i < 10; i++)
        {
            
            GameObject BGB = Instantiate(Resources.Load(resourceName + Random.Range(1,maxBGspawnNum)), new Vector3((tileMap.size_x * tileMap.GetColliderSize()) + i * Random.Range(5, 30), tileMap.groundLevel_right * tileMap.GetColliderSize() + Random.Range(-10, -20), GetNewZPosition(30,79)), Quaternion.identity) as GameObject;
            BGB.transform.parent = DistantBGBatcher.transform;
            UpdateFurthestPos(BGB.transform.position);
            if(BGB.transform.position.z == -999){
                Destroy(BGB);//destroy cos no space found
            }
        }
        DistantBGBatcher.Build();
    }

    private void UpdateFurthestPos(Vector3 z)
    {
        if (z.z > furthestPos.z)
        {
            furthestPos = z;
        }
    }

    /// <summary>
    /// Tries 60 random depths in [min, max). On level 1 the next depth up is reserved too, so no
    /// later building takes the depth just behind it.
    /// </summary>
    public int GetNewZPosition(int min, int max){
        for(int i=0; i<60; i++){
        int z = Random.Range(min,max);
            if(!usedZpositions.Contains(z)){
                usedZpositions.Add(z);
                if(playerData.GetLevel() == 1){//need another 1 extra space in warehouse for back wall
                    usedZpositions.Add(z+1);//ensures its only ticket in draw
                }
                return z;
            }
        }
        // SetupBackgrounds checks for this sentinel and destroys a building placed at this depth.
        return -999;
    }
}
