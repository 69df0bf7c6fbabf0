/*
 * Declares room background kinds; None is 0, the value of a tile with no background yet.
 */
using UnityEngine;

#region ENUMS

public enum BackgroundType
{
	None,
	Brick,
	Room,
	LightWhite,
	LightWhitePeel,
	Generic1,
	Generic2,
	Cellar1,
	Cellar2,
	CellarRandom1,
	CellarDark1,
	Attic1,
	Attic2,
	AtticRandom1,
	AtticDusty2,
	CorridoorGeneric1,
	CorridoorGeneric2,
	CorridoorRandom1,
	CorridoorRandom2,
	CorridoorCellar,
	CorridoorCellar1,
	CorridoorCellar2,
	CorridoorCellarDark,
	CorridoorAttic,
	CorridoorAttic1,
	CorridoorAttic2,
	CorridoorAtticDusty
};

#endregion
