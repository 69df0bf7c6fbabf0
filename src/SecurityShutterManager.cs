/*
 * Places security shutters in wide rooms, deciding each room with one level-dependent random roll.
 * DoShutters tries both inner ends of a room's top row, room.left+1 and room.right-1. A shutter
 * goes at an end only where that top tile is wall and EmptyAllTheWayDown finds open space below
 * it, ending on a wall.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecurityShutterManager : MonoBehaviour
{
	public DTileMap			tileMap;
	public SecurityShutter 	secShutterPrefab;
	public AlarmManager		alarmManager;
	public void DoShutters()
	{
		// The chance per room is 0.5 by default, 0.35 at level 3 and 0.25 at level 4. Level 5 gets
		// no shutters at all.
		float probability = 0.5f;
		if (tileMap.playerData.GetLevel() == 3) 
			probability = 0.35f;
		if (tileMap.playerData.GetLevel() == 4) 
			probability = 0.25f;
		if (tileMap.playerData.GetLevel() == 5) 
			return;
			
		List<DRoom> TheseRooms = tileMap.GetRooms();
		foreach (DRoom room in TheseRooms)
		{
			// Rooms narrower than 6 tiles are skipped, and a single roll decides both ends of a
			// room.
			if (room.width >= 6)
			{
				if (UnityEngine.Random.value < probability)
				{
					if(tileMap.map_data[room.left+1, room.top].GetTileType() == TileType.Wall)
					{
						if (EmptyAllTheWayDown(room.left+1, room.top))
						{
							Vector3 thisPos = tileMap.RealWorldPosition(room.left+1, room.top);
							SecurityShutter newShutter = Instantiate(secShutterPrefab, thisPos, Quaternion.identity) as SecurityShutter;
							newShutter.Setup(tileMap, room.left+1, room.top, room, alarmManager);
						}
					}
					if(tileMap.map_data[room.right-1, room.top].GetTileType() == TileType.Wall)
					{
						if (EmptyAllTheWayDown(room.right-1, room.top))
						{
							Vector3 thisPos = tileMap.RealWorldPosition(room.right-1, room.top);
							SecurityShutter newShutter = Instantiate(secShutterPrefab, thisPos, Quaternion.identity) as SecurityShutter;
							newShutter.Setup(tileMap, room.right-1, room.top, room, alarmManager);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Walks up to nine tiles down from y. A wall from the second tile onward returns true; any
	/// other non-empty tile, or a wall directly below, returns false. For example, with y=10, tiles
	/// 9 to 6 empty and tile 5 wall, it returns true; nine empty tiles return false.
	/// </summary>
	private bool EmptyAllTheWayDown(int x, int y)
	{
		for (int i = 1; i < 10; i++)
		{
			Tile tempTile = tileMap.map_data[x,y-i];
			//block all the way down!
			if (tempTile.GetTileType() == TileType.Wall && i > 1)			//if its the bottom of the level
			{
				return true;
			}
			if (tempTile.GetTileType() != TileType.Empty) 					//if its floors or stuff
			{
				return false;
			}
		}				
		return false;
	}
}
