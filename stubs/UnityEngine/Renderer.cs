// Stand-in for Unity's Renderer family (engine): enabled, visibility against the main camera, bounds, materials, sorting; line and trail renderers.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;
		bool ownMaterial;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		/// <summary>
		/// Unlike Unity's mesh-based bounds, this is a box of the lossy scale at the position,
		/// ignoring rotation.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
		public Material sharedMaterial { get { return shared; } set { shared = value; ownMaterial = false; } }
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					shared = shared != null ? new Material(shared) : new Material((Shader)null);
					ownMaterial = true;
				}
				return shared;
			}
			set { sharedMaterial = value; }
		}

		/// <summary>
		/// Unity counts any camera, including the scene view. This checks only Camera.main's
		/// viewport and clip range.
		/// </summary>
		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				if (!enabled || cam == null || !gameObject.activeInHierarchy) return false;
				Bounds b = bounds;
				float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
				bool inDepth = false;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 v = cam.WorldToViewportPoint(corner);
					if (v.z < cam.nearClipPlane || v.z > cam.farClipPlane) continue;
					inDepth = true;
					minX = Math.Min(minX, v.x); maxX = Math.Max(maxX, v.x);
					minY = Math.Min(minY, v.y); maxY = Math.Max(maxY, v.y);
				}
				return inDepth && maxX >= 0f && minX <= 1f && maxY >= 0f && minY <= 1f;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public float startWidth { get; private set; } = 1f;
		public float endWidth { get; private set; } = 1f;
		public Color startColor { get; private set; } = Color.white;
		public Color endColor { get; private set; } = Color.white;

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}
}
