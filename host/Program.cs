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

	// The options each job reads beside --data, --level and --seed (README); any other is refused.
	static readonly Dictionary<string, string> Takes = new Dictionary<string, string>
	{
		["title"] = "keys", ["options"] = "keys", ["controls"] = "keys", ["pause"] = "keys", ["levelselect"] = "keys",
		["hackstation"] = "keys bank", ["skills"] = "keys bank", ["move"] = "keys every upgrades", ["spawn"] = "heists", ["loot"] = "heists",
		["hack"] = "speed aptitude", ["endings"] = "heists deaths teleporter", ["police"] = "seconds", ["groundbots"] = "kinds seconds", ["tutorial"] = "showtutorial",
	};

	public static int Main(string[] args)
	{
		var options = new Options(args);
		string wrong = "jobs: " + string.Join(", ", Jobs.Keys);
		try
		{
			if (Jobs.TryGetValue(options.Job, out Action<Options> job))
			{
				options.Only(Takes.GetValueOrDefault(options.Job, ""));
				Scene.Begin(options.Data);
				Scene.Add<InputManager>("0 InputManager"); // the game's actions, declared by the first InputManager that starts: --keys is read before a job's scenes
				UnityEngine.PlayerLoop.Frame();
				Scene.Begin(options.Data);
				job(options);
				return UnityEngine.PlayerLoop.exceptionsReported == 0 ? 0 : 1;
			}
		}
		catch (UsageException e) { wrong = e.Message; }
		catch (Exception e)
		{
			Console.WriteLine(e);
			return 1;
		}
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
			if (args[i].StartsWith("--")) values[args[i].Substring(2)] = i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : "";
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

	// Refuses an option the job does not read, and a level out of 0-5 where the job reads none.
	public void Only(string takes)
	{
		string wrong = values.Keys.FirstOrDefault(k => !("data level seed " + takes).Split(' ').Contains(k));
		if (wrong != null) throw new UsageException(Job + " takes no --" + wrong);
		LevelOr(0);
	}

	public int? Number(string name) { return Value<int?>(name, null, t => int.Parse(t), n => n >= 0, "a number 0 or above"); }
	public int Int(string name, int fallback, Func<int, bool> takes, string expected) { return Value(name, fallback, int.Parse, takes, expected); }
	// A span of seconds.
	public float Float(string name, float fallback) { return Value(name, fallback, float.Parse, f => f > 0f, "a number above 0"); }
	public int LevelOr(int fallback) { return Value("level", fallback, int.Parse, l => l >= 0 && l <= 5, "a level 0-5"); }
	public int Level { get { return LevelOr(0); } }
	public string Seed { get { return Get("seed", "heist"); } }
	public string Data { get { return Value("data", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "heist-save"), s => s, s => s != "" && !System.IO.File.Exists(s), "a folder"); } }
}

public class UsageException : Exception
{
	public UsageException(string message) : base(message) { }
}
