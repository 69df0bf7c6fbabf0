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
		if (!Jobs.TryGetValue(options.Job, out Action<Options> job)) return Usage();
		Scene.Begin(options.Data);
		try { job(options); }
		catch (FormatException) { return Usage(); }
		return UnityEngine.PlayerLoop.exceptions.Count == 0 ? 0 : 1;
	}

	static int Usage()
	{
		Console.WriteLine("usage: dotnet run --project host -- [JOB] [--data DIR] [--level N] [--seed TEXT] [--keys SCRIPT]");
		Console.WriteLine("jobs: " + string.Join(", ", Jobs.Keys));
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
	public int? Number(string name) { return values.TryGetValue(name, out string v) ? int.Parse(v) : null; }
	public int Level { get { return int.Parse(Get("level", "0")); } }
	public string Seed { get { return Get("seed", "heist"); } }
	public string Data { get { return Get("data", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "heist-save")); } }
}
