// Stand-in for Unity's ScrollRect (uGUI): holds the scroll position, read from and written to its scrollbars when it has them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public Scrollbar horizontalScrollbar;
		public Scrollbar verticalScrollbar;
		Vector2 position;

		public float horizontalNormalizedPosition
		{
			get { return horizontalScrollbar != null ? horizontalScrollbar.value : position.x; }
			set { position.x = value; if (horizontalScrollbar != null) horizontalScrollbar.value = value; }
		}

		public float verticalNormalizedPosition
		{
			get { return verticalScrollbar != null ? verticalScrollbar.value : position.y; }
			set { position.y = value; if (verticalScrollbar != null) verticalScrollbar.value = value; }
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
		}
	}
}
