/*
 * Builds the wall-tile background for a generated level and keeps far-off tiles switched off.
 * BackgroundAllEmptyTiles, BorderRoom and SpawnBackgroundTile read tileMap cells. For door, window
 * and skylight cells they instantiate clipped sprites; for all other cells they queue batched
 * sprites per room through RegisterTile. BatchSprites must run after all of those calls, turning
 * each room's queue into one static batcher, tinted for the current level and layered by the order
 * rooms were first registered. roomSprites and roomOrder are created in Awake, so none of the
 * building methods may run before it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundTileManager : MonoBehaviour
{
	public DTileMap tileMap;
	public TileManager tileManager;
	public tk2dClippedSprite BackgroundPrefab;
	public PlayerData playerData;
	public BackgroundNames[] BackgroundTileNames;
	public tk2dStaticSpriteBatcher BackgroundTileBatcher80, BackgroundTileBatcher85;
	public List<GameObject> allBGTiles;
	public Camera mainCamera;
	public Transform roomDetector;

	/// <summary>
	/// Sprites queued per room until BatchSprites runs; every key here also appears once in
	/// roomOrder, because entries are always added to both together.
	/// </summary>
	public Dictionary<DRoom, List<tk2dBatchedSprite>> roomSprites;
	/// <summary>
	/// Order in which rooms were first registered; BatchSprites walks this list, so a room's
	/// position here sets its render layer.
	/// </summary>
	public List<DRoom> roomOrder;
	/// <summary>
	/// Indexed by playerData.GetLevel(), so it needs an entry for every level that is played.
	/// </summary>
	public List<Color> levelTileColourTint;

	void Awake()
	{
		roomSprites = new Dictionary<DRoom, List<tk2dBatchedSprite>>();
		roomOrder = new List<DRoom>();
	}

	/// <summary>
	/// Frame counter that throttles Update: the distance check runs once every 31 frames, when
	/// count passes 30 and is reset to 0.
	/// </summary>
	int count = 0;
	public void Update()
	{
		count++;
		if (count > 30)
		{
			count = 0;
			// Iterates a copy so that destroyed entries can be removed from allBGTiles mid-loop;
			// Unity's == null is true for destroyed objects.
			foreach (GameObject g in allBGTiles.ToArray())
			{
				if (g == null)
				{
					allBGTiles.Remove(g);
					continue;
				}
				// The camera's fieldOfView value is the distance radius, so zooming out to a
				// larger FOV keeps more tiles active; with FOV 50, tiles more than 50 units from
				// roomDetector are hidden.
				if (Vector3.Distance(g.transform.position, roomDetector.position) > mainCamera.fieldOfView)
				{
					g.SetActive(false);
				}
				else
				{
					g.SetActive(true);
				}

			}
		}
	}

	/// <summary>
	/// Gives brick to every cell in rows 2 and up that needs a tile but has no background, and
	/// resets cells that already have one to brick, all under a single dummy room. If this runs
	/// before any other room registers, the dummy room is batched first and gets the lowest layer,
	/// -500.
	/// </summary>
	public void BackgroundAllEmptyTiles()
	{
		DRoom dummyRoom = new DRoom();
		roomSprites.Add(dummyRoom, new List<tk2dBatchedSprite>());
		roomOrder.Add(dummyRoom);
		for (int i = 0; i < tileMap.size_x; i ++)
		{
			// j stops at 2, so the bottom two rows never get tiles here.
			for (int j = tileMap.size_y - 1; j > 1; j--)
			{
				if (shouldHaveBGTile(i, j) && tileMap.map_data[i, j].BackgroundType == BackgroundType.None)
				{
					// Newly filled cells pass true and cells that already had a background pass
					// false; both kinds end up in the dummy room.
					tileMap.map_data[i, j].SetBackgroundType(BackgroundType.Brick, true);
					tileMap.map_data[i, j].room = dummyRoom;
				}
				else if (tileMap.map_data[i, j].BackgroundType != BackgroundType.None)
				{
					// Sprinkle them tiles around!
					tileMap.map_data[i, j].SetBackgroundType(BackgroundType.Brick, false);
					tileMap.map_data[i, j].room = dummyRoom;
				}
			}
		}
	}

	/// <summary>
	/// True for the cell types drawn over a wall background: wall, steps, step end, security
	/// station and computer.
	/// </summary>
	bool shouldHaveBGTile(int x, int y)
	{
		if (tileMap.map_data[x,y].GetTileType() == TileType.Wall
		|| tileMap.map_data[x,y].GetTileType() == TileType.Steps
		  || tileMap.map_data[x,y].GetTileType() == TileType.StepsEnd
		  || tileMap.map_data[x,y].GetTileType() == TileType.SecurityStation
		  || tileMap.map_data[x,y].GetTileType() == TileType.Computer)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Door, window and skylight cells get their own clipped sprite so that only part of the
	/// wallpaper shows. Every other cell with a background queues a full batched sprite, variant 1,
	/// under the given room. Cells with no background are skipped.
	/// </summary>
	public void SpawnBackgroundTile(int x, int y, DRoom room)
	{
		if (tileMap.map_data[x, y].BackgroundType == BackgroundType.None) return;
		if (tileMap.map_data[x, y].GetTileType() == TileType.ExteriorDoor || tileMap.map_data[x, y].GetTileType() == TileType.Window || tileMap.map_data[x,y].GetTileType() == TileType.Skylight) 
		{
			tk2dClippedSprite bgTile =
				Instantiate(BackgroundPrefab, new Vector3 (x * tileMap.GetColliderSize(), y * tileMap.GetColliderSize(), 0), Quaternion.identity) as tk2dClippedSprite;
			bgTile.Collection = tileManager.WallpaperTileSet;
			// -501 sits just below the lowest batch layer that BatchSprites assigns (-500), so
			// these clipped tiles draw behind every room batch.
			bgTile.SortingOrder = -501;
			MakeBackgroundTile(bgTile, tileMap.map_data[x, y].BackgroundType, x, y);
			bgTile.ClipRect = new Rect(.5f, 0f, .5f, 1f);
			// Column 0 has no left neighbour, so it is treated as having no background there.
			BackgroundType otherTileType = (x > 0) ? tileMap.map_data[x-1, y].BackgroundType : BackgroundType.None; 
			// With background to the left, the left half of the sprite is kept; otherwise the
			// right half is. For example, a window at x = 4 with wallpaper at x = 3 shows its left
			// half.
			if (otherTileType != BackgroundType.None)
			{
				bgTile.ClipRect = new Rect(0f, 0f, .5f, 1f);
			}
			else
			{
				bgTile.ClipRect = new Rect(.5f, 0f, .5f, 1f);
			}
			// Skylights override the side choice with full width and half height, starting from y
			// = 0.
			if (tileMap.map_data[x,y].GetTileType() == TileType.Skylight)
			{
				bgTile.ClipRect = new Rect(0f,0f,1f,.5f);
			}
		}
		else
		{
			tk2dBatchedSprite batchedSprite = new tk2dBatchedSprite();
			batchedSprite.spriteCollection = tileManager.WallpaperTileSet;
			batchedSprite.spriteId = tileManager.WallpaperTileSet.GetSpriteIdByName(GetBackgroundTileName(tileMap.map_data[x, y].BackgroundType) + "1" );
			// Half scale, matching the edge and corner sprites built in SetupBGTiles.
			batchedSprite.baseScale = new Vector3(0.5f, 0.5f, 1f);
			Vector3 pos = new Vector3(x * tileMap.GetColliderSize(), y * tileMap.GetColliderSize(), 0f);
			// The position goes into relativeMatrix, which places the sprite inside the batcher
			// that BatchSprites builds later.
			batchedSprite.relativeMatrix.SetTRS(pos, Quaternion.identity, Vector3.one);			
			RegisterTile(room, batchedSprite);
		}
	}

	/// <summary>
	/// Adds a sprite to a room's list. The first time a room is seen, its list is created and the
	/// room is appended to roomOrder, so roomOrder keeps first-registration order.
	/// </summary>
	void RegisterTile(DRoom room, tk2dBatchedSprite sprite)
	{
		List<tk2dBatchedSprite> sprites;
		if (!roomSprites.TryGetValue(room, out sprites))
		{
			sprites = new List<tk2dBatchedSprite>();
			roomSprites.Add(room, sprites);
			roomOrder.Add(room);
		}
		sprites.Add(sprite);
	}

	/// <summary>
	/// Walks the ring of cells one in from the room's edge. For width 6, i runs from 1 to 4, so
	/// columns 1 and 4 and rows 1 and height-2 are treated. Rooms narrower or shorter than 3 cells
	/// produce no cells.
	/// </summary>
	public void BorderRoom(DRoom room)
	{
		for (int i = 1; i < room.width - 1; i++)
		{
			for (int j = 1; j < room.height - 1; j++)
			{
				if (i == 1 || i == room.width - 2 || j == 1 || j == room.height - 2)
				{
					// i and j are offsets inside the room, added to room.left and room.bottom to
					// get map cells.
					SetupBGTiles(room.left + i, room.bottom + j, room.BackgroundType, GetBackgroundTileName(room.BackgroundType), room);
				}
			}
		}
	}	

	// make it so that on scene construction these sprites get spawned (tk2dBatchedSprite)
	// and then on runtime, all of them get batched in one draw call (tk2dStaticSpriteBatcher)

	void SetupBGTiles(int x, int y, BackgroundType type, string stem, DRoom theRoom)
	{
		// The flag is fixed at false, so scale is 0.5 and the edge block below always runs.
		bool romanGetYourLogic = false;
		float scale = romanGetYourLogic ? 1f : 0.5f;

		if (!romanGetYourLogic)
		{
			// Records which sides received an edge sprite, so that corner pieces can be added
			// where two adjacent sides meet.
			bool N = false, E = false, S = false, W = false;
			// An edge is drawn toward a neighbour whose background is set and differs from this
			// room's type, but never from a Wall cell. The suffixes are 2 north, 4 south, 3 east
			// and 5 west, and each edge sits on the neighbour's cell, not on this one.
			if (tileMap.map_data[x,y].N != null && tileMap.map_data[x, y].N.BackgroundType != type
			    && tileMap.map_data[x, y].N.BackgroundType != BackgroundType.None
				&& tileMap.map_data[x,y].GetTileType() != TileType.Wall)
			{
				tk2dBatchedSprite batchedSprite = new tk2dBatchedSprite();
				batchedSprite.spriteCollection = tileManager.WallpaperTileSet;
				batchedSprite.spriteId = tileManager.WallpaperTileSet.GetSpriteIdByName(stem + "2");
				batchedSprite.baseScale = new Vector3(scale, scale, 1f);
				Vector3 pos =  new Vector3(x * tileMap.GetColliderSize(), (y + 1) * tileMap.GetColliderSize(), 0f);
				batchedSprite.relativeMatrix.SetTRS(pos, Quaternion.identity, Vector3.one);
				RegisterTile(theRoom, batchedSprite);
				N = true;
			}
			if (tileMap.map_data[x,y].S != null && tileMap.map_data[x, y].S.BackgroundType != type 
			    && tileMap.map_data[x, y].S.BackgroundType != BackgroundType.None
				&& tileMap.map_data[x,y].GetTileType() != TileType.Wall)
			{
				tk2dBatchedSprite batchedSprite = new tk2dBatchedSprite();
				batchedSprite.spriteCollection = tileManager.WallpaperTileSet;
				batchedSprite.spriteId = tileManager.WallpaperTileSet.GetSpriteIdByName(stem + "4");
				batchedSprite.baseScale = new Vector3(scale, scale, 1f);
				Vector3 pos = new Vector3(x * tileMap.GetColliderSize(), (y - 1) * tileMap.GetColliderSize(), 0f);
				batchedSprite.relativeMatrix.SetTRS(pos, Quaternion.identity, Vector3.one);
				RegisterTile(theRoom, batchedSprite);
				S = true;
			}
			if (tileMap.map_data[x,y].E != null && tileMap.map_data[x, y].E.BackgroundType != type 
			    && tileMap.map_data[x, y].E.BackgroundType != BackgroundType.None
				&& tileMap.map_data[x,y].GetTileType() != TileType.Wall)
			{
				tk2dBatchedSprite batchedSprite = new tk2dBatchedSprite();
				batchedSprite.spriteCollection = tileManager.WallpaperTileSet;
				batchedSprite.spriteId = tileManager.WallpaperTileSet.GetSpriteIdByName(stem + "3");
				batchedSprite.baseScale = new Vector3(scale, scale, 1f);
				Vector3 pos = new Vector3((x+1) * tileMap.GetColliderSize(), y * tileMap.GetColliderSize(), 0f);
				batchedSprite.relativeMatrix.SetTRS(pos, Quaternion.identity, Vector3.one);
				RegisterTile(theRoom, batchedSprite);
				E = true;
			}
			if (tileMap.map_data[x,y].W != null && tileMap.map_data[x, y].W.BackgroundType != type 
			    && tileMap.map_data[x, y].W.BackgroundType != BackgroundType.None
				&& tileMap.map_data[x,y].GetTileType() != TileType.Wall)
			{
				tk2dBatchedSprite batchedSprite = new tk2dBatchedSprite();
				batchedSprite.spriteCollection = tileManager.WallpaperTileSet;
				batchedSprite.spriteId = tileManager.WallpaperTileSet.GetSpriteIdByName(stem + "5");
				batchedSprite.baseScale = new Vector3(scale, scale, 1f);
				Vector3 pos = new Vector3((x-1) * tileMap.GetColliderSize(), y * tileMap.GetColliderSize(), 0f);
				batchedSprite.relativeMatrix.SetTRS(pos, Quaternion.identity, Vector3.one);
				RegisterTile(theRoom, batchedSprite);
				W = true;
			}
			
			// Corner pieces go on the diagonal cell between two edged sides: 6 for NE, 7 for SE, 8
			// for SW, 9 for NW. For example, at (5,3) with N and E edges, piece 6 sits at (6,4)
			// times the collider size.
			if (N && E)
			{
				tk2dBatchedSprite batchedSprite = new tk2dBatchedSprite();
				batchedSprite.spriteCollection = tileManager.WallpaperTileSet;
				batchedSprite.spriteId = tileManager.WallpaperTileSet.GetSpriteIdByName(stem + "6");
				batchedSprite.baseScale = new Vector3(scale, scale, 1f);
				Vector3 pos = new Vector3((x+1) * tileMap.GetColliderSize(), (y+1) * tileMap.GetColliderSize(), 0f);
				batchedSprite.relativeMatrix.SetTRS(pos, Quaternion.identity, Vector3.one);
				RegisterTile(theRoom, batchedSprite);
			}
			
			if (E && S)
			{
				tk2dBatchedSprite batchedSprite = new tk2dBatchedSprite();
				batchedSprite.spriteCollection = tileManager.WallpaperTileSet;
				batchedSprite.spriteId = tileManager.WallpaperTileSet.GetSpriteIdByName(stem + "7");
				batchedSprite.baseScale = new Vector3(scale, scale, 1f);
				Vector3 pos = new Vector3((x+1) * tileMap.GetColliderSize(), (y-1) * tileMap.GetColliderSize(), 0f);
				batchedSprite.relativeMatrix.SetTRS(pos, Quaternion.identity, Vector3.one);
				RegisterTile(theRoom, batchedSprite);
			}
			
			if (S && W)
			{
				tk2dBatchedSprite batchedSprite = new tk2dBatchedSprite();
				batchedSprite.spriteCollection = tileManager.WallpaperTileSet;
				batchedSprite.spriteId = tileManager.WallpaperTileSet.GetSpriteIdByName(stem + "8");
				batchedSprite.baseScale = new Vector3(scale, scale, 1f);
				Vector3 pos = new Vector3((x-1) * tileMap.GetColliderSize(), (y-1) * tileMap.GetColliderSize(), 0f);
				batchedSprite.relativeMatrix.SetTRS(pos, Quaternion.identity, Vector3.one);
				RegisterTile(theRoom, batchedSprite);
			}
			
			if (W && N)
			{
				tk2dBatchedSprite batchedSprite = new tk2dBatchedSprite();
				batchedSprite.spriteCollection = tileManager.WallpaperTileSet;
				batchedSprite.spriteId = tileManager.WallpaperTileSet.GetSpriteIdByName(stem + "9");
				batchedSprite.baseScale = new Vector3(scale, scale, 1f);
				Vector3 pos = new Vector3((x-1) * tileMap.GetColliderSize(), (y+1) * tileMap.GetColliderSize(), 0f);
				batchedSprite.relativeMatrix.SetTRS(pos, Quaternion.identity, Vector3.one);
				RegisterTile(theRoom, batchedSprite);
			}
		}
	}

	/// <summary>
	/// Sets variant 1 of the type's name stem and a fixed 4.1 scale on an instantiated clipped
	/// sprite.
	/// </summary>
	public void MakeBackgroundTile(tk2dClippedSprite g, BackgroundType type, int x, int y)
	{
		string stem = GetBackgroundTileName(type);
		string spriteName = stem + "1";
		g.SetSprite(spriteName);
		g.scale = new Vector3(4.1f, 4.1f, 4.1f);
	}

	/// <summary>
	/// Run once after all tiles are registered. Each room in roomOrder becomes one GameObject with
	/// a static batcher, so its sprites draw together.
	/// </summary>
	public void BatchSprites()
	{
		int index = 0;
		foreach (DRoom room in roomOrder) 
		{
			List<tk2dBatchedSprite> sprites = roomSprites[room];
			GameObject batchHolder = new GameObject ("RoomBatch [" + index + "]");
			tk2dStaticSpriteBatcher batcher = batchHolder.AddComponent<tk2dStaticSpriteBatcher> ();
			batcher.batchedSprites = new tk2dBatchedSprite[sprites.Count];
			int i = 0;
			// The layer rises by one per room: the first room is -500 and the third is -498. Later
			// rooms therefore draw over earlier ones, and all of them sit above the -501 clipped
			// tiles.
			int batchLayer = -500 + index;
			foreach (tk2dBatchedSprite s in sprites)
			{
				// Every sprite gets the current level's tint, replacing whatever colour it had
				// before.
				s.color = levelTileColourTint[playerData.GetLevel()];
				s.renderLayer = batchLayer;
				batcher.batchedSprites[i] = s;
				i ++;
			}
			
			// Collider generation is off, depth is flattened and sorting follows the camera; these
			// flags are set before Build is called.
			batcher.SetFlag (tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);
			batcher.SetFlag (tk2dStaticSpriteBatcher.Flags.FlattenDepth, true);
			batcher.SetFlag (tk2dStaticSpriteBatcher.Flags.SortToCamera, true);
			batcher.GetComponent<Renderer> ().sortingOrder = batchLayer;
			batchHolder.layer = LayerMask.NameToLayer ("InteriorBG");

			index ++;
			batcher.Build ();
		}
	}

	/// <summary>
	/// Maps a background type to the current level's sprite-name stem, with corridor types sharing
	/// the stem of their room type. None and any unlisted type give an empty string. Callers append
	/// a digit to pick the variant.
	/// </summary>
	public string GetBackgroundTileName(BackgroundType type)
	{
		string stem = string.Empty;
		BackgroundNames names = BackgroundTileNames[playerData.GetLevel()];
		switch (type)
		{
		case BackgroundType.Brick:
			stem = names.Brick;
			break;
		case BackgroundType.CorridoorGeneric1:
		case BackgroundType.Generic1:
			stem = names.Generic1;
			break;
		case BackgroundType.CorridoorGeneric2:
		case BackgroundType.Generic2:
			stem = names.Generic2;
			break;
		case BackgroundType.CorridoorCellar1:
		case BackgroundType.Cellar1:
			stem = names.Cellar1;
			break;
		case BackgroundType.CorridoorCellar2:
		case BackgroundType.Cellar2:
			stem = names.Cellar2;
			break;
		case BackgroundType.CorridoorAttic1:
		case BackgroundType.Attic1:
			stem = names.Attic1;
			break;
		case BackgroundType.CorridoorAttic2:
		case BackgroundType.Attic2:
			stem = names.Attic2;
			break;
		}
		return stem;
	}
}

/// <summary>
/// Sprite-name stems for one level, filled in from the inspector; BackgroundTileNames holds one of
/// these per level, indexed by playerData.GetLevel().
/// </summary>
[System.Serializable]
public class BackgroundNames
{
	public string Brick;
	public string Generic1;
	public string Generic2;
	public string Cellar1;
	public string Cellar2;
	public string Attic1;
	public string Attic2;
}
