// Part of the engine stand-in: finds Unity's message methods by name, the most derived one, private ones included.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && (found == null || m.GetParameters().Length == 1)) found = m;
			return cache[(type, name)] = found;
		}

		internal static object Invoke(MonoBehaviour target, string name, object arg)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				PlayerLoop.Report(e.InnerException);
				return null;
			}
		}

		internal static bool Call(MonoBehaviour target, string name, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return false;
			object result = Invoke(target, name, arg);
			if (result is System.Collections.IEnumerator routine) target.StartCoroutine(routine);
			return true;
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) received |= Call(mb, name, arg);
			return received;
		}
	}
}
