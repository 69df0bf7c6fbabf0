// Stand-in for Unity's RectTransformUtility (engine): screen/world conversions for UI rectangles.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			Vector3 p = cam.WorldToScreenPoint(worldPoint);
			return new Vector2(p.x, p.y);
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector3 world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			if (cam != null)
			{
				// This uses the rect's depth rather than Unity's ray-to-plane hit, so tilted rects
				// can differ.
				float depth = Vector3.Dot(rect.position - cam.transform.position, cam.transform.forward);
				world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
			}
			Vector3 local = rect.InverseTransformPoint(world);
			return rect.rect.Contains(new Vector2(local.x, local.y));
		}
	}
}
