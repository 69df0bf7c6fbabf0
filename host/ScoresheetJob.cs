// Job scoresheet: leaving in the pod or dying shows the ScoreSheet (haul, bank, days, heists, records, legacy bugs, achievements); Next and Back ask for their scenes.
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Scene;

public static class ScoresheetJob
{
	public static MapObjectSpawner Setup(int level, string seed)
	{
		// Builds the heist scene through HackJob.Setup. Then it adds bullet time to the main
		// camera and a toolkit menu linked both ways with the player's toolkit, before Sheet wires
		// the score sheet parts.
		MapObjectSpawner mapo = HackJob.Setup(level, seed, null, null, null, null);
		Camera.main.gameObject.AddComponent<BulletTime>();
		PlayerToolkit toolkit = mapo.PlayerPrefab.playerToolkit;
		toolkit.toolkitMenu = Part<ToolkitMenu>(toolkit, "ToolkitMenu");
		toolkit.toolkitMenu.playerToolkit = toolkit;
		return Sheet(mapo);
	}

	// The heist scene's score sheet, its manager's parts and the pod's exit.
	public static MapObjectSpawner Sheet(MapObjectSpawner mapo)
	{
		PlayerData data = mapo.playerData;
		Scene.Add<SteamManager>("SteamManager");
		Camera cam = Camera.main;
		cam.gameObject.AddComponent<CC_HueSaturationValue>();
		// The manager is taken from the spawner and given the music, programs, camera effects,
		// widescreen bars, menu opener and generators that the rest of this method builds or
		// finds.
		ScoresheetManager s = mapo.scoresheetManager;
		s.musicManager = mapo.levelStarter.musicManager;
		s.activePrograms = data.activePrograms;
		s.baddyPlacementManager = mapo.baddyPlacementManager;
		s.theCanvas = Scene.Add<RectTransform>("ScoresheetCanvas");
		s.theUIOverlay = mapo.goldLabelSystem.transform.parent.gameObject;
		s.LensFX = cam.GetComponent<SENaturalBloomAndDirtyLens>();
		s.bloomFX = cam.GetComponent<Bloom>();
		s.DoubleVision = cam.GetComponent<CC_DoubleVision>();
		s.vignetting = cam.gameObject.AddComponent<Vignetting>();
		s.wideScreen = Scene.Add<WideScreen>("WideScreen");
		s.wideScreen.WS_bottom = Part<Image>(s.wideScreen, "Bottom");
		s.wideScreen.WS_top = Part<Image>(s.wideScreen, "Top");
		s.wideScreen.playerData = data;
		s.mainMenuInstantiater = HubJob.Opener(data);
		s.mainMenuInstantiater.pauseManager = Object.FindObjectOfType<PauseManager>();
		s.mainMenuInstantiater.scoresheetManager = s;
		s.mainMenuInstantiater.levelStarter = mapo.levelStarter;
		s.eventSystem = s.mainMenuInstantiater.eventSystem;
		s.nameGenerator = Scene.Add<NameGenerator>("NameGenerator");
		s.characterGenerator = Scene.Add<CharacterGenerator>("CharacterGenerator");
		s.characterGenerator.playerData = data;
		s.characterGenerator.nameGenerator = s.nameGenerator;
		ScoreSheet sheet = s.scoreSheetPrefab = PlayerLoop.Prefab("ScoreSheet", typeof(ScoreSheet), typeof(CanvasGroup)).GetComponent<ScoreSheet>();
		sheet.thisCanvas = sheet.GetComponent<CanvasGroup>();
		// Each name is both the public ScoreSheet field, set by reflection, and the name of the
		// child Text put in it. Print later labels every text with that name. A name with no such
		// field makes GetField return null, and SetValue then throws.
		foreach (string t in new[] { "HeistComplete", "CharacterName", "PercentComplete", "HeistsCompleteNumber", "DaysRemain", "DaysRemainingText", "BankAmount", "Haul", "XPBonus", "GhostBonus", "AptitudeBonus", "TotalHaul" })
			typeof(ScoreSheet).GetField(t).SetValue(sheet, Part<Text>(sheet, t));
		sheet.DaysRemainingText.text = "DAYS REMAIN";
		sheet.NextButton = Part<Button>(sheet, "Next");
		sheet.NextText = Part<Text>(sheet.NextButton, "Text");
		sheet.NextBGBG = Part<Image>(sheet.NextButton, "BG");
		sheet.BackButton = Part<Button>(sheet, "Back");
		sheet.BackText = Part<Text>(sheet.BackButton, "Text");
		sheet.BackBGBG = Part<Image>(sheet.BackButton, "BG");
		LevelEnder ender = Scene.Add<LevelEnder>("LevelEnder");
		ender.scoresheetManager = s;
		ender.levelStarter = mapo.levelStarter;
		mapo.useUI.ourBlipOut.ourGlitchSize = mapo.useUI.gameObject.AddComponent<GlitchSize>();
		// The pod's sensor gets a trigger box reaching from its base to 6 above it. This box holds
		// the spot 3 above the pod where WalkOut and Leave put the player.
		BoxCollider pod = mapo.levelStarter.Teleporter.ourSensor.gameObject.AddComponent<BoxCollider>();
		pod.isTrigger = true;
		pod.center = new Vector3(0f, 3f, 0f);
		pod.size = new Vector3(4f, 6f, 2f);
		return mapo;
	}

	public static void Loot(SolviLiaCharacterController p)
	{
		// The player is moved onto each Gold in turn, with 3 frames at each so the pickup can
		// happen before the next move.
		foreach (Gold g in Object.FindObjectsOfType<Gold>())
		{
			p.transform.position = g.transform.position;
			PlayerLoop.Frames(3);
		}
	}

	// The pod takes Action only from a player who has left it (TeleporterSensor): put in it, he walks out of its reach, away from the building, and back beside it.
	static void WalkOut(SolviLiaCharacterController p, Transform pod)
	{
		p.transform.position = pod.position + Vector3.up * 3f;
		// Picks the side of the pod nearer the map's edge. size_x * 2 is half the map width when
		// tiles are 4 units wide. For example, with size_x 40 the middle is x 80, so a pod at x 50
		// gives "Left". The player walks that way until more than 6 from the pod, then back until
		// within 3.
		string away = pod.position.x < p.tileMap.size_x * 2f ? "Left" : "Right";
		Walk(HackJob.Key(away), () => Mathf.Abs(p.transform.position.x - pod.position.x) > 6f);
		Walk(HackJob.Key(away == "Left" ? "Right" : "Left"), () => Mathf.Abs(p.transform.position.x - pod.position.x) < 3f);
	}

	static void Walk(KeyCode key, System.Func<bool> done)
	{
		Input.SetKey(key, true);
		Scene.RunUntil(done, 5f);
		Input.SetKey(key, false);
		PlayerLoop.Frames(10);
	}

	public static void Leave(SolviLiaCharacterController p)
	{
		Transform pod = Object.FindObjectOfType<Teleporter>().transform;
		WalkOut(p, pod);
		// After walking back beside the pod, the player is put into it again. WakeUp makes the
		// rigidbody simulate after the direct move. Action is then held for up to 15 seconds,
		// until the manager reports the sheet showing.
		p.transform.position = pod.position + Vector3.up * 3f;
		p.myRigidbody.WakeUp();
		Input.SetKey(HackJob.Key("Action"), true);
		Scene.RunUntil(() => p.mapo.scoresheetManager.scoresheetShowing, 15f);
		Input.SetKey(HackJob.Key("Action"), false);
	}

	// The player terminates himself as the pause menu lets him: Escape, then Terminate Employee chosen with the keys.
	public static ScoreSheet Die()
	{
		// Escape opens the pause menu, and PauseJob.Choose picks the entry by its label. The sheet
		// is then awaited as after leaving in the pod.
		Scene.Press(KeyCode.Escape);
		PauseJob.Choose("Terminate Employee");
		return Sheet();
	}

	public static ScoreSheet Sheet()
	{
		ScoreSheet sheet = null;
		// The assignment inside the lambda keeps the last ScoreSheet found. It is null when none
		// appeared within 10 seconds, a case Run checks. The 2 extra frames let the sheet fill its
		// texts before they are printed.
		Scene.RunUntil(() => (sheet = Object.FindObjectOfType<ScoreSheet>()) != null && sheet.isInUse(), 10f);
		PlayerLoop.Frames(2);
		return sheet;
	}

	public static void Choose(bool back)
	{
		// Back is reached from Next with one Right press. Action then presses whichever button is
		// selected.
		if (back) Scene.Press(HackJob.Key("Right"));
		Scene.Press(HackJob.Key("Action"));
	}

	/// <summary>
	/// Reads one tagged int from the game's save file in the current persistent data folder, as set
	/// by Scene.Begin.
	/// </summary>
	public static int Saved(string tag) { return ES2.Load<int>("SwindleData.txt?tag=" + tag); }

	public static string Print(ScoreSheet s)
	{
		return string.Join(" | ", new[] { s.HeistComplete, s.CharacterName, s.PercentComplete, s.Haul, s.XPBonus, s.GhostBonus, s.AptitudeBonus, s.TotalHaul, s.BankAmount, s.HeistsCompleteNumber, s.DaysRemain, s.DaysRemainingText }.Select(t => t.name + " " + t.text));
	}

	static string Records(PlayerData d)
	{
		return "run " + d.GetCurrentRun() + ", best run " + d.GetBestRun() + " by " + d.GetBestCharacterName() + ", heists " + d.GetTotalHeists() + ", completed " + d.TotalCompletedHeists + ", lifetime heists " + d.LifetimeHeists
			+ ", deaths " + d.Deaths + "; legacy bugs saved " + Saved("LegacyBugCount") + "; achievements stored: " + string.Join(", ", SteamUserStats.stored);
	}

	public static void Run(Options o)
	{
		// The first pass loots all gold, leaves in the pod and presses Next. The second pass
		// builds a fresh scene on the same data folder, dies through the pause menu and presses
		// Back.
		MapObjectSpawner mapo = Setup(o.Level, o.Seed);
		SolviLiaCharacterController p = HackJob.Land(mapo);
		PlayerData data = mapo.playerData;
		Loot(p);
		Scene.Out.WriteLine("heist: haul " + data.GetGoldCount() + " of " + mapo.goldLabelSystem.GetInitialWorth() + ", bank " + data.GetBankCount() + ", days " + data.GetDaysRemaining() + ", run " + data.GetCurrentRun() + ", employee " + data.GetCharacterName() + ", legacy bugs " + (data.activePrograms.allLegacyBugs?.Count ?? 0));
		Leave(p);
		ScoresheetManager s = mapo.scoresheetManager;
		Scene.Out.WriteLine("Action held in the pod: player input " + p.ShouldProcessCharacterInput + ", movement " + p.ShouldProcessCharacterMovement + ", widescreen bars " + s.wideScreen.WS_top.canvasRenderer.GetAlpha() + ", music playing " + s.musicManager.musicPlayer.isPlaying);
		ScoreSheet sheet = Sheet();
		if (sheet == null) Scene.Out.WriteLine("after " + Time.time.ToString("0.0") + "s no score sheet: the pod did not leave, haul " + data.GetGoldCount());
		else
		{
			Scene.Out.WriteLine("after " + Time.time.ToString("0.0") + "s: bars " + s.wideScreen.WS_top.canvasRenderer.GetAlpha() + ", HUD shown " + s.theUIOverlay.activeSelf + ", bloom " + s.bloomFX.bloomIntensity + ", vignetting " + s.vignetting.intensity);
			Scene.Out.WriteLine("sheet: " + Print(sheet));
			PlayerLoop.Frames(2);
			Scene.Out.WriteLine("records: " + Records(data));
			// Taken before Choose, so the message tells whether Next was offered or Action alone
			// asked for the level.
			bool next = sheet.NextButton != null;
			Choose(false);
			Scene.Out.WriteLine((next ? "Next asks for " : "Next is not offered; Action asks for ") + string.Join(", ", Scene.LevelsAsked) + "; saved bank " + Saved("Bank") + ", days " + Saved("DaysRemaining"));
		}

		// Only the engine state is reset. The save written by the first pass stays on disk and is
		// what this second scene's profile starts from.
		Scene.Begin(o.Data);
		mapo = Setup(o.Level, o.Seed);
		HackJob.Land(mapo);
		data = mapo.playerData;
		// Described before dying. The same profile object is described again afterwards, showing
		// the employee it holds then.
		string before = NewCharacterJob.Describe(data);
		string run = data.GetDaysRemaining() + " days left, run " + data.GetCurrentRun();
		sheet = Die();
		Scene.Out.WriteLine("Escape, Terminate Employee with " + run + ": " + Print(sheet));
		Scene.Out.WriteLine("employee " + before + "\n  replaced by " + NewCharacterJob.Describe(data));
		Scene.Out.WriteLine("records: " + Records(data));
		Choose(true);
		Scene.Out.WriteLine("Back asks for " + string.Join(", ", Scene.LevelsAsked) + "; saved days " + Saved("DaysRemaining") + ", heists " + Saved("TotalHeists") + ", employee " + ES2.Load<string>("SwindleData.txt?tag=CharacterName"));
		Scene.Out.WriteLine("exceptions: " + PlayerLoop.exceptions.Count);
	}
}
