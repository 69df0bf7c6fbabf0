/*
 * Serializable settings for support graphics: a rotation range, a tint, an X range, and the sprite
 * name and count for vertical, horizontal, top and bottom wall boards.
 */
using UnityEngine;

/// <summary>
/// Serializable, so the fields can be edited in the Inspector wherever this class is used as a
/// field.
/// </summary>
[System.Serializable]
public class SupportSettings {
		public float minRot;
		public float maxRot;
		public Color colour = Color.white;
		public float minX = 2;
		public float maxX = 2;
		public string VerticalGraphic = "Wood";
		public int VerticalCount = 6;
		public string HorizontalGraphic = "Wood";
		public int HorizontalCount = 6;
		public string TopWallBoard;
		public int TopWallBoardCount;
		public string BottomWallBoard;
	   public int BottomWallBoardCount;
		
}
