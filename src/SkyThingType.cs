/*
 * Declares the sky sprite names; None hides the stars.
 */
using UnityEngine;

#region ENUMS

public enum SkyThingType
{
	None
};

#endregion
