/*
 * Declares how a shooting enemy fires.
 */
using UnityEngine;

#region ENUMS

public enum ShootingType
{
	Projectiles,
	BulletStreak
};

#endregion
