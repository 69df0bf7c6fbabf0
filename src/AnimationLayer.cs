/*
 * Declares the animation track index passed to PlayStandaloneAnimation for the boost animation.
 */
using UnityEngine;

public static class AnimationLayer
{
	public const int Layer2 = 2;
}
