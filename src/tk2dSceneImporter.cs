/*
 * Declares zero-based enums for tile kinds and wall sides, plus bit flags that mark a tile as
 * flipped or rotated.
 */
using UnityEngine;

#region ENUMS

public enum TileType
{
	Empty,
	Brick,
	Indestructible,
	Wall,
	Window,
	Skylight,
	Steps,
	StepsEnd,
	StepsTop,
	ExteriorDoor,
	InteriorDoor,
	Exterior,
	ExteriorEmpty,
	Computer,
	Spikes,
	Cover,
	SecurityStation,
	Danger,
	DevilsBasilisk,
	RoofSlope,
	RoofSlopeEnd,
	EmptyTurnaround, Open = Empty, Inside = Empty, Nothing = Empty, Null = Empty
};

public enum WallDirection
{
	Left,
	Right
};

#endregion

[System.Flags]
public enum tk2dTileFlags {
	None = 0,
	/// <summary>
	/// The flags sit in bits 24 to 26 and combine with OR, so FlipX with Rot90 gives 0x05000000.
	/// </summary>
	FlipX = 1 << 24,
	FlipY = 1 << 25,
	Rot90 = 1 << 26,
}
