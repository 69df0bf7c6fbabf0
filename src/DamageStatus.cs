/*
 * Declares tile damage; Undamaged is 0, the only status Tile.Damage acts on.
 */
using UnityEngine;

#region ENUMS

public enum DamageStatus
{
	Undamaged,
	Damaged,
	Destroyed
};

#endregion
