// Stand-in for Unity's EventSystem (uGUI): the current selection with select and deselect events, and the input module run each frame.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		public GameObject firstSelectedGameObject;
		public bool sendNavigationEvents = true;

		GameObject currentSelected;
		GameObject lastSelected;

		public GameObject currentSelectedGameObject { get { return currentSelected; } }
		public GameObject lastSelectedGameObject { get { return lastSelected; } }

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			// Nothing stops a select or deselect handler from changing the selection during this
			// call, while Unity refuses such nested calls with an error.
			if (selected == currentSelected) return;
			GameObject old = currentSelected;
			if (old != null) lastSelected = old;
			currentSelected = selected;
			ExecuteEvents.Execute(old, pointer, ExecuteEvents.deselectHandler);
			ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
		}

		protected override void OnEnable() { current = this; }
		protected override void OnDisable() { if (current == this) current = null; }

		void Start()
		{
			if (currentSelected == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject);
		}

		void Update()
		{
			if (current != this) return;
			BaseInputModule module = GetComponent<BaseInputModule>();
			if (module != null && module.isActiveAndEnabled) module.Process();
		}
	}
}
