/*
 * Declares the animation track indices passed to PlayStandaloneAnimation; 0 is the base track and
 * 1 the melee track.
 */
using UnityEngine;

public static class AnimationLayer
{
	public const int Layer2 = 2;
}
