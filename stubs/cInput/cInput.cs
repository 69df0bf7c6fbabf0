// Stand-in for cInput (input manager): actions bound to key names by the scripts' SetKey calls, read from UnityEngine.Input;
// the player's bindings kept in PlayerPrefs and read back when the scripts declare their keys.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class cInput
{
	public static bool allowDuplicates;
	public static float deadzone = 0.001f;
	public static bool scanning { get; private set; }

	static readonly Dictionary<string, string[]> bindings = new Dictionary<string, string[]>();
	static readonly Dictionary<string, string[]> defaults = new Dictionary<string, string[]>();
	static readonly Dictionary<string, string[]> axes = new Dictionary<string, string[]>();
	static readonly HashSet<KeyCode> forbidden = new HashSet<KeyCode>();
	static Dictionary<string, float> lastValues = new Dictionary<string, float>(), sampled = new Dictionary<string, float>();
	static int sampledFrame = -1;
	static readonly string[] padAxes = Enumerable.Range(1, 10).SelectMany(i => new string[] { "Joy1 Axis " + i + "+", "Joy1 Axis " + i + "-" }).ToArray();
	static Sampler sampler;
	static string scanAction;
	static int scanSlot, scanFrame;
	static bool scanMouseButtons, scanJoyAxes, scanJoyButtons, scanKeyboard;

	public static void SetKey(string action, string primary, string secondary = "None")
	{
		Init();
		string saved = PlayerPrefs.GetString("cInput_" + action, null);
		bindings[action] = saved != null ? saved.Split('|') : new string[] { primary, secondary };
		defaults[action] = new string[] { primary, secondary };
	}

	static void Store()
	{
		foreach (KeyValuePair<string, string[]> pair in bindings)
			PlayerPrefs.SetString("cInput_" + pair.Key, string.Join("|", pair.Value));
	}

	public static void SetAxis(string axis, string negativeAction, string positiveAction)
	{
		axes[axis] = new string[] { negativeAction, positiveAction };
	}

	public static void ForbidKey(KeyCode key)
	{
		forbidden.Add(key);
	}

	public static void ResetInputs()
	{
		foreach (KeyValuePair<string, string[]> pair in defaults)
			bindings[pair.Key] = (string[])pair.Value.Clone();
		Store();
	}

	/// <summary>
	/// This stub ignores mouseAxes, so a scan never captures mouse movement, unlike cInput, which
	/// can bind mouse axes when it is true.
	/// </summary>
	public static void ChangeKey(string action, int input, bool mouseAxes, bool mouseButtons, bool joystickAxes, bool joystickButtons, bool keyboard)
	{
		Init();
		scanning = true;
		scanAction = action;
		scanSlot = input - 1;
		scanFrame = Time.frameCount;
		scanMouseButtons = mouseButtons;
		scanJoyAxes = joystickAxes;
		scanJoyButtons = joystickButtons;
		scanKeyboard = keyboard;
	}

	public static string GetText(string action, int input = 1)
	{
		string[] keys;
		return bindings.TryGetValue(action, out keys) ? keys[input - 1] : "";
	}

	public static bool GetKey(string action) { return GetButton(action); }
	public static bool GetKeyDown(string action) { return GetButtonDown(action); }

	public static bool GetButton(string action)
	{
		return ActionValue(action) > 0f;
	}

	public static bool GetButtonDown(string action)
	{
		return Check(action, true);
	}

	public static bool GetButtonUp(string action)
	{
		return Check(action, false);
	}

	public static float GetAxisRaw(string axis)
	{
		string[] actions;
		if (!axes.TryGetValue(axis, out actions))
			return 0f;
		return ActionValue(actions[1]) - ActionValue(actions[0]);
	}

	static void Init()
	{
		if (sampler != null)
			return;
		GameObject go = new GameObject("cInput");
		UnityEngine.Object.DontDestroyOnLoad(go);
		sampler = go.AddComponent<Sampler>();
	}

	static float ActionValue(string action)
	{
		string[] keys;
		if (!bindings.TryGetValue(action, out keys))
			return 0f;
		return Mathf.Max(Value(keys[0]), Value(keys[1]));
	}

	static bool Check(string action, bool down)
	{
		Init();
		string[] keys;
		if (!bindings.TryGetValue(action, out keys))
			return false;
		foreach (string name in keys)
		{
			KeyCode key;
			if (Enum.TryParse(name, out key))
			{
				if (down ? Input.GetKeyDown(key) : Input.GetKeyUp(key))
					return true;
				continue;
			}
			float last = Last(name), now = Value(name);
			if (down ? now > 0f && last <= 0f : last > 0f && now <= 0f)
				return true;
		}
		return false;
	}

	static float Value(string name)
	{
		KeyCode key;
		if (Enum.TryParse(name, out key))
			return Input.GetKey(key) ? 1f : 0f;
		if (!name.EndsWith("+") && !name.EndsWith("-"))
			return 0f;
		float v = Input.GetAxisRaw(name.Substring(0, name.Length - 1)) * (name.EndsWith("+") ? 1f : -1f);
		return v > deadzone ? v : 0f;
	}

	static float Last(string name)
	{
		float last;
		(sampledFrame == Time.frameCount ? lastValues : sampled).TryGetValue(name, out last);
		return last;
	}

	static string Scan()
	{
		foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
		{
			if (key == KeyCode.None || forbidden.Contains(key) || !Input.GetKeyDown(key))
				continue;
			if (key < KeyCode.Mouse0 ? scanKeyboard : key < KeyCode.JoystickButton0 ? scanMouseButtons : scanJoyButtons)
				return key.ToString();
		}
		if (scanJoyAxes)
		{
			foreach (string name in padAxes)
			{
				if (Value(name) > 0f && Last(name) <= 0f)
					return name;
			}
		}
		return null;
	}

	static void Bind(string name)
	{
		if (!allowDuplicates)
			foreach (string[] keys in bindings.Values)
				for (int i = 0; i < keys.Length; i++)
					if (keys[i] == name)
						keys[i] = "None";
		string[] binding;
		if (!bindings.TryGetValue(scanAction, out binding))
			bindings[scanAction] = binding = new string[] { "None", "None" };
		binding[scanSlot] = name;
		scanning = false;
		Store();
	}

	class Sampler : MonoBehaviour
	{
		void Update()
		{
			if (scanning && Time.frameCount != scanFrame)
			{
				string name = Scan();
				if (name != null)
					Bind(name);
			}
		}

		void LateUpdate()
		{
			if (sampledFrame != Time.frameCount)
			{
				lastValues = sampled;
				sampled = new Dictionary<string, float>();
				sampledFrame = Time.frameCount;
			}
			foreach (string name in padAxes)
				sampled[name] = Value(name);
			foreach (string[] keys in bindings.Values)
				foreach (string name in keys)
					sampled[name] = Value(name);
		}
	}
}

public static class Keys
{
	public const string Xbox1A = "Joystick1Button0";
	public const string Xbox1B = "Joystick1Button1";
	public const string Xbox1BumperLeft = "Joystick1Button4";
	public const string Xbox1BumperRight = "Joystick1Button5";
	public const string Xbox1Back = "Joystick1Button6";
	public const string Xbox1LStickLeft = "Joy1 Axis 1-";
	public const string Xbox1LStickRight = "Joy1 Axis 1+";
	public const string Xbox1LStickUp = "Joy1 Axis 2-";
	public const string Xbox1LStickDown = "Joy1 Axis 2+";
	public const string Xbox1DPadLeft = "Joy1 Axis 6-";
	public const string Xbox1DPadRight = "Joy1 Axis 6+";
	public const string Xbox1DPadUp = "Joy1 Axis 7+";
	public const string Xbox1DPadDown = "Joy1 Axis 7-";
}
