// Stand-in for Unity's UI Button (uGUI): onClick raised on submit.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable, ISubmitHandler
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
	}
}
