/*
 * Declares the tool choices, numbered implicitly from None as 0 up to Teleporter as 10.
 */
using UnityEngine;

#region ENUMS

public enum ToolkitTools
{
    None,
    Cancel,
    Melee,
    Bombs,
    Purge,
    Flashlight,
    RemoteDet,
	BotConfuse,
	Bug,
	LocalEMP,
	Teleporter
};

#endregion
