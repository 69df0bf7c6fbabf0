/*
 * Draws a square outline of the given side length centred on (x, y) at z 0, as four Debug.DrawLine
 * calls that stay visible for the given number of seconds.
 */
using UnityEngine;

public static class DebugDraw
{
    public static void Square(float x, float y, float size, Color color, float time)
    {
        // Example: size 4 puts each corner 2 units from the centre on both axes.
        float halfSize = size / 2;

        Vector3 center = new Vector3(x, y, 0);
        Vector3 topLeft = center + new Vector3(-halfSize, halfSize);
        Vector3 topRight = center + new Vector3(halfSize, halfSize);
        Vector3 bottomRight = center + new Vector3(halfSize, -halfSize);
        Vector3 bottomLeft = center + new Vector3(-halfSize, -halfSize);

        Debug.DrawLine(topLeft, topRight, color, time);
        Debug.DrawLine(topRight, bottomRight, color, time);
        Debug.DrawLine(bottomRight, bottomLeft, color, time);
        Debug.DrawLine(bottomLeft, topLeft, color, time);
    }
}
