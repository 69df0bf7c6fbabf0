/*
 * Declares enemy behaviours, numbered implicitly from Idle as 0.
 */
using UnityEngine;

#region ENUMS

public enum BaddyBehaviour
{
	Idle,
	Normal,
	Walking,
	Running,
	Stopped,
	Jumping,
	Attacking,
	SpotPlayer,
	WakeUp,
	Hit,
	Dead
};

#endregion
