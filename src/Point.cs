/*
 * Declares a map cell position; PathFinder keys dictionaries on it (a struct compares by value).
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
}
