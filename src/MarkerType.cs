/*
 * Declares what a goggles marker points at.
 */
using UnityEngine;

#region ENUMS

public enum MarkerType
{
	Computer,
	SecurityStation,
	Exit
};

#endregion
