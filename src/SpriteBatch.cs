/*
 * Owns one static tk2d sprite batch covering a rectangle of wall tiles and keeps it in step with
 * tile damage. Setup stores the block coordinates and the map. SetupSpriteBatch then collects wall
 * and indestructible tiles, records each tile's index in the batch, and builds it.
 * RemoveTileFromBatch and SetTileDamaged edit entries by that recorded index and only flag a
 * rebuild, which Update performs at most once every 21 frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteBatch : MonoBehaviour 
{
	public tk2dStaticSpriteBatcher				ourSpriteBatcher;
	public tk2dSprite							theSprite;
	private	int									CoreBatchSize;
	private	int									batchSizeX;
	private	int									batchSizeY;
	private	int									ourX;
	private	int									ourY;
	private	tk2dSpriteCollectionData			DamagedTileSet;
	private	DTileMap							tileMap;
	private	List<tk2dBatchedSprite>				batchedSprites;
	private	bool								shouldUpdateTileBatch;
	private	int									count;
	
	void Update()
	{
		count ++;
		if (count > 20)
		{
			if (shouldUpdateTileBatch)
			{
				UpdateTileBatch();
			}
			count = 0;
		}
	}
	
	/// <summary>
	/// The block starts at tile (x*bSizeCore, y*bSizeCore) and spans bSizeX by bSizeY tiles. For
	/// example, x=2 with core 8 and bSizeX 10 covers columns 16 to 25.
	/// </summary>
	public void Setup(int x, int y, int bSizeCore, int bSizeX, int bSizeY, tk2dSpriteCollectionData damagedTileSet, DTileMap t)
	{
		CoreBatchSize		= bSizeCore;
		batchSizeX		= bSizeX;
		batchSizeY		= bSizeY;
		ourX			= x;
		ourY			= y;
		DamagedTileSet		= damagedTileSet;
		tileMap			= t;
	}
	
	public void SetupSpriteBatch()
	{	
		//cycle through the tiles in our part of the map
		batchedSprites = new List<tk2dBatchedSprite>();
		
		for (int x = ourX*CoreBatchSize; x < ourX*CoreBatchSize+batchSizeX; x++)
		{
			for (int y = ourY*CoreBatchSize; y < ourY*CoreBatchSize+batchSizeY; y++)
			{
				
				if (tileMap.map_data[x,y].GetTileType() == TileType.Wall || tileMap.map_data[x,y].GetTileType() == TileType.Indestructible)
				{	
					tk2dBatchedSprite batchedSprite = new tk2dBatchedSprite();
					batchedSprite.spriteCollection	= tileMap.map_data[x,y].ourTileSet;
					// Sprite names are "Wall_1_" plus the tile value, the same naming that
					// SetTileDamaged looks up in the damaged set.
					string spriteName = "Wall_1_" + tileMap.map_data[x,y].GetTileValue();
					batchedSprite.spriteId			= tileMap.map_data[x,y].ourTileSet.GetSpriteIdByName(spriteName);
					batchedSprite.baseScale			= new Vector3(4.1f, 4.1f, 4.1f);
					batchedSprite.relativeMatrix.SetTRS(tileMap.RealWorldPosition(x,y), Quaternion.Euler(0,0,0),Vector3.one);
					// PositionInBatch is the index later passed to RemoveTileFromBatch and
					// SetTileDamaged. It matches the batcher's array because BuildSpriteBatch
					// copies the sprites in the same order.
					tileMap.map_data[x,y].PositionInBatch = batchedSprites.Count;
					batchedSprites.Add(batchedSprite);
				}
			}
		}
		
		// and build the batch!		
		BuildSpriteBatch();
	}
	
	private void BuildSpriteBatch()
	{
		ourSpriteBatcher.batchedSprites = new tk2dBatchedSprite[batchedSprites.Count];
		
		for (int i = 0; i < batchedSprites.Count; i++)
		{
			ourSpriteBatcher.batchedSprites[i] = batchedSprites[i];
		}
		
		ourSpriteBatcher.SetFlag(tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);
		ourSpriteBatcher.SetFlag(tk2dStaticSpriteBatcher.Flags.FlattenDepth, true);
		ourSpriteBatcher.SetFlag(tk2dStaticSpriteBatcher.Flags.SortToCamera, true);
		ourSpriteBatcher.Build();
	}

	public void RemoveTileFromBatch(int PosInBatch)
	{
		// Removal zeroes the sprite's scale instead of deleting the entry, so every stored
		// PositionInBatch stays valid.
		ourSpriteBatcher.batchedSprites[PosInBatch].baseScale = Vector3.zero;
		shouldUpdateTileBatch = true;
	}
	
	public void SetTileDamaged(int PosInBatch, int theValue)
	{
		ourSpriteBatcher.batchedSprites[PosInBatch].spriteCollection = DamagedTileSet;
		string spriteName = "Wall_1_" + theValue;
		ourSpriteBatcher.batchedSprites[PosInBatch].spriteId = DamagedTileSet.GetSpriteIdByName(spriteName);
		shouldUpdateTileBatch = true;
	}
	
	
	/// <summary>
	/// Rebuilds from the batcher's current array; calling it directly applies pending edits
	/// immediately rather than waiting for Update.
	/// </summary>
	public void UpdateTileBatch()
	{
		ourSpriteBatcher.Build();
		
		shouldUpdateTileBatch = false;
	}	
}
