/*
 * Declares the star sprite names.
 */
using UnityEngine;

#region ENUMS

public enum StarsType
{
};

#endregion
