/*
 * Declares where the flashlight points.
 */
using UnityEngine;

#region ENUMS

public enum FlashlightDirection
{
	Up,
	Down
};

#endregion
