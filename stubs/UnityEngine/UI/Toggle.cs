// Stand-in for Unity's UI Toggle and ToggleGroup (uGUI): isOn with onValueChanged, one toggle on per group.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, ISubmitHandler
	{
		[System.Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		[SerializeField] bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				// This stub refuses any switch-off while the group disallows it, unlike Unity,
				// which refuses only when no other toggle in the group is on.
				if (!value && group != null && !group.allowSwitchOff && IsActive()) return;
				m_IsOn = value;
				if (value && group != null && IsActive()) group.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;

		public void NotifyToggleOn(Toggle toggle)
		{
			bool allow = allowSwitchOff;
			allowSwitchOff = true;
			foreach (Selectable s in Selectable.allSelectables.ToArray())
			{
				Toggle t = s as Toggle;
				if (t != null && t != toggle && t.group == this) t.isOn = false;
			}
			allowSwitchOff = allow;
		}
	}
}
