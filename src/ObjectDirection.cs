/*
 * Declares object directions; Left is 0, which Tile reads as the default stairs side.
 */
using UnityEngine;

#region ENUMS

public enum ObjectDirection
{
	Left,
	Right,
	Down
};

#endregion
