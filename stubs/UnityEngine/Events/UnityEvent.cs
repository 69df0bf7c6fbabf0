// Stand-in for Unity's UnityEvent, UnityEvent<T0>, UnityAction and persistent (inspector) calls (engine).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[System.Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
	}

	[System.Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		public void AddListener(UnityAction call) { calls.Add(call); }
		public void AddPersistentListener(Object target, string methodName) { m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }
		public void Invoke()
		{
			foreach (PersistentCall p in m_PersistentCalls.ToArray()) if (p.target != null) p.target.GetType().GetMethod(p.methodName, System.Type.EmptyTypes).Invoke(p.target, null);
			foreach (UnityAction call in calls.ToArray()) call();
		}
	}

	/// <summary>
	/// Only listeners added in code are kept, while Unity's generic event also runs persistent
	/// calls set in the inspector.
	/// </summary>
	[System.Serializable]
	public abstract class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
	}
}
