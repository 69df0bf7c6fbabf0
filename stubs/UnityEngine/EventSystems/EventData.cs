// Stand-in for Unity's BaseEventData, AxisEventData and MoveDirection (uGUI).
namespace UnityEngine.EventSystems
{
	public enum MoveDirection { Left, Up, Right, Down, None }

	public class BaseEventData
	{
		readonly EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }


		public GameObject selectedObject
		{
			get { return eventSystem.currentSelectedGameObject; }
			set { eventSystem.SetSelectedGameObject(value, this); }
		}
	}

	public class AxisEventData : BaseEventData
	{
		public Vector2 moveVector;
		public MoveDirection moveDir;

		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
	}
}
