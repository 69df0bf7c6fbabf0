// The host's scene building blocks: a fresh engine state, level loads heard, frames run until something happens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Scene
{
	public static readonly List<string> LevelsAsked = new List<string>();
	public static TextWriter Out = Console.Out;

	public static void Begin(string dataFolder)
	{
		PlayerLoop.Reset();
		Directory.CreateDirectory(dataFolder);
		Application.SetPersistentDataPath(dataFolder);
		LevelsAsked.Clear();
		Application.levelRequested -= Heard;
		Application.levelRequested += Heard;
	}

	static void Heard(string level, bool additive) { LevelsAsked.Add(level); }

	public static bool RunUntil(Func<bool> done, float maxSeconds)
	{
		for (float t = 0f; t < maxSeconds; t += PlayerLoop.frameTime)
		{
			if (done()) return true;
			PlayerLoop.Frame();
		}
		return done();
	}

	public static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		PlayerLoop.Frame();
		Input.SetKey(key, false);
		PlayerLoop.Frame();
	}

	public static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }
	public static T Add<T>(string name, Transform parent) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	// --keys "KEY KEY ...": key names or game action names (the key the action is bound to when it is pressed), pressed
	// one after another; null without --keys. A name that is neither stops the job with the usage line and exit 2.
	public static List<string> Keys(Options o)
	{
		string script = o.Get("keys", null);
		List<string> names = script?.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
		names?.ForEach(n => Key(n));
		return names;
	}

	public static KeyCode Key(string name)
	{
		string key = new[] { cInput.GetText(name), cInput.GetText(name, 2), name }.FirstOrDefault(n => n != "None" && Enum.GetNames(typeof(KeyCode)).Contains(n));
		if (key == null) throw new UsageException("--keys takes key or action names, not \"" + name + "\"");
		return Enum.Parse<KeyCode>(key);
	}

	public static void Press(List<string> names, Func<string> shown)
	{
		foreach (string name in names)
		{
			Press(Key(name));
			Out.WriteLine(name + ": " + shown());
		}
	}

	// A prefab's parts, as the jobs build them: a child part, a trigger box, a blip-out with its glitch.
	public static T Prefab<T>(string name, params Type[] more) where T : Component
	{
		return PlayerLoop.Prefab(name, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
	}

	public static T Part<T>(Component owner, string name) where T : Component { return Add<T>(name, owner.transform); }

	public static BoxCollider Trigger(Component c, Vector3 size)
	{
		BoxCollider box = c.gameObject.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
		return box;
	}

	public static GUIBlipDestroy Blip(Component c)
	{
		GUIBlipDestroy blip = c.GetComponent<GUIBlipDestroy>() ?? c.gameObject.AddComponent<GUIBlipDestroy>();
		blip.ourGlitchSize = c.GetComponent<GlitchSize>() ?? c.gameObject.AddComponent<GlitchSize>();
		return blip;
	}
}
