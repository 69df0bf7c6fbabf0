// Stand-in for Unity's Input (engine): keys, buttons and axes the host sets for each frame; Unity's default
// Horizontal, Vertical and Submit also follow their keys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly HashSet<string> buttons = new HashSet<string>(), lastButtons = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static string[] joysticks = new string[0];
		static readonly Dictionary<string, KeyCode[]> keyAxes = new Dictionary<string, KeyCode[]>
		{
			{ "Horizontal", new[] { KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D } },
			{ "Vertical", new[] { KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W } },
		};
		static readonly Dictionary<string, KeyCode[]> keyButtons = new Dictionary<string, KeyCode[]> { { "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space } } };

		public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
		public static void SetButton(string buttonName, bool held) { if (held) buttons.Add(buttonName); else buttons.Remove(buttonName); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void Clear()
		{
			keys.Clear();
			buttons.Clear();
			axes.Clear();
			joysticks = new string[0];
			NextFrame();
		}

		internal static void NextFrame()
		{
			Roll(keys, lastKeys, keysDown, keysUp);
			Roll(buttons, lastButtons, buttonsDown, buttonsUp);
		}
		static void Roll<T>(HashSet<T> now, HashSet<T> last, HashSet<T> down, HashSet<T> up)
		{
			down.Clear();
			down.UnionWith(now.Except(last));
			up.Clear();
			up.UnionWith(last.Except(now));
			last.Clear();
			last.UnionWith(now);
		}

		public static bool GetKey(KeyCode key) { return lastKeys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		static bool ByKey(string buttonName, Func<KeyCode, bool> key) { return keyButtons.TryGetValue(buttonName, out KeyCode[] k) && k.Any(key); }
		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName) || ByKey(buttonName, GetKeyDown); }

		/// <summary>
		/// No smoothing: GetAxis returns the same value as GetAxisRaw, whereas Unity eases
		/// key-driven axes toward their target over several frames.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		public static float GetAxisRaw(string axisName)
		{
			float v;
			axes.TryGetValue(axisName, out v);
			if (!keyAxes.TryGetValue(axisName, out KeyCode[] k)) return v;
			return Mathf.Clamp(v + (GetKey(k[2]) || GetKey(k[3]) ? 1f : 0f) - (GetKey(k[0]) || GetKey(k[1]) ? 1f : 0f), -1f, 1f);
		}


		/// <summary>
		/// Always an empty array in this stub, since nothing here fills joysticks; Unity lists the
		/// connected controllers.
		/// </summary>
		public static string[] GetJoystickNames() { return joysticks.ToArray(); }
	}
}
