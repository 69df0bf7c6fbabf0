/*
 * Declares bug states. Earning is 0, so a loaded legacy bug earns; Free shares it, so an
 * undiscovered legacy bug is saved again.
 */
using UnityEngine;

#region ENUMS

public enum BugStatus
{
	Earning,
	Free = Earning,
	Idle,
	Waiting,
	EarningNothing,
	Discovered,
	Destroyed
};

#endregion
