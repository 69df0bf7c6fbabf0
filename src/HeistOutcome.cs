/*
 * Declares how a heist ended.
 */
using UnityEngine;

#region ENUMS

public enum HeistOutcome
{
	Dead,
	Successful
};

#endregion
