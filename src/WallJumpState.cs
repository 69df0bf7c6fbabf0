/*
 * Declares wall-jump states, numbered implicitly from None as 0 up to AfterTouch as 4.
 */
using UnityEngine;

#region ENUMS

public enum WallJumpState
{
	None,
	Grab,
	Slide,
	Jumped,
	AfterTouch, NotWallJumping = None
};

#endregion
