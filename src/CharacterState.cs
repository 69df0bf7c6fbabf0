/*
 * Declares the player character's states, numbered implicitly from Idle as 0.
 */
using UnityEngine;

#region ENUMS

public enum CharacterState
{
	Idle,
	Walking,
	Running,
	Sneaking,
	Stopping,
	Pushing,
	Jumping,
	BunnyHop,
	Falling,
	Landed,
	Sliding,
	HangingOn,
	WallJump,
	Scrambling,
	ScramblingEnd,
	Climbing,
	Flying,
	Hit,
	Impaled,
	Dead,
	Unconscious,
	Hacking,
	RiggingBomb,
	Flashlighting,
	FlashlightingEnd,
	Normal,
	Default
};

#endregion
