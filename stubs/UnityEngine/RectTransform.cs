// Stand-in for Unity's RectTransform (engine): a Transform with a size, anchors and pivot.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		Vector2 ParentSize()
		{
			RectTransform p = parent as RectTransform;
			return p == null ? Vector2.zero : p.rect.size;
		}

		public Rect rect
		{
			get
			{
				Vector2 ps = ParentSize();
				float w = sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x;
				float h = sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y;
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 ps = ParentSize();
			if (axis == Axis.Horizontal) sizeDelta.x = size - (anchorMax.x - anchorMin.x) * ps.x;
			else sizeDelta.y = size - (anchorMax.y - anchorMin.y) * ps.y;
		}
	}
}
