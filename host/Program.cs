// The host: the engine's part. For each job it builds in code what the job's scene and prefabs would hold,
// runs frames and prints what the game did. With no job it starts the game from its first screen.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Program
{
	public static readonly Dictionary<string, Action<Options>> Jobs = typeof(Program).Assembly.GetTypes()
		.Where(t => t.Name.EndsWith("Job") && t.GetMethod("Run") != null)
		.ToDictionary(t => t.Name.Substring(0, t.Name.Length - 3).ToLowerInvariant(), t => (Action<Options>)t.GetMethod("Run").CreateDelegate(typeof(Action<Options>)));

	public static int Main(string[] args)
	{
		var options = new Options(args);
		string wrong = "jobs: " + string.Join(", ", Jobs.Keys);
		try
		{
			if (Jobs.TryGetValue(options.Job, out Action<Options> job))
			{
				Scene.Begin(options.Data);
				Scene.Add<InputManager>("0 InputManager"); // the game's actions, declared by the first InputManager that starts: --keys is read before a job's scenes
				UnityEngine.PlayerLoop.Frame();
				Scene.Begin(options.Data);
				job(options);
				return UnityEngine.PlayerLoop.exceptionsReported == 0 ? 0 : 1;
			}
		}
		catch (UsageException e) { wrong = e.Message; }
		Console.WriteLine("usage: dotnet run --project host -- [JOB] [--data DIR] [--level N] [--seed TEXT] [--keys SCRIPT]");
		Console.WriteLine(wrong);
		return 2;
	}
}

public class Options
{
	readonly Dictionary<string, string> values = new Dictionary<string, string>();
	public readonly string Job = "splash";

	public Options(params string[] args)
	{
		for (int i = 0; i < args.Length; i++)
			if (args[i].StartsWith("--")) values[args[i].Substring(2)] = i + 1 < args.Length ? args[++i] : "";
			else Job = args[i];
	}

	public string Get(string name, string fallback) { return values.TryGetValue(name, out string v) ? v : fallback; }

	// An option's value read by parse, which throws or answers false on a value the job can't take: then the usage line and exit 2.
	public T Value<T>(string name, T fallback, Func<string, T> parse, Func<T, bool> takes = null, string expected = "a number")
	{
		if (!values.TryGetValue(name, out string text)) return fallback;
		try
		{
			T v = parse(text);
			if (takes == null || takes(v)) return v;
		}
		catch (Exception) { }
		throw new UsageException("--" + name + " takes " + expected + ", not \"" + text + "\"");
	}

	public int? Number(string name) { return Value<int?>(name, null, t => int.Parse(t)); }
	public int Int(string name, int fallback) { return Value(name, fallback, int.Parse); }
	public float Float(string name, float fallback) { return Value(name, fallback, float.Parse); }
	public int LevelOr(int fallback) { return Value("level", fallback, int.Parse, l => l >= 0 && l <= 5, "a level 0-5"); }
	public int Level { get { return LevelOr(0); } }
	public string Seed { get { return Get("seed", "heist"); } }
	public string Data { get { return Get("data", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "heist-save")); } }
}

public class UsageException : Exception
{
	public UsageException(string message) : base(message) { }
}
