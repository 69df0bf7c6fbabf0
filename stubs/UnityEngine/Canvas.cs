// Stand-in for Unity's Canvas, CanvasGroup and CanvasRenderer (engine): hold their values; nothing is drawn.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool ignoreParentGroups;
	}

	public sealed class CanvasRenderer : Component
	{
		float alpha = 1f;

		public void SetAlpha(float alpha) { this.alpha = alpha; }
		public float GetAlpha() { return alpha; }
	}
}
