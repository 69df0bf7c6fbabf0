/*
 * Declares corridor orientations.
 */
using UnityEngine;

#region ENUMS

public enum CorridoorType
{
	Horizontal,
	Vertical
};

#endregion
