// Jobs hack and loot: the player hacks computers, stations and the Basilisk with Action held, and picks up gold shown on the HUD.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Scene;

public static class HackJob
{
	/// <summary>
	/// Puts the object on the InteractiveObject layer with its type, required hack skill and label.
	/// </summary>
	public static void Hackable(HackableObject h, string type, int skill, BasicUILabel label)
	{
		h.gameObject.layer = LayerMask.NameToLayer("InteractiveObject");
		h.ObjectType = type;
		h.SkillLevelRequired = skill;
		h.basicLabel = label;
	}

	// A null count keeps the profile's own.
	public static MapObjectSpawner Setup(int level, string seed, int? heists, int? skill, int? speed, int? aptitude)
	{
		MapObjectSpawner mapo = SpawnJob.Setup(level, seed, heists);
		PlayerData data = mapo.playerData;
		data.SetUpgradeLevel("HackSkill", skill ?? data.GetUpgradeLevel("HackSkill"));
		data.SetUpgradeLevel("HackSpeed", speed ?? data.GetUpgradeLevel("HackSpeed"));
		data.SetUpgradeLevel("HackAptitude", aptitude ?? data.GetUpgradeLevel("HackAptitude"));

		ActivePrograms ap = data.activePrograms;
		ap.goldLabel = mapo.goldLabelSystem;
		ap.alarmManager = mapo.alarmManager;

		BasicUILabel label = PlayerLoop.Prefab("Label", typeof(RectTransform), typeof(BasicUILabel)).GetComponent<BasicUILabel>();
		label.ourTransform = label.GetComponent<RectTransform>();
		label.theImage = label.gameObject.AddComponent<Image>();
		label.theText = Part<Text>(label, "Text");
		// The label's blip is set to destroy rather than deactivate (justDeactivate is false).
		label.ourBlipDestroy = Blip(label);
		label.ourBlipDestroy.justDeactivate = false;

		Computer computer = mapo.Computer;
		// Required skill rises from computer (1) to security station (2) to Basilisk (3).
		Hackable(computer.hackComponent, "computer", 1, label);
		computer.labelPrefab = label;
		computer.ourLight = Part<Light>(computer, "Light");
		SecurityStation station = mapo.SecurityStation;
		Hackable(station.hackComponent, "security", 2, label);
		station.ShutDownAudio = new AudioClip();
		Basilisk b = mapo.DevilsBasilisk;
		Hackable(b.ourHackComponent, "basilisk", 3, label);
		b.Locked_1 = Part<MeshRenderer>(b, "Locked1").gameObject.AddComponent<tk2dSprite>();
		b.Locked_2 = Part<MeshRenderer>(b, "Locked2").gameObject.AddComponent<tk2dSprite>();
		b.Monitor_1 = Part<tk2dSprite>(b, "Monitor1");
		b.Monitor_2 = Part<tk2dSprite>(b, "Monitor2");
		b.hangingLightSprite = Part<tk2dSprite>(b, "HangingLightSprite");
		b.hangingLight = Part<Light>(b, "HangingLight");
		b.safeCol = Color.green;
		// Distinct gives each gold prefab, which several pools may share, the label once.
		foreach (Gold g in mapo.GoldPool.SelectMany(p => p.LevelGoldTypes).Distinct()) g.labelPrefab = label;

		SolviLiaCharacterController player = mapo.PlayerPrefab;
		SpawnJob.Interaction(player, player.mask);
		PlayerProjectiles pp = player.gameObject.AddComponent<PlayerProjectiles>();
		pp.characterController = player;
		pp.ourHealth = player.playerHealth;
		pp.playerToolkit = player.playerToolkit;
		pp.myRigidbody = player.myRigidbody;
		pp.myTransform = player.transform;
		player.playerProjectiles = pp;
		return mapo;
	}

	public static SolviLiaCharacterController Land(MapObjectSpawner mapo)
	{
		SolviLiaCharacterController p = SpawnJob.Land(mapo);
		// Two frames let the landed scene settle before the caller acts on it.
		PlayerLoop.Frames(2);
		return p;
	}

	/// <summary>
	/// Reads the key bound to the action from cInput and parses that name as a KeyCode; a name that
	/// is not a KeyCode makes Enum.Parse throw.
	/// </summary>
	public static KeyCode Key(string action) { return (KeyCode)Enum.Parse(typeof(KeyCode), cInput.GetText(action)); }

	// The player stands behind the way it faces, so that its Sensor (on the facing side) holds the thing.
	public static void Beside(SolviLiaCharacterController p, Component c)
	{
		// With the player facing Left, it is put 1 to the right of the thing and 2 below it;
		// facing Right, 1 to the left.
		p.transform.position = c.transform.position + new Vector3(p.CurrentFacingDirection == CharacterDirection.Left ? 1f : -1f, -2f, 0f);
		p.myRigidbody.velocity = Vector3.zero;
		// Twenty frames let the player come to rest and the sensor pick up the thing.
		PlayerLoop.Frames(20);
	}

	/// <summary>
	/// Holds Action until the object reports hacked or maxSeconds pass. The highlight text is
	/// logged once, since "progress" in the log blocks later entries. Each "&gt; PRESS" bad-sector
	/// prompt is answered by pressing whichever of Up, Down, Left or Right appears quoted in upper
	/// case. If no direction is quoted, First throws. Returns the log followed by the final hacked
	/// flag.
	/// </summary>
	public static string Hack(SolviLiaCharacterController p, HackableObject h, float maxSeconds)
	{
		HighlighterGUI gui = p.mapo.highlighterGUI;
		string seen = "";
		Input.SetKey(Key("Action"), true);
		Scene.RunUntil(() =>
		{
			if (h.beingHacked && gui.HackHighlighterText.text != "" && !seen.Contains("progress")) seen += "highlight '" + gui.HackHighlighterText.text + "', progress; ";
			string s = gui.BadSectorText.text;
			if (gui.BadSectorHackReplacement.enabled && s.StartsWith("> PRESS"))
			{
				// Substring(2) drops the leading "> " from the prompt.
				seen += gui.BadSectorHackReplacement.text + " " + s.Substring(2) + "; ";
				Scene.Press(Key(new[] { "Up", "Down", "Left", "Right" }.First(d => s.Contains("'" + d.ToUpper() + "'"))));
			}
			return h.isHacked;
		}, maxSeconds);
		Input.SetKey(Key("Action"), false);
		PlayerLoop.Frames(2);
		return seen + "hacked " + h.isHacked;
	}

	static string At() { return Time.time.ToString("0.00").PadLeft(6) + "s  "; }

	static string Labels() { return string.Join(", ", Object.FindObjectsOfType<BasicUILabel>().Select(l => l.theText.text)); }

	static void HackComputer(SolviLiaCharacterController p, Computer c)
	{
		PlayerData data = p.playerData;
		// Haul and worth are read before the hack so the log shows the gold count before and
		// after.
		int haul = data.GetGoldCount(), worth = c.GetWorth();
		Beside(p, c);
		Scene.Out.WriteLine(At() + "computer at " + c.transform.position + " worth " + worth + ", alarmed by " + c.InfluencingSecStations.Count + " stations; sensor holds "
			+ string.Join(", ", p.sensor.contents.Select(g => g.name)) + "; " + Hack(p, c.hackComponent, 10f));
		Scene.Out.WriteLine(At() + "labels [" + Labels() + "]; haul " + haul + " -> " + data.GetGoldCount() + ", computer worth " + c.GetWorth() + ", aptitude bonus "
			+ p.objectInteraction.GetHackAptitudeBonus() + ", alarm " + p.mapo.alarmManager.IsAlarmOn());
	}

	static void HackStation(SolviLiaCharacterController p, SecurityStation s)
	{
		AlarmManager alarm = p.mapo.alarmManager;
		Beside(p, s);
		Scene.Out.WriteLine(At() + "station at " + s.transform.position + ": " + Hack(p, s.hackComponent, 10f) + "; station off " + s.beenHacked + ", light " + s.ourLight.color
			+ ", stations hacked " + alarm.HackedSecStations + "/" + alarm.allSecurityStations.Length + ", all off " + alarm.AllSecStationsDisabled + ", alarm " + alarm.IsAlarmOn());
	}

	public static void Run(Options o)
	{
		Func<int, bool> upgrade = n => n >= 0 && n <= 3;
		int level = o.LevelOr(4), speed = o.Int("speed", 3, upgrade, "an upgrade level 0-3"), aptitude = o.Int("aptitude", 1, upgrade, "an upgrade level 0-3");
		MapObjectSpawner mapo = Setup(level, o.Seed, 20, 3, speed, aptitude);
		SolviLiaCharacterController p = Land(mapo);
		Scene.Out.WriteLine(At() + "level " + level + ": " + SpawnJob.Counts());
		// Picks the computer with the fewest influencing stations.
		Computer c = Object.FindObjectsOfType<Computer>().OrderBy(x => x.InfluencingSecStations.Count).FirstOrDefault();
		if (MeleeJob.Found(c, "computer"))
		{
			// A computer with no stations is hacked at once; otherwise its stations are hacked
			// first, and the computer last if still unhacked.
			if (c.InfluencingSecStations.Count == 0) HackComputer(p, c);
			// With no influencing stations, DefaultIfEmpty substitutes the building's first
			// station found.
			foreach (SecurityStation s in c.InfluencingSecStations.DefaultIfEmpty(Object.FindObjectOfType<SecurityStation>()).Where(s => MeleeJob.Found(s, "security station")).ToArray()) HackStation(p, s);
			if (!c.beenHacked) HackComputer(p, c);
		}

		// Second part: a fresh level-5 building with the steam purge upgrade for the Basilisk
		// trial.
		Scene.Begin(o.Data);
		mapo = Setup(5, o.Seed, 20, 3, speed, aptitude);
		mapo.playerData.SetUpgradeLevel("TeleporterSteamPurge", 1);
		p = Land(mapo);
		Basilisk b = Object.FindObjectOfType<Basilisk>();
		Scene.Out.WriteLine(At() + "level 5: " + SpawnJob.Counts());
		// All stations but one are hacked, so the first Basilisk hack happens with one station
		// still on; that station is hacked next, then the Basilisk is tried again.
		foreach (SecurityStation s in Object.FindObjectsOfType<SecurityStation>().Skip(1)) HackStation(p, s);
		Beside(p, b);
		Scene.Out.WriteLine(At() + "Basilisk with a station on: " + Hack(p, b.ourHackComponent, 10f) + "; labels [" + Labels() + "], possessed " + mapo.alarmManager.HasBasiliskInPosession);
		HackStation(p, Object.FindObjectsOfType<SecurityStation>().First());
		PlayerLoop.Seconds(2f);
		Beside(p, b);
		Scene.Out.WriteLine(At() + "Basilisk unlocked " + !b.Locked_1.renderer.enabled + ": " + Hack(p, b.ourHackComponent, 10f) + "; possessed " + mapo.alarmManager.HasBasiliskInPosession
			+ ", purge steam " + Object.FindObjectOfType<Teleporter>().SteamPurgeFX.activeSelf);
	}
}

public static class LootJob
{
	public static string Hud(ActivePrograms ap)
	{
		// Thirty-two frames let the HUD texts update before they are read; newlines are escaped so
		// the six fields fit one line.
		PlayerLoop.Frames(32);
		return string.Join(" | ", new[] { ap.HaulText, ap.BankText, ap.ToolText, ap.buildingDataUI, ap.SecStationsRemainingText, ap.bugInfo }.Select(t => t.text.Replace("\n", "\\n")));
	}

	public static void Run(Options o)
	{
		// Hack skill 1 with speed and aptitude 0; heists come from the option, or 20.
		MapObjectSpawner mapo = HackJob.Setup(o.LevelOr(1), o.Seed, o.Number("heists") ?? 20, 1, 0, 0);
		PlayerData data = mapo.playerData;
		data.SetUpgradeLevel("Goggles_CashRemaining", 1);
		SolviLiaCharacterController p = HackJob.Land(mapo);
		GoldLabel worth = mapo.goldLabelSystem;
		ActivePrograms ap = data.activePrograms;
		Scene.Out.WriteLine("level worth " + worth.GetInitialWorth() + ", cash left " + worth.GetCashAvailable() + "; name over the player: " + mapo.playerNameUI.playerNameText.text.Replace("\n", " ") + "; HUD: " + Hud(ap));
		// The three leftmost gold pieces, each reached by putting the player on it, followed by
		// three frames for the pickup to register.
		foreach (Gold g in Object.FindObjectsOfType<Gold>().OrderBy(g => g.transform.position.x).Take(3))
		{
			SpawnJob.Put(p, g.transform.position);
			PlayerLoop.Frames(3);
			Scene.Out.WriteLine("gold worth " + g.GetWorth() + " at " + g.transform.position + ": picked up " + g.pickedUp + ", label " + string.Join(",", Object.FindObjectsOfType<BasicUILabel>().Select(l => l.theText.text))
				+ ", cash pickup pitch now " + p.playerToolkit.GoldCounter.ToString("0.0") + ", haul " + data.GetGoldCount() + ", cash left " + worth.GetCashAvailable());
		}
		Scene.Out.WriteLine("HUD: " + Hud(ap));
	}
}
