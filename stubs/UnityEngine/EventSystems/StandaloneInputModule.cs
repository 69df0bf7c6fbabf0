// Stand-in for Unity's BaseInputModule and StandaloneInputModule (uGUI): axes move the selection, the submit button submits to it.
namespace UnityEngine.EventSystems
{
	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }
		public abstract void Process();
	}

	public class StandaloneInputModule : BaseInputModule
	{
		public string horizontalAxis = "Horizontal";
		public string verticalAxis = "Vertical";
		public string submitButton = "Submit";
		public float inputActionsPerSecond = 10;

		MoveDirection lastDir = MoveDirection.None;
		float nextActionTime;

		public override void Process()
		{
			EventSystem es = eventSystem;
			if (!es.sendNavigationEvents) return;
			GameObject selected = es.currentSelectedGameObject;

			Vector2 move = new Vector2(Input.GetAxisRaw(horizontalAxis), Input.GetAxisRaw(verticalAxis));
			MoveDirection dir = MoveDirection.None;
			if (move != Vector2.zero)
			{
				if (Mathf.Abs(move.x) > Mathf.Abs(move.y)) dir = move.x > 0 ? MoveDirection.Right : MoveDirection.Left;
				else dir = move.y > 0 ? MoveDirection.Up : MoveDirection.Down;
			}
			// A held axis repeats every 1/inputActionsPerSecond seconds, starting right after the
			// first move, and any non-zero axis value counts. Unity first waits repeatDelay (0.5 s
			// by default) and ignores input inside a dead zone.
			if (dir != MoveDirection.None && (dir != lastDir || Time.unscaledTime >= nextActionTime))
			{
				nextActionTime = Time.unscaledTime + 1f / inputActionsPerSecond;
				AxisEventData data = new AxisEventData(es);
				data.moveVector = move;
				data.moveDir = dir;
				ExecuteEvents.Execute(selected, data, ExecuteEvents.moveHandler);
				selected = es.currentSelectedGameObject;
			}
			lastDir = dir;

			if (Input.GetButtonDown(submitButton))
				ExecuteEvents.Execute(selected, new BaseEventData(es), ExecuteEvents.submitHandler);
		}
	}
}
