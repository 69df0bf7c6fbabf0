// Part of the engine stand-in: the frame loop the host drives (fixed 1/60 s steps), object lifetimes, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unrelated to Unity's LowLevel PlayerLoop: this is a harness that the host calls to step
	/// frames. It dispatches the messages, coroutines, Invoke calls and timed destroys itself.
	/// </summary>
	public static class PlayerLoop
	{
		internal sealed class Invocation
		{
			internal readonly string methodName;
			internal float due;
			internal readonly float repeat;
			internal Invocation(string methodName, float due, float repeat) { this.methodName = methodName; this.due = due; this.repeat = repeat; }
		}

		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
		public static readonly List<Exception> exceptions = new List<Exception>();
		public static int exceptionsReported; // all of a run's, which Reset keeps

		public static float frameTime = 1f / 60f;

		public static void Frame()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = frameTime;
			Time.unscaledTime += frameTime;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			// Unlike Unity, no Time.maximumDeltaTime limit caps how many fixed steps one frame may
			// run.
			while (Time.timeScale > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				float t = Time.time, dt = Time.deltaTime;
				Time.time = Time.fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				RunStarts();
				Each("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Resume(c => c.waitingOn is WaitForFixedUpdate);
				Time.time = t;
				Time.deltaTime = dt;
			}
			RunStarts();
			Each("Update");
			RunInvokes();
			Resume(c => c.waitingOn == null || c.waitingOn is WaitForSeconds && Time.time >= c.resumeAt
				|| c.waitingOn is Coroutine n && n.done || c.waitingOn is AsyncOperation op && op.isDone);
			RunStarts();
			Each("LateUpdate");
			Render();
			Resume(c => c.waitingOn is WaitForEndOfFrame);
			DestroyDue();
		}

		static readonly Dictionary<Type, MethodInfo> renderers = new Dictionary<Type, MethodInfo>();
		static RenderTexture[] screen = new RenderTexture[2];

		static MethodInfo RenderMethod(MonoBehaviour mb)
		{
			Type t = mb.GetType();
			if (!renderers.TryGetValue(t, out MethodInfo m)) renderers[t] = m = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m;
		}

		/// <summary>
		/// Unity passes OnRenderImage the camera's rendered image as source. Here both textures are
		/// blank buffers, remade when the screen size changes and swapped after each call.
		/// </summary>
		static void Render()
		{
			foreach (GameObject go in behaviours.Where(mb => RenderMethod(mb) != null).Select(mb => mb.gameObject).Distinct().ToArray())
			{
				Camera cam = go.GetComponent<Camera>();
				if (cam == null || !cam.enabled || !go.activeInHierarchy) continue;
				if (screen[0] == null || screen[0].width != Screen.width || screen[0].height != Screen.height)
					screen = new[] { new RenderTexture(Screen.width, Screen.height, 24), new RenderTexture(Screen.width, Screen.height, 24) };
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					if (mb.enabled && RenderMethod(mb) != null)
					{
						try { RenderMethod(mb).Invoke(mb, new object[] { screen[0], screen[1] }); }
						catch (TargetInvocationException e) { Report(e.InnerException); }
						Array.Reverse(screen);
					}
			}
		}

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
		public static void Seconds(float seconds) { Frames(Mathf.CeilToInt(seconds / frameTime)); }

		public static GameObject Prefab(string name, params Type[] components)
		{
			var go = new GameObject(name, true);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		public static void Reset()
		{
			foreach (GameObject go in Object.sceneObjects.ToArray()) go.keepOnLoad = false;
			UnloadScene();
			DestroyDue();
			doomed.Clear();
			running.Clear();
			exceptions.Clear();
			Input.Clear();
			Time.time = Time.unscaledTime = Time.fixedTime = Time.levelLoadTime = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 1f / 60f;
		}

		internal static void UnloadScene()
		{
			foreach (GameObject go in Object.sceneObjects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
			Time.levelLoadTime = Time.time;
		}

		/// <summary>
		/// Unity only logs an exception thrown by a message or coroutine. This also collects it in
		/// a list for the host to inspect.
		/// </summary>
		internal static void Report(Exception e)
		{
			exceptions.Add(e);
			exceptionsReported++;
			Debug.LogException(e);
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Messages.Call(mb, message);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					Messages.Call(mb, "Start");
				}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				foreach (Invocation i in mb.invocations.ToArray())
				{
					if (mb.destroyed || Time.time < i.due) continue;
					if (i.repeat < 0f) mb.invocations.Remove(i); else i.due += Mathf.Max(i.repeat, 1e-4f);
					if (mb.gameObject.activeInHierarchy) Messages.Call(mb, i.methodName);
				}
		}

		internal static void Awaken(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.awoken) return;
			mb.awoken = true;
			behaviours.Add(mb);
			Messages.Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
		}

		internal static void Enable(Behaviour b)
		{
			if (b is MonoBehaviour mb && mb.awoken && !mb.onEnableCalled)
			{
				mb.onEnableCalled = true;
				Messages.Call(mb, "OnEnable");
			}
		}

		internal static void Disable(Behaviour b)
		{
			if (b is MonoBehaviour mb && mb.onEnableCalled)
			{
				mb.onEnableCalled = false;
				Messages.Call(mb, "OnDisable");
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					mb.StopAllCoroutines();
				}
		}

		static IEnumerable<GameObject> Flipping(GameObject go)
		{
			yield return go;
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf)
					foreach (GameObject g in Flipping(t.gameObject)) yield return g;
		}

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			if (go.isAsset || wasActive == go.activeInHierarchy) return;
			foreach (GameObject g in Flipping(go).ToArray())
				if (wasActive) Deactivate(g);
				else
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb)
						{
							if (!mb.awoken) Awaken(mb);
							else if (mb.enabled) Enable(mb);
						}
		}

		internal static void ScheduleDestroy(Object obj, float at) { doomed.Add((obj, at)); }

		static void DestroyDue()
		{
			foreach (var d in doomed.ToArray())
				if (Time.time >= d.at)
				{
					doomed.Remove(d);
					if (d.obj is Component c && c.destroyed == false) c.DestroyNow();
					else if (d.obj != null) d.obj.DestroyNow();
				}
			behaviours.RemoveAll(mb => mb.destroyed);
		}

		internal static void Destroyed(MonoBehaviour mb)
		{
			if (mb.awoken)
			{
				Disable(mb);
				Messages.Call(mb, "OnDestroy");
			}
			mb.StopAllCoroutines();
			mb.invocations.Clear();
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			owner.coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				more = false;
			}
			if (c.done) return;
			if (!more)
			{
				c.Stop();
				running.Remove(c);
				if (c.parent != null && !c.parent.done)
				{
					Coroutine p = c.parent;
					running.Remove(p);
					Step(p);
				}
				return;
			}
			object y = c.routine.Current;
			if (y is IEnumerator nested) y = c.owner.StartCoroutine(nested);
			c.waitingOn = y;
			c.yieldFrame = Time.frameCount;
			if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
			if (y is Coroutine child && !child.done) { child.parent = c; return; }
			running.Add(c);
		}

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done || c.owner.destroyed) { running.Remove(c); continue; }
				if (c.yieldFrame >= Time.frameCount && !(c.waitingOn is WaitForFixedUpdate || c.waitingOn is WaitForEndOfFrame)) continue;
				if (!c.owner.gameObject.activeInHierarchy || !ready(c)) continue;
				running.Remove(c);
				Step(c);
			}
		}
	}
}
