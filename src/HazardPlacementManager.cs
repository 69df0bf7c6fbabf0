/*
 * Scatters mines and lasers through the level's rooms, seeded from the map seed. PlaceHazards does
 * nothing until the player has completed six heists. After that it rolls per room, with chances
 * that depend on the security level, and calls one of two helpers. Each helper samples random
 * interior cells until it finds one on a floor, marks that cell hot, and spawns the hazard there.
 */
using UnityEngine;

public class HazardPlacementManager : MonoBehaviour
{
	public DTileMap tileMap;
	public MapObjectSpawner mapObjectSpawner;
	public Transform CharacterBatcher;
	
	public Mine mine;
	public Laser laser;
	
	public LightningBlackoutManager blackoutMgr;
	
	public void PlaceHazards(){
		// Seeding from the map seed means the same map always gets the same hazards.
		Random.seed = tileMap.SeedActual;
		if (mapObjectSpawner.playerData.TotalCompletedHeists < 6){
			return;
		}
		foreach (DRoom r in tileMap.GetRooms()){
			// The level is passed with an input range of 0 to 6 and an output range of 0.35 to
			// 0.85 to give the mine chance.
			float MineSpawnChance = Maths.GetFloatAsBetween(mapObjectSpawner.playerData.GetLevel(), 0f, 6f, 0.35f, 0.85f);
			if (tileMap.playerData.GetLevel() == 3){
				MineSpawnChance *= 0.5f;
			}
			if (tileMap.playerData.GetLevel() == 4){
				// Level 4 puts a mine in every room, level 3 halves the chance, and level 5 gets
				// no mines or lasers at all.
				MineSpawnChance = 1f;
			}
			if (Random.Range(0f, 1f) < MineSpawnChance && mapObjectSpawner.playerData.GetLevel() != 5){
				AddMineToRoomFloor(r);
			}
			if (mapObjectSpawner.playerData.GetLevel() >= 2 && mapObjectSpawner.playerData.GetLevel() != 5){
				float LaserSpawnChance = Maths.GetFloatAsBetween(mapObjectSpawner.playerData.GetLevel(), 0f, 6f, 0.3f, 0.7f);
				if (Random.Range(0f, 1f) < LaserSpawnChance){
					AddLaserToRoomFloor(r);
				}
			}
		}
	}
	
	private void AddMineToRoomFloor(DRoom room){
		int AT = 0;
		// The loop runs 2 × width × height + 1 times; a 6 × 4 room gets 49 attempts before giving
		// up with no mine.
		while (AT <= (room.width * room.height) * 2){
			// Integer Random.Range excludes the upper bound, so candidates run from left+1 to
			// right-2 and from bottom+1 to top-2.
			int ourX = Random.Range(room.left + 1, room.right - 1);
			int ourY = Random.Range(room.bottom + 1, room.top - 1);
			AT++;
			if (tileMap.map_data[ourX, ourY].GetTileType() == TileType.Empty){
				// A wall tile directly below means the mine rests on a floor.
				if (tileMap.map_data[ourX, ourY-1].GetTileType() == TileType.Wall){
					Vector3 MinePos = tileMap.RealWorldPosition(ourX, ourY);
					MinePos.z = 0.5f;
					if (tileMap.map_data[ourX, ourY].isCoolEnough(2f)){
						Mine m = Instantiate(mine, MinePos, Quaternion.identity) as Mine;
						m.transform.parent = CharacterBatcher;
						m.Setup(mapObjectSpawner.levelStarter, mapObjectSpawner.playerData);
						// The used cell is given heat level 5 after placement.
						tileMap.map_data[ourX, ourY].SetHeatLevel(5f);
						return;
					}
				}
			}
		}
	}
	
	private void AddLaserToRoomFloor(DRoom room){
		int AT = 0;
		int amount = 0;
		// This is an integer range, so each room gets a target of 1 or 2 lasers.
		int BigAmount = Random.Range(1, 3);
		while (AT <= (room.width * room.height) * 2){
			int ourX = Random.Range(room.left + 1, room.right - 1);
			int ourY = Random.Range(room.bottom + 1, room.top - 1);
			AT++;
			// The cell and the one above it must be empty, with no interior door beside it and no
			// exterior door beside the cell above.
			if (tileMap.map_data[ourX, ourY].GetTileType() == TileType.Empty && tileMap.map_data[ourX, ourY+1].GetTileType() == TileType.Empty && tileMap.map_data[ourX - 1, ourY].GetTileType() != TileType.InteriorDoor && tileMap.map_data[ourX + 1, ourY].GetTileType() != TileType.InteriorDoor && tileMap.map_data[ourX - 1, ourY+1].GetTileType() != TileType.ExteriorDoor && tileMap.map_data[ourX + 1, ourY+1].GetTileType() != TileType.ExteriorDoor){
				if (tileMap.map_data[ourX, ourY-1].GetTileType() == TileType.Wall){
					// The laser sits 2 units below the cell's world position, and its depth gets a
					// small random jitter.
					Vector3 LaserPos = tileMap.RealWorldPosition(ourX, ourY) + new Vector3(0f, -2f, 0f);
					LaserPos.z = mapObjectSpawner.standardCharacterDepth + Random.Range(0f, 0.1f);
					if (tileMap.map_data[ourX, ourY].isCoolEnough(2f)){
						Laser l = Instantiate(laser, LaserPos, Quaternion.identity) as Laser;
						l.Setup(blackoutMgr);
						tileMap.map_data[ourX, ourY].SetHeatLevel(5f);
						amount++;
						if (amount >= BigAmount){
							return;
						}
					}
				}
			}
		}
	}
	
}
