/*
 * Declares mouth moods; the names build the Spine attachment names, Default is 0.
 */
using UnityEngine;

#region ENUMS

public enum Mood
{
	Default,
	Concentrating,
	Upset,
	Open,
	Happy,
	HalfOpen,
	Dead,
	Anxious
};

#endregion
