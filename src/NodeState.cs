/*
 * Declares a path-finding node state.
 */
using UnityEngine;

#region ENUMS

public enum NodeState
{
};

#endregion
