/*
 * Declares facing directions as the sign of x, so a cast of Mathf.Sign gives the direction.
 */
using UnityEngine;

#region ENUMS

public enum CharacterDirection
{
	Left = -1,
	Right = 1
};

#endregion
