// Stand-in for Unity's Graphic and MaskableGraphic (uGUI): colour and the RectTransform/CanvasRenderer it draws with; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic { }
}
