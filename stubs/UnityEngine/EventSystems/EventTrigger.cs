// Stand-in for Unity's EventTrigger (uGUI): callbacks set in the inspector for an object's select, deselect and submit events.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Only three trigger types are declared, numbered 0 to 2. In Unity, Select is 9, Deselect is
	/// 10 and Submit is 15.
	/// </summary>
	public enum EventTriggerType { Select, Deselect, Submit }

	public class EventTrigger : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler
	{
		[System.Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[System.Serializable]
		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(eventData);
		}

		public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
		public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
		public virtual void OnSubmit(BaseEventData eventData) { Execute(EventTriggerType.Submit, eventData); }
	}
}
