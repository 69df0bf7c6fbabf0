// Stand-in for Unity's LayerMask (engine), with the project's fixed layer table.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// The layer names are fixed here. Unity reads them from the project's tag and layer
		/// settings.
		/// </summary>
		static readonly string[] layers =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Character", "Player", "FloatingCharacter", "WallBaddy", "InteractiveObject", "Doors", "OpenDoors", "Windows",
			"NoCollPhysicsObject", "InteriorBG", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
		};

		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layers, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? layers[layer] : ""; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0) mask |= 1 << l;
			}
			return mask;
		}
	}
}
