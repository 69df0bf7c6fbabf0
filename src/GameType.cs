/*
 * Declares game types; Build is 0, the only type PlayerData saves.
 */
using UnityEngine;

#region ENUMS

public enum GameType
{
	Build,
	DailyChallenge
};

#endregion
