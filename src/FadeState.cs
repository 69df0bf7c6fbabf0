/*
 * Declares a splash logo's fade states; Out is 0.
 */
using UnityEngine;

#region ENUMS

public enum FadeState
{
	Out,
	MoveToIn,
	MoveToOut
};

#endregion
