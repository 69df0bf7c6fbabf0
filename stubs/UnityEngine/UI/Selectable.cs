// Stand-in for Unity's Selectable, Navigation and ColorBlock (uGUI): interactable state and keyboard/pad navigation.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[System.Serializable]
	public struct Navigation
	{
		[System.Flags]
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		public Mode mode;
		public Selectable selectOnUp;
		public Selectable selectOnDown;
		public Selectable selectOnLeft;
		public Selectable selectOnRight;
	}

	[System.Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
	}

	public class Selectable : UIBehaviour, IMoveHandler
	{
		public static List<Selectable> allSelectables = new List<Selectable>();

		public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
		public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white };
		public bool interactable = true;

		protected override void OnEnable() { allSelectables.Add(this); }
		protected override void OnDisable() { allSelectables.Remove(this); }

		public bool IsInteractable()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group == null) continue;
				if (!group.interactable) return false;
				if (group.ignoreParentGroups) break;
			}
			return interactable;
		}

		public virtual void Select()
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public Selectable FindSelectable(Vector3 dir)
		{
			dir = dir.normalized;
			Vector3 from = transform.position;
			Selectable best = null;
			float bestScore = 0f;
			foreach (Selectable sel in allSelectables)
			{
				if (sel == this || sel == null || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None) continue;
				Vector3 d = sel.transform.position - from;
				float dot = Vector3.Dot(dir, d);
				if (dot <= 0f) continue;
				float score = dot / d.sqrMagnitude;
				if (score > bestScore) { bestScore = score; best = sel; }
			}
			return best;
		}

		public virtual Selectable FindSelectableOnLeft() { return Find(navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left); }
		public virtual Selectable FindSelectableOnRight() { return Find(navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right); }
		public virtual Selectable FindSelectableOnUp() { return Find(navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up); }
		public virtual Selectable FindSelectableOnDown() { return Find(navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down); }

		Selectable Find(Selectable explicitTarget, Navigation.Mode axis, Vector3 dir)
		{
			if (navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
			if ((navigation.mode & axis) != 0) return FindSelectable(transform.rotation * dir);
			return null;
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			Selectable target = null;
			switch (eventData.moveDir)
			{
				case MoveDirection.Left: target = FindSelectableOnLeft(); break;
				case MoveDirection.Right: target = FindSelectableOnRight(); break;
				case MoveDirection.Up: target = FindSelectableOnUp(); break;
				case MoveDirection.Down: target = FindSelectableOnDown(); break;
			}
			if (target != null && target.IsActive()) eventData.selectedObject = target.gameObject;
		}
	}
}
