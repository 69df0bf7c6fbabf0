/*
 * Declares the player character's states, numbered implicitly from Idle as 0. Normal and Default,
 * read by the guns as the player standing unaware, are Idle.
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
	Normal = Idle,
	Default = Idle
};

#endregion
