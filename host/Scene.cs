// The host's scene building blocks: a fresh engine state, level loads heard, frames run until something happens.
using System;
using System.Collections.Generic;
using System.IO;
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
}
