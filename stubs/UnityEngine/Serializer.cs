// Part of the engine stand-in: Unity's serializer rules for AddComponent and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static IEnumerable<FieldInfo> Fields(Type type, bool all)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
					if (!f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (all || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
		}

		static bool Engine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.GetConstructor(Type.EmptyTypes) != null && t.Assembly != typeof(object).Assembly;
		}

		static object Blank(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray && t.GetArrayRank() == 1) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (depth < 7 && IsSerializableClass(t)) return Fill(Activator.CreateInstance(t), depth + 1);
			return null;
		}

		static object Fill(object o, int depth)
		{
			foreach (FieldInfo f in Fields(o.GetType(), false))
				if (f.GetValue(o) == null)
				{
					object v = Blank(f.FieldType, depth);
					if (v != null) f.SetValue(o, v);
				}
			return o;
		}

		internal static object Create(Type type)
		{
			object o = Activator.CreateInstance(type, true);
			return Engine(type) ? o : Fill(o, 0);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return CopyAsset(original);
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, map, true);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy)
				foreach (GameObject g in copy.Hierarchy(false).ToArray())
					foreach (Component c in g.components.ToArray()) if (g.activeInHierarchy) PlayerLoop.Awaken(c);
			return map[original];
		}

		static Object CopyAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			foreach (FieldInfo f in AllFields(original.GetType())) f.SetValue(copy, f.GetValue(original));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags)) if (!f.IsStatic) yield return f;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, bool root)
		{
			var go = new GameObject(source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfField = source.activeSelfField;
			map[source] = go;
			foreach (Component c in source.components)
			{
				if (c is Transform t)
				{
					if (go.transform.GetType() != t.GetType()) go.AddComponent(t.GetType());
					go.transform.localPosition = t.localPosition;
					go.transform.localRotation = t.localRotation;
					go.transform.localScale = t.localScale;
					for (Type sub = t.GetType(); sub != typeof(Transform); sub = sub.BaseType)
						foreach (FieldInfo f in sub.GetFields(Flags)) if (!f.IsStatic) f.SetValue(go.transform, f.GetValue(t));
					map[t] = go.transform;
					continue;
				}
				var clone = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.Attach(go);
				go.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, map, false).transform.SetParent(go.transform, false);
			return go;
		}

		static void CopyFields(Component from, Object to, Dictionary<Object, Object> map)
		{
			bool engine = Engine(from.GetType());
			foreach (FieldInfo f in Fields(from.GetType(), engine).Concat(EngineBaseFields(from)))
			{
				object v = Copy(f.GetValue(from), map, 0);
				if (v != Skip) f.SetValue(to, v);
				else if (engine || f.DeclaringType.Assembly == typeof(Object).Assembly) f.SetValue(to, f.GetValue(from));
			}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			if (!Engine(from.GetType())) Fill(to, 0);
		}

		static IEnumerable<FieldInfo> EngineBaseFields(Component c)
		{
			if (Engine(c.GetType())) yield break;
			for (Type t = c.GetType().BaseType; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				if (Engine(t)) foreach (FieldInfo f in t.GetFields(Flags)) if (!f.IsStatic) yield return f;
		}

		static readonly object Skip = new object();
		static object Keep(object copy, object original) { return copy == Skip ? original : copy; }

		static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : value;
			if (value is string || value.GetType().IsValueType || depth > 7) return value;
			if (value is Array a && a.Rank == 1)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Keep(Copy(a.GetValue(i), map, depth + 1), a.GetValue(i)), i);
				return n;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) n.Add(Keep(Copy(item, map, depth + 1), item));
				return n;
			}
			if (IsSerializableClass(value.GetType()))
			{
				object n = Activator.CreateInstance(value.GetType());
				foreach (FieldInfo f in Fields(value.GetType(), false))
				{
					object v = Copy(f.GetValue(value), map, depth + 1);
					if (v != Skip) f.SetValue(n, v);
				}
				return n;
			}
			return Skip;
		}
	}
}
