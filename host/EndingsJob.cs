// The endings job: the Basilisk switching on, the failed ending, the teleporter cutscenes, fireworks, the final report and the credits.
using System.Collections.Generic;
using System.Linq;
using Thinksquirrel.Utilities;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the ending scenes one after another, each in a scene begun afresh with Scene.Begin on the
/// same data, and writes what each one shows. The Setup methods build only the objects each scene's
/// component reads: camera, lights, sprites, texts, audio and prefabs. Run seeds Random from the
/// seed string, then for each scene either waits on a condition with a time limit or steps a fixed
/// number of frames, and reports state along with any levels requested through Scene.LevelsAsked.
/// Before the final report, SaveRun writes the chosen heists, deaths and teleporter level into the
/// saved profile.
/// </summary>
public static class EndingsJob
{
	static Camera MainCamera()
	{
		Camera cam = Scene.Add<Camera>("Main Camera");
		// The tag is what lets Camera.main return this camera.
		cam.gameObject.tag = "MainCamera";
		return cam;
	}

	/// <summary>
	/// Adds the component plus an AudioSource on the same object.
	/// </summary>
	static T Sounding<T>(string name) where T : Component
	{
		T c = Scene.Add<T>(name);
		c.gameObject.AddComponent<AudioSource>();
		return c;
	}

	public static AISwitchOnScene SetupSwitchOn()
	{
		Scene.Add<InputManager>("InputManager");
		AISwitchOnScene s = Scene.Add<AISwitchOnScene>("AISwitchOnScene");
		s.bloom = MainCamera().gameObject.AddComponent<Bloom>();
		s.bloom.flareRotation = 45f;
		// Three lights start disabled at intensity 0; only the first two passes add a background
		// light and sprite, giving two of each.
		for (int i = 0; i < 3; i++)
		{
			Light l = Sounding<Light>("Light " + i);
			l.enabled = false;
			l.intensity = 0f;
			s.lights.Add(l);
			if (i < 2) s.bgLights.Add(Scene.Add<Light>("BG Light " + i));
			if (i < 2) s.bgRenderers.Add(Scene.Add<tk2dSprite>("BG " + i));
		}
		s.Jewel = new GameObject("Jewel");
		// The jewel starts hidden; Run reports whether the scene showed it.
		s.Jewel.SetActive(false);
		s.CanvasBars = Scene.Add<AudioSource>("Bars").transform;
		s.CanvasBars.localPosition = new Vector3(-3f, 0f, 0f);
		s.BasiliskAnim = Scene.Add<SkeletonAnimation>("Basilisk");
		s.AI_on_audio = s.gameObject.AddComponent<AudioSource>();
		s.theText = Scene.Add<Text>("Text");
		return s;
	}

	public static FailAIScene SetupFail()
	{
		FailAIScene s = Scene.Add<FailAIScene>("FailAIScene");
		s.theAudioController = PlayerLoop.Prefab("AudioController", typeof(AudioController));
		s.barsCanvas = Sounding<Canvas>("Bars");
		s.blackoutCanvas = Scene.Add<CanvasGroup>("Blackout");
		// Starts clear; Run waits until it is above 0.999.
		s.blackoutCanvas.alpha = 0f;
		for (int i = 0; i < 2; i++) s.NeeNaws.Add(Scene.Add<AudioSource>("Siren " + i));
		s.theText = Scene.Add<Text>("Text");
		return s;
	}

	public static TeleporterCU SetupTeleporterCU()
	{
		MainCamera().gameObject.AddComponent<CameraShake>();
		TeleporterCU cu = Scene.Add<TeleporterCU>("TeleporterCU");
		cu.teleporter = new GameObject("Teleporter").transform;
		// Starts tilted 10 degrees; Run records the tilt range over 120 frames.
		cu.teleporter.localEulerAngles = new Vector3(0f, 0f, 10f);
		return cu;
	}

	public static stolenBasiliskTeleporter SetupStolenTeleporter(float distance)
	{
		stolenBasiliskTeleporter t = Scene.Add<stolenBasiliskTeleporter>("Teleporter");
		t.theAirship = new GameObject("Airship").transform;
		// The airship is a new object at the origin and the teleporter starts distance along x,
		// moving at -100 with no gravity, so at 600 it closes in about 6 s at that speed.
		t.transform.position = new Vector3(distance, 0f, 0f);
		Rigidbody rb = t.gameObject.AddComponent<Rigidbody>();
		rb.useGravity = false;
		rb.velocity = new Vector3(-100f, 0f, 0f);
		t.boostFX = Scene.Add<ParticleSystem>("BoostFX", t.transform);
		return t;
	}

	public static FireworkSpawner SetupFireworks()
	{
		FireworkSpawner f = Scene.Add<FireworkSpawner>("Fireworks");
		f.transform.position = new Vector3(0f, 40f, 100f);
		for (int i = 0; i < 3; i++) f.fireworks.Add(Scene.Add<ParticleSystem>("Firework " + i));
		return f;
	}

	/// <summary>
	/// A null argument keeps the loaded value, so SaveRun(null, 3, null) changes only Deaths.
	/// </summary>
	public static void SaveRun(int? heists, int? deaths, int? teleporter)
	{
		PlayerData pd = Scene.Add<PlayerData>("Run");
		pd.Load();
		pd.TotalHeists = heists ?? pd.TotalHeists;
		pd.Deaths = deaths ?? pd.Deaths;
		pd.SetUpgradeLevel("Teleporter", teleporter ?? pd.GetUpgradeLevel("Teleporter"));
		pd.Save();
		Object.Destroy(pd.gameObject);
		// The temporary PlayerData is destroyed and a frame run so it is gone before
		// SetupFinalReport adds another.
		PlayerLoop.Frame();
	}

	public static FinalReport SetupFinalReport(int? heists, int? deaths, int? teleporter)
	{
		SaveRun(heists, deaths, teleporter);
		Scene.Add<InputManager>("InputManager");
		Scene.Add<SteamManager>("SteamManager");
		PlayerData pd = Scene.Add<PlayerData>("PlayerData");
		pd.achievementManager = pd.gameObject.AddComponent<AchievementManager>();
		FinalReport r = Scene.Add<FinalReport>("FinalReport");
		r.playerData = pd;
		r.DataText = Scene.Add<Text>("DataText");
		r.theCanvasGroup = Scene.Add<CanvasGroup>("Report");
		return r;
	}

	public static string TypeFinalReport(FinalReport r)
	{
		// Waits up to 60 s for the text to reach its rank line, then 0.2 s more.
		Scene.RunUntil(() => r.DataText.text.Contains("RANK: "), 60f);
		PlayerLoop.Seconds(0.2f);
		return r.DataText.text;
	}

	public static string Achieved()
	{
		return string.Join(", ", SteamManager.StatsAndAchievements.Achievements.Where(a => a.m_bAchieved).Select(a => a.m_strAchievementID));
	}

	public static CreditsSpawner SetupCredits(float musicSeconds)
	{
		Scene.Add<InputManager>("InputManager");
		CreditsSpawner c = Scene.Add<CreditsSpawner>("CreditsSpawner");
		c.musicPlayer = c.gameObject.AddComponent<AudioSource>();
		// musicSeconds times 100 mono samples at 100 Hz, so 16 gives a 1600-sample clip 16 s long.
		c.musicPlayer.clip = AudioClip.Create("Credits", (int)(musicSeconds * 100), 1, 100, false);
		c.CreditsDelay = 1f;
		c.specialColour = new Color(1f, 0.8f, 0.2f, 1f);
		c.parentCanvas = Scene.Add<Canvas>("Canvas").transform;
		c.clockHand1 = Scene.Add<SimpleRotate>("Hand 1");
		c.clockHand2 = Scene.Add<SimpleRotate>("Hand 2");
		c.clockHand2.speed = 12f;
		// Two credit groups whose first lines, "CREDITS" and "THANKS", lead each list.
		foreach (string[] lines in new[] { new[] { "CREDITS", "Design and code", "Art and animation" }, new[] { "THANKS", "Thank you for playing" } })
			c.allCredits.Add(new CreditsGroup { theCredits = lines.ToList() });
		GameObject label = PlayerLoop.Prefab("CreditsLabel", typeof(CreditsLabel));
		c.creditsLabel = label.GetComponent<CreditsLabel>();
		c.creditsLabel.movementSpeed = 60f;
		c.creditsLabel.bg = Scene.Add<Image>("Bg", label.transform);
		c.creditsLabel.theText = Scene.Add<Text>("Text", label.transform);
		return c;
	}

	static string Asked() { return Scene.LevelsAsked.Count == 0 ? "none" : string.Join(", ", Scene.LevelsAsked) + " at " + Time.time.ToString("0.0") + " s"; }

	public static void Run(Options o)
	{
		// Each option left unset yields null, so SaveRun keeps the profile's own value.
		int? heists = o.Number("heists"), deaths = o.Number("deaths"), teleporter = o.Number("teleporter");
		int seed = 0;
		// A rolling hash of the seed string that wraps on overflow: "ab" gives 97 × 31 + 98 =
		// 3105.
		foreach (char ch in o.Seed) seed = seed * 31 + ch;
		Random.seed = seed;
		var w = Scene.Out;

		Scene.Begin(o.Data);
		AISwitchOnScene on = SetupSwitchOn();
		Camera cam = Camera.main;
		Scene.RunUntil(() => Scene.LevelsAsked.Count > 0, 60f);
		w.WriteLine("== The Basilisk switches on");
		w.WriteLine("lights on: " + string.Join(" ", on.lights.Select(l => l.enabled)) + ", last light " + on.lights[2].intensity.ToString("0.00") + ", background lights " + on.bgLights[0].intensity + ", jewel shown: " + on.Jewel.activeSelf);
		w.WriteLine("Basilisk animation: " + on.BasiliskAnim.state.GetCurrent(0).animation.Name + ", camera at " + cam.transform.position + ", bloom " + on.bloom.bloomIntensity.ToString("0.00") + ", bars x " + on.CanvasBars.localPosition.x.ToString("0.00"));
		w.WriteLine(on.theText.text);
		w.WriteLine("level asked: " + Asked());

		Scene.Begin(o.Data);
		FailAIScene fail = SetupFail();
		Scene.RunUntil(() => fail.blackoutCanvas.alpha > 0.999f, 60f);
		w.WriteLine("== The Basilisk switched on by the guards (failed)");
		w.WriteLine(fail.theText.text);
		w.WriteLine("faded to black at " + Time.time.ToString("0.0") + " s, sirens at " + fail.NeeNaws[0].volume.ToString("0.000") + "; level asked: " + Asked());

		Scene.Begin(o.Data);
		TeleporterCU cu = SetupTeleporterCU();
		var tilts = new List<float>();
		float shake = 0f;
		// Over 120 frames, records each rounded tilt and the largest camera offset from its
		// parent.
		for (int i = 0; i < 120; i++)
		{
			PlayerLoop.Frame();
			tilts.Add(Mathf.Round(cu.teleporter.localEulerAngles.z));
			shake = Mathf.Max(shake, Camera.main.transform.localPosition.magnitude);
		}
		w.WriteLine("== Teleporter close-up");
		w.WriteLine("pod tilt over 2 s: " + tilts.Min() + " to " + tilts.Max() + " degrees, camera shaken up to " + shake.ToString("0.000") + "; level asked: " + Asked());

		Scene.Begin(o.Data);
		stolenBasiliskTeleporter t = SetupStolenTeleporter(600f);
		ParticleSystem boost = t.boostFX;
		// Unity's null check is true once the teleporter has been destroyed.
		Scene.RunUntil(() => t == null, 60f);
		w.WriteLine("== The stolen Basilisk's teleporter");
		w.WriteLine("reached the airship at " + Time.time.ToString("0.0") + " s: boost emitting " + boost.enableEmission + ", boost left at " + boost.transform.position + " (parent " + (boost.transform.parent == null ? "none" : boost.transform.parent.name) + ")");

		Scene.Begin(o.Data);
		FireworkSpawner f = SetupFireworks();
		w.WriteLine("== Fireworks");
		int[] counts = new int[3];
		for (int i = 0; i < 600; i++)
		{
			PlayerLoop.Frame();
			for (int k = 0; k < 3; k++)
				if (f.fireworks[k].particleCount > counts[k]) w.WriteLine(Time.time.ToString("0.00") + " s: " + f.fireworks[k].name + " bursts " + (f.fireworks[k].particleCount - counts[k]) + " at " + f.fireworks[k].transform.localPosition);
			for (int k = 0; k < 3; k++) counts[k] = f.fireworks[k].particleCount;
		}

		Scene.Begin(o.Data);
		FinalReport r = SetupFinalReport(heists, deaths, teleporter);
		w.WriteLine("== Final report");
		w.WriteLine(TypeFinalReport(r));
		w.WriteLine("achievements: " + Achieved());
		// Space is pressed before the saved best days and reset run are read back.
		Scene.Press(KeyCode.Space);
		w.WriteLine("saved: best total days " + r.playerData.BestTotalDays + ", run reset to " + r.playerData.GetTotalHeists() + " heists and " + r.playerData.GetDaysRemaining() + " days; level asked: " + Asked());

		Scene.Begin(o.Data);
		CreditsSpawner c = SetupCredits(16f);
		Transform canvas = c.parentCanvas;
		CreditsLabel[] labels = null;
		// Until a level is asked, each check re-reads the canvas's labels, so labels holds those
		// seen on the last check before the scene moved on.
		Scene.RunUntil(() => { if (Scene.LevelsAsked.Count > 0) return true; labels = canvas.GetComponentsInChildren<CreditsLabel>(); return false; }, 120f);
		w.WriteLine("== Credits");
		foreach (CreditsLabel l in labels)
			w.WriteLine(l.theText.text + " (y " + l.transform.localPosition.y.ToString("0") + (l.bg.color == c.specialColour ? ", heading" : "") + ")");
		w.WriteLine("clock hands slowed to " + c.clockHand1.speed.ToString("0.000") + " and " + c.clockHand2.speed.ToString("0.000") + "; level asked: " + Asked());
	}
}
