// Job move: the player in the spawned building (or a plain course of blocks) runs, sneaks, jumps, wall jumps, scrambles and falls under scripted keys.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class MoveJob
{
	/// <summary>
	/// Columns are the name, the setup words and the script. Capitalised setup words are upgrades
	/// for Setup, and lowercase ones are Course kinds. A script is a list of "FRAME:KEYS", where an
	/// empty key list releases everything; for example, "0:Space 2:" holds Space for frames 0 and
	/// 1.
	/// </summary>
	static readonly string[,] Presets =
	{
		{ "standing idle", "", "0:" },
		{ "running right to a wall", "", "0:Right 150:" },
		{ "running, then sneaking", "", "0:Right 40:Right,Sneak 80:" },
		{ "a jump that lands", "", "0:Space 2:" },
		{ "boost jump without DoubleJumping", "", "0:Space 2: 20:Space 22:" },
		{ "boost jump with DoubleJumping", "DoubleJumping", "0:Space 2: 20:Space 22:" },
		{ "wall grab held up, then wall jump, without WallJumping", "wall", "0:Up 60:Up,Space 62:" },
		{ "wall grab held up, then wall jump, with WallJumping", "wall WallJumping", "0:Up 60:Up,Space 62:" },
		{ "ledge scramble, then climbing up", "ledge WallJumping", "0:Right,Space 2:Right 70:Right,Space 72:Right" },
		{ "running off a high block", "drop", "0:Right 40:" },
	};

	public static SolviLiaCharacterController Setup(int level, string seed, params string[] upgrades)
	{
		MapObjectSpawner mapo = SpawnJob.Setup(level, seed, 0);
		// Each upgrade is set to level 1 before the player lands.
		foreach (string u in upgrades) mapo.playerData.SetUpgradeLevel(u, 1);
		SolviLiaCharacterController player = SpawnJob.Land(mapo);
		PlayerLoop.Seconds(0.5f);
		// Waits up to 3 s for the player to be on the ground and idle, so every script starts from
		// rest.
		Scene.RunUntil(() => player.IsOnGround && player.CharacterState == CharacterState.Idle, 3f);
		return player;
	}

	static void Block(float x0, float y0, float x1, float y1)
	{
		BoxCollider box = Scene.Add<BoxCollider>("Block");
		// The box spans the two corners and is 8 deep at z 1.
		box.transform.position = new Vector3((x0 + x1) / 2f, (y0 + y1) / 2f, 1f);
		box.size = new Vector3(x1 - x0, y1 - y0, 8f);
	}

	public static void Course(SolviLiaCharacterController p, string kind)
	{
		const float x = -400f;
		// The floor runs from x - 40 to x + 40 with its top at y 0. A wall from x + 8 to x + 12
		// stands 40 high, except for "drop", where its height is 0.
		Block(x - 40f, -4f, x + 40f, 0f);
		Block(x + 8f, 0f, x + 12f, kind == "drop" ? 0f : 40f);
		// The ledge block spans x + 1 to x + 9 at heights 3 to 7, so it reaches inside the wall's
		// face at x + 8.
		if (kind == "ledge") Block(x + 1f, 3f, x + 9f, 7f);
		if (kind == "drop") Block(x - 20f, 0f, x, 30f);
		// For "wall", the player starts 0.7 short of the wall at height 12 and is set to Falling.
		// For "drop", the start is on top of the 30-high block, 4 short of its edge.
		p.transform.position = kind == "wall" ? new Vector3(x + 7.3f, 12f, 1f) : kind == "drop" ? new Vector3(x - 4f, 30f, 1f) : new Vector3(x, 0f, 1f);
		p.myRigidbody.velocity = Vector3.zero;
		if (kind == "wall") p.CharacterState = CharacterState.Falling;
		// One frame passes so the new blocks are in place before the script runs.
		PlayerLoop.Frame();
	}

	public static List<(int, string[])> Parse(string script)
	{
		// For example, "0:Right 40:Right,Sneak" gives [(0, [Right]), (40, [Right, Sneak])], and
		// "2:" gives an empty key list. A step without a colon throws, which is why Run checks
		// keys first.
		return script.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split(':'))
			.Select(s => (int.Parse(s[0]), s[1].Split(',', StringSplitOptions.RemoveEmptyEntries))).ToList();
	}

	public static string Line(SolviLiaCharacterController p, int frame)
	{
		Vector3 at = p.transform.position, v = p.myRigidbody.velocity;
		return frame.ToString().PadLeft(4) + "  " + p.CharacterState.ToString().PadRight(12) + " at (" + at.x.ToString("0.00") + ", " + at.y.ToString("0.00") + ") speed (" + v.x.ToString("0.0") + ", " + v.y.ToString("0.0") + ")"
			+ (p.wallJumpControler.WallJumpState != WallJumpState.None ? " wall " + p.wallJumpControler.WallJumpState : "") + (p.playerHealth.isDead ? " dead" : "");
	}

	public static List<string> Play(SolviLiaCharacterController p, string script, int every, int after = 60)
	{
		var steps = Parse(script);
		var lines = new List<string>();
		var held = new HashSet<KeyCode>();
		CharacterState last = p.CharacterState;
		// The script runs until its last step frame plus after; for example, "0:Space 2:" with the
		// default 60 ends at frame 62.
		int end = steps.Max(s => s.Item1) + after;
		for (int f = 0; f <= end; f++)
		{
			foreach (var s in steps.Where(s => s.Item1 == f))
			{
				// At each step, the keys held so far are released before the new set is pressed,
				// so a step replaces the held keys rather than adding to them.
				foreach (KeyCode k in held) Input.SetKey(k, false);
				held = new HashSet<KeyCode>(s.Item2.Select(Scene.Key));
				foreach (KeyCode k in held) Input.SetKey(k, true);
			}
			// A line is taken every `every` frames, whenever the state changes and on the last
			// frame. Held keys are listed only when a step frame is also one of those lines.
			if (f % every == 0 || p.CharacterState != last || f == end) lines.Add(Line(p, f) + (steps.Any(s => s.Item1 == f) ? "  keys " + string.Join(",", held) : ""));
			last = p.CharacterState;
			PlayerLoop.Frame();
		}
		// All keys are released at the end, so no key stays held for the next run.
		foreach (KeyCode k in held) Input.SetKey(k, false);
		return lines;
	}

	public static void Run(Options o)
	{
		int every = o.Int("every", 10, n => n > 0, "a number above 0");
		string keys = o.Get("keys", null);
		// A keys script is valid only when every key name resolves to a key code of 0 or more.
		if (keys != null) o.Value("keys", keys, s => s, s => Parse(s).All(k => k.Item2.All(n => Scene.Key(n) >= 0)), "FRAME:KEY,KEY ... of game actions or key names");
		// Upgrades must be a course kind (wall, ledge or drop) or the dataName of an Item under
		// "Items".
		string upgrades = o.Value("upgrades", "", s => s, s => s.Split(' ', StringSplitOptions.RemoveEmptyEntries).All(h => new[] { "wall", "ledge", "drop" }.Contains(h) || Resources.LoadAll<Item>("Items").Any(i => i.dataName == h)), "upgrade names and wall, ledge or drop");
		// Without keys, every preset runs in turn; with keys, one run uses the given script and
		// the given upgrades.
		for (int i = 0; i < (keys == null ? Presets.GetLength(0) : 1); i++)
		{
			string[] how = (keys == null ? Presets[i, 1] : upgrades).Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Each run after the first starts a fresh scene, so buildings and blocks from earlier
			// runs are gone.
			if (i > 0) Scene.Begin(o.Data);
			SolviLiaCharacterController p = Setup(o.Level, o.Seed, how.Where(h => char.IsUpper(h[0])).ToArray());
			// Only words beginning with a lowercase letter build courses; words beginning with
			// anything other than a letter are neither upgrades nor courses.
			foreach (string kind in how.Where(h => char.IsLower(h[0]))) Course(p, kind);
			Scene.Out.WriteLine((keys == null ? Presets[i, 0] : "keys") + " (" + (how.Length == 0 ? "spawned building" : string.Join(", ", how)) + "): " + (keys ?? Presets[i, 2]));
			foreach (string line in Play(p, keys ?? Presets[i, 2], every)) Scene.Out.WriteLine(line);
		}
		foreach (Exception e in PlayerLoop.exceptions) Scene.Out.WriteLine("exception: " + e);
	}
}
