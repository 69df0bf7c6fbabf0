/*
 * Declares room kinds; Generic is 0.
 */
using UnityEngine;

#region ENUMS

public enum RoomType
{
	Generic,
	Cellar,
	Attic,
	Entrance
};

#endregion
