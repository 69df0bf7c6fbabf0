/*
 * Declares a map cell position with value equality, so PathFinder can key dictionaries on it.
 */
using UnityEngine;

public struct Point
{
	public int X;
	public int Y;

	public Point(int x, int y)
	{
		X = x;
		Y = y;
	}

	public override bool Equals(object obj)
	{
		return obj is Point && ((Point)obj).X == X && ((Point)obj).Y == Y;
	}

	public override int GetHashCode()
	{
		return X * 397 ^ Y;
	}
}
