// Jobs hub, hackstation, levelselect and pause: the airship hub with its player, stations and overlays, and the pause menu in a heist.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the airship hub by hand, loads the profile into it and drives the player by setting keys
/// and running frames, writing what the hub shows to Scene.Out at each step. The hack station,
/// level select and pause jobs below reuse its Data, PlayerPrefab, Opener, Setup, Loaded, Hold,
/// WalkTo and At helpers.
/// </summary>
public static class HubJob
{
	/// <summary>
	/// Setup makes one label, nubbin, nubbin text and background per entry, in this order, so the
	/// four lists on LevelSelectDisplay stay index-aligned with this array.
	/// </summary>
	public static string[] Districts = { "SLUMS", "WAREHOUSES", "NEW BELGRAVIA", "CASINO TOWN", "BANKS", "POLICE DISTRICT" };

	/// <summary>
	/// Shared base for both the hub and the heist. It asks for the level, then builds the input
	/// manager, the main camera with its effects, the system data, the player data and a floor. It
	/// returns the player data for the caller to wire further.
	/// </summary>
	public static PlayerData Data(string level)
	{
		Application.LoadLevel(level);
		// Emptied straight after this setup's own LoadLevel call, so the "level asked" lists the
		// jobs print later start from nothing at the end of setup.
		Scene.LevelsAsked.Clear();
		Scene.Add<InputManager>("0 InputManager");
		Camera cam = Scene.Add<Camera>("Main Camera");
		// The "MainCamera" tag is what lets Camera.main find this camera, which HubJob.Setup and
		// PauseJob.Setup rely on.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 4f, -40f);
		cam.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		cam.gameObject.AddComponent<CameraManager>();
		// Both effect components are attached and referenced before TitleJob.Store receives the
		// settings.
		SystemDataSettings settings = cam.gameObject.AddComponent<SystemDataSettings>();
		settings.bloomFX = cam.gameObject.AddComponent<Bloom>();
		settings.lensEffects = cam.gameObject.AddComponent<SENaturalBloomAndDirtyLens>();
		SystemData systemData = TitleJob.Store(settings);
		PlayerData playerData = Scene.Add<PlayerData>("_PlayerData");
		playerData.systemData = systemData;
		// The floor is 80 wide and centred at y -0.5 with height 1, so its top surface is at y 0
		// and it spans x -40 to 40, under both zones at x 0 and x -12.
		BoxCollider floor = Scene.Add<BoxCollider>("Floor");
		floor.transform.position = new Vector3(0f, -0.5f, 0f);
		floor.size = new Vector3(80f, 1f, 4f);
		return playerData;
	}

	/// <summary>
	/// Assembles the player from components and cross-wires every reference by hand. Each
	/// controller gets the same rigidbody, transform, input controller and character controller, so
	/// adding or swapping a component type means updating these assignments too.
	/// </summary>
	public static SolviLiaCharacterController PlayerPrefab()
	{
		GameObject go = PlayerLoop.Prefab("Player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(SolviLiaCharacterController), typeof(PlayerInputControler), typeof(PlayerMoveControler),
			typeof(PlayerAirControler), typeof(PlayerJumpControler), typeof(PlayerFallController), typeof(PlayerWallJumpControler), typeof(PlayerToolkit), typeof(PlayerHealth), typeof(Goggles), typeof(PlayerCameraCommunicator), typeof(Flashlight));
		go.tag = "Player";
		go.layer = LayerMask.NameToLayer("Player");
		CapsuleCollider capsule = go.GetComponent<CapsuleCollider>();
		// With centre 1.7 and height 3.4, the capsule runs from y 0 to y 3.4, so a player placed
		// at y 0 stands on the floor's top face.
		capsule.center = new Vector3(0f, 1.7f, 0f);
		capsule.radius = 0.6f;
		capsule.height = 3.4f;
		Rigidbody rb = go.rigidbody;
		SkeletonAnimation body = Scene.Add<SkeletonAnimation>("Body", go.transform);
		GroundHugger hugger = body.gameObject.AddComponent<GroundHugger>();
		var p = go.GetComponent<SolviLiaCharacterController>();
		var input = go.GetComponent<PlayerInputControler>();
		var move = go.GetComponent<PlayerMoveControler>();
		var air = go.GetComponent<PlayerAirControler>();
		var jump = go.GetComponent<PlayerJumpControler>();
		var fall = go.GetComponent<PlayerFallController>();
		var wall = go.GetComponent<PlayerWallJumpControler>();
		var toolkit = go.GetComponent<PlayerToolkit>();
		var health = go.GetComponent<PlayerHealth>();
		var goggles = go.GetComponent<Goggles>();
		var cam = go.GetComponent<PlayerCameraCommunicator>();
		p.underPlayerControl = true;
		// The mask holds only the Default layer. The player object itself is on the Player layer,
		// so it lies outside this mask, and the ground hugger reacts to the same mask further
		// down.
		p.mask = LayerMask.GetMask("Default");
		p.myRigidbody = move.myRigidbody = air.myRigidbody = jump.myRigidbody = hugger.myRigidbody = rb;
		p.myTransform = jump.myTransform = fall.myTransform = toolkit.myTransform = hugger.myTransform = go.transform;
		p.bodyRoot = hugger.helper = body.transform;
		p.inputControler = move.inputControler = air.inputControler = jump.inputControler = wall.inputControler = input;
		input.characterControler = jump.characterControler = wall.characterControler = p;
		move.characterController = air.characterController = fall.characterController = toolkit.characterController = health.characterController = hugger.characterController = cam.characterController = p;
		go.GetComponent<Flashlight>().characterController = p;
		p.moveControler = move;
		p.airControler = air;
		p.jumpControler = wall.jumpController = jump;
		p.wallJumpControler = wall;
		move.wallJumpController = wall;
		p.playerToolkit = goggles.toolkit = cam.toolkit = toolkit;
		p.groundHugger = move.groundHugger = health.groundHugger = hugger;
		hugger.reactTo = p.mask;
		jump.fallController = fall;
		p.playerHealth = health;
		fall.ourHealth = goggles.ourHealth = health;
		toolkit.goggles = health.goggles = goggles;
		cam.flashlight = go.GetComponent<Flashlight>();
		goggles.anim = health.ourAnimation = body;
		// CashFX and TerminateFX come from separate prefabs, while DeathFX and DeathSteam are
		// created as children of the player's transform and move with it.
		health.CashFX = PlayerLoop.Prefab("CashFX", typeof(ParticleSystem));
		health.terminateFX = PlayerLoop.Prefab("TerminateFX", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		health.DeathFX = Scene.Add<ParticleSystem>("DeathFX", go.transform);
		health.DeathSteam = Scene.Add<ParticleSystem>("DeathSteam", go.transform);
		return p;
	}

	/// <summary>
	/// Creates the main-menu instantiator with the title menu prefab, the system data, a fresh
	/// EventSystem and a menu canvas. HubJob.Setup adds the hub manager to it, and PauseJob.Setup
	/// adds the pause and scoresheet managers. The hack station and level select displays share
	/// this EventSystem.
	/// </summary>
	public static InstantiateMainMenu Opener(PlayerData playerData)
	{
		InstantiateMainMenu opener = Scene.Add<InstantiateMainMenu>("_MainMenu");
		opener.mainMenuPrefab = TitleJob.MenuPrefab();
		opener.systemData = playerData.systemData;
		opener.eventSystem = Scene.Add<EventSystem>("EventSystem");
		opener.playerData = playerData;
		opener.parentCanvas = Scene.Add<Canvas>("MenuCanvas");
		return opener;
	}

	/// <summary>
	/// Makes a hold-to-activate trigger as a child of the object it tells. Its world position is
	/// then set, so the zone lands at the given x whatever the parent's position. The 3 x 3 x 2 box
	/// centred at y 1.5 spans y 0 to 3 and x - 1.5 to x + 1.5, so the standing capsule overlaps it
	/// when close enough.
	/// </summary>
	public static HoldToActivate Zone(string name, GameObject tell, HubManager hub, float x, string text)
	{
		HoldToActivate zone = Scene.Add<HoldToActivate>(name, tell.transform);
		zone.transform.position = new Vector3(x, 1.5f, 0f);
		BoxCollider box = zone.gameObject.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(3f, 3f, 2f);
		zone.ourCanvasGroup = zone.gameObject.AddComponent<CanvasGroup>();
		zone.ProgressBar = Scene.Add<Image>("Progress", zone.transform);
		zone.ourText = Scene.Add<Text>("Hint", zone.transform);
		zone.ourText.text = text;
		zone.keyHint = true;
		zone.hubManager = hub;
		zone.ObjectToTell = tell;
		return zone;
	}

	/// <summary>
	/// The object is deactivated before the component is added, so Unity does not run the
	/// component's Awake until the caller has filled its fields and activates the object. The hack
	/// station and level select screens are left inactive here.
	/// </summary>
	static T Screen<T>(string name, out GameObject ui) where T : Component
	{
		ui = new GameObject(name);
		ui.SetActive(false);
		return ui.AddComponent<T>();
	}

	/// <summary>
	/// Builds the whole hub on top of Data("Hub_01"): the hub manager with the camera effects, the
	/// days counter and credits canvas, the radio, the spawner with the player prefab, the menu
	/// opener, the hack station with its screen, and the level-select door with its screen.
	/// </summary>
	public static HubManager Setup()
	{
		PlayerData playerData = Data("Hub_01");
		Camera cam = Camera.main;
		HubManager hub = Scene.Add<HubManager>("HubManager");
		hub.playerData = playerData;
		playerData.activePrograms = Scene.Add<ActivePrograms>("ActivePrograms");
		playerData.activePrograms.playerData = playerData;
		hub.hubAmbient = new Color(0.35f, 0.3f, 0.25f, 1f);
		hub.MainCamBloom = cam.GetComponent<Bloom>();
		hub.MainCamGlitch = cam.gameObject.AddComponent<GlitchEffect>();
		hub.MainCamGlitch.enabled = false;
		hub.tvEffect = cam.gameObject.AddComponent<CC_AnalogTV>();
		hub.tvEffect.shader = Shader.Find("Colorful/Analog TV");
		Canvas canvas = Scene.Add<Canvas>("Canvas");
		HubDaysRemainingCounter days = Scene.Add<HubDaysRemainingCounter>("DaysRemaining", canvas.transform);
		days.theLabel = days.gameObject.AddComponent<Text>();
		days.playerData = playerData;
		hub.DaysRemainingObject = days.transform;
		Credits credits = Scene.Add<Credits>("Credits", canvas.transform);
		credits.canvasGroup = credits.gameObject.AddComponent<CanvasGroup>();
		credits.canvasGroup.alpha = 0f;
		credits.Jobs_text = Scene.Add<Text>("Jobs", credits.transform);
		credits.Humans_text = Scene.Add<Text>("Humans", credits.transform);
		credits.JobTitles.AddRange(new[] { "CODE", "ART" });
		credits.Humans.AddRange(new[] { "The Programmer", "The Artist" });
		credits.playerData = playerData;
		hub.credits = credits;
		HubMusicPlayer radio = Scene.Add<HubMusicPlayer>("Radio");
		radio.musicPlayer = radio.gameObject.AddComponent<AudioSource>();
		radio.radioStatic = Scene.Add<AudioSource>("Static", radio.transform);
		// The clip has 2 × 44100 samples at 44100 Hz on one channel, so its length is 2 seconds,
		// which Run prints.
		radio.radioStatic.clip = AudioClip.Create("RadioStatic", 2 * 44100, 1, 44100, false);

		HubSpawner spawner = Screen<HubSpawner>("HubSpawner", out GameObject spawnerObject);
		spawner.AudioControllerPrefab = PlayerLoop.Prefab("AudioController", typeof(AudioController));
		spawner.Player = PlayerPrefab();
		spawner.StartAt = Scene.Add<Transform>("StartAt");
		spawner.playerdata = playerData;
		// Activated only after its prefab, start point and player data are set, so the spawner's
		// Awake sees them.
		spawnerObject.SetActive(true);
		// The spawner, hub and credits objects are put on the post-load list here, before Loaded
		// calls playerData.Load.
		playerData.ToTellPostLoad.AddRange(new[] { spawnerObject, hub.gameObject, credits.gameObject });

		InstantiateMainMenu opener = Opener(playerData);
		opener.hubManager = hub;

		HackStation station = Scene.Add<HackStation>("HackStation");
		station.hubManager = hub;
		station.playerData = playerData;
		station.graphicRenderer = Scene.Add<MeshRenderer>("Graphic", station.transform);
		// The hack zone sits at x 0, and its hint reads "BUY MORE TIME".
		station.ourHoldToActivate = Zone("HackZone", station.gameObject, hub, 0f, "BUY MORE TIME");
		HackStationDisplay hack = Screen<HackStationDisplay>("HackStationUI", out station.ourUI);
		hack.playerData = playerData;
		hack.hubManager = hub;
		hack.hackStation = station;
		hack.eventSystem = opener.eventSystem;
		hack.StartButton = Scene.Add<Button>("Start", station.ourUI.transform);
		hack.StartText = Scene.Add<Text>("Text", hack.StartButton.transform);
		hack.BackButton = Scene.Add<Button>("Back", station.ourUI.transform);
		hack.BackText = Scene.Add<Text>("Text", hack.BackButton.transform);
		hack.BankFunds = Scene.Add<Text>("Bank", station.ourUI.transform);
		hack.DaysRemainingText = Scene.Add<Text>("Days", station.ourUI.transform);
		hack.HackCostText = Scene.Add<Text>("Cost", station.ourUI.transform);
		hack.NotEnoughFunds = Scene.Add<CanvasGroup>("NotEnoughFunds", station.ourUI.transform);

		LevelSelectDoor door = Scene.Add<LevelSelectDoor>("LevelSelectDoor");
		// The door zone sits at x -12, twelve units left of the hack zone. Run and LevelSelectJob
		// find it again by the name "DoorZone".
		Zone("DoorZone", door.gameObject, hub, -12f, "CHOOSE A DISTRICT");
		LevelSelectDisplay select = Screen<LevelSelectDisplay>("LevelSelectUI", out door.LevelSelectUI);
		Transform ui = door.LevelSelectUI.transform;
		door.LevelSelectUI.AddComponent<AudioSource>();
		select.playerData = playerData;
		select.door = door;
		select.hubManager = hub;
		select.eventSystem = opener.eventSystem;
		select.mainMenuInstantiater = opener;
		// Each district gets its label plus three children. The label text is also the child
		// object's name.
		foreach (string district in Districts)
		{
			Text label = Scene.Add<Text>(district, ui);
			label.text = district;
			select.levels.Add(label);
			select.nubbins.Add(Scene.Add<Image>("Nubbin", label.transform));
			select.nubbinTexts.Add(Scene.Add<Text>("NubbinText", label.transform));
			select.levelTextBGs.Add(Scene.Add<Image>("BG", label.transform));
		}
		select.offNubbinColour = Color.grey;
		select.MainLevelIdentifier = Scene.Add<Text>("District", ui);
		select.StartButton = Scene.Add<Button>("Start", ui);
		select.StartText = Scene.Add<Text>("Text", select.StartButton.transform);
		select.StartBGBG = Scene.Add<Image>("BG", select.StartButton.transform);
		select.BackButton = Scene.Add<Button>("Back", ui);
		select.BackText = Scene.Add<Text>("Text", select.BackButton.transform);
		select.BackBGBG = Scene.Add<Image>("BG", select.BackButton.transform);
		select.DescriptionText = Scene.Add<Text>("Description", ui);
		select.ourScrollRect = Scene.Add<ScrollRect>("Map", ui);
		select.MapImage = Scene.Add<Image>("MapImage", select.ourScrollRect.transform);
		select.MapImageDefaultColour = Color.white;
		select.MapImageLockedColour = Color.red;
		return hub;
	}

	/// <summary>
	/// Runs one frame, loads the profile, then runs two more frames for the spawn to take effect.
	/// It relies on the spawned player being named exactly "Player".
	/// </summary>
	public static SolviLiaCharacterController Loaded(HubManager hub)
	{
		PlayerLoop.Frame();
		hub.playerData.Load();
		PlayerLoop.Frames(2);
		return GameObject.Find("Player").GetComponent<SolviLiaCharacterController>();
	}

	/// <summary>
	/// Presses the key for the given time, then releases it and runs two frames so the release is
	/// seen before the caller reads any state.
	/// </summary>
	public static void Hold(KeyCode key, float seconds)
	{
		Input.SetKey(key, true);
		PlayerLoop.Seconds(seconds);
		Input.SetKey(key, false);
		PlayerLoop.Frames(2);
	}

	/// <summary>
	/// Walks left with A when the zone lies left of the player, otherwise right with D. For
	/// example, from x 0 to the door zone at x -12 it holds A. It stops when the zone's canvas
	/// starts to show or after 10 seconds, then runs 30 frames to let the player settle.
	/// </summary>
	public static void WalkTo(SolviLiaCharacterController player, HoldToActivate zone)
	{
		KeyCode key = zone.transform.position.x < player.transform.position.x ? KeyCode.A : KeyCode.D;
		Input.SetKey(key, true);
		Scene.RunUntil(() => zone.ourCanvasGroup.alpha > 0f, 10f);
		Input.SetKey(key, false);
		PlayerLoop.Frames(30);
	}

	/// <summary>
	/// Formats a time stamp. For example, 3.456 becomes "3.46", padded to seven characters as "
	/// 3.46", then followed by "s  ".
	/// </summary>
	public static string At(float t) { return t.ToString("0.00").PadLeft(7) + "s  "; }

	/// <summary>
	/// Summarises the hub's screen state in one line: the camera effects, whether the credits are
	/// paused, the days label's x position, and whether the player takes input and movement. The
	/// last reads "on" only when both do.
	/// </summary>
	public static string Effects(HubManager hub)
	{
		SolviLiaCharacterController p = Object.FindObjectOfType<SolviLiaCharacterController>();
		return "bloom " + hub.MainCamBloom.bloomIntensity.ToString("0.00") + ", glitch " + (hub.MainCamGlitch.enabled ? "on" : "off") + ", TV " + (hub.tvEffect.enabled ? "on (distortion " + hub.tvEffect.distortion.ToString("0.00") + ")" : "off")
			+ ", credits " + (hub.credits.pause ? "paused" : "running") + ", days label x " + hub.DaysRemainingObject.position.x.ToString("0.0") + ", player control " + (p.ShouldProcessCharacterInput && p.ShouldProcessCharacterMovement ? "on" : "off");
	}

	public static void Run(Options o)
	{
		// Folds the seed's characters into a hash starting at 17, multiplying by 31 at each step.
		// For example, "ab" gives 17×31+97 = 624, then 624×31+98 = 19442. An empty seed gives 17,
		// and large values wrap in unchecked int arithmetic.
		Random.seed = o.Seed.Aggregate(17, (h, c) => h * 31 + c);
		HubManager hub = Setup();
		SolviLiaCharacterController player = Loaded(hub);
		HubMusicPlayer radio = Object.FindObjectOfType<HubMusicPlayer>();
		Scene.Out.WriteLine(At(Time.time) + "spawned: " + player.name + " at " + player.transform.position + " facing " + player.CurrentFacingDirection + ", audio controller " + (GameObject.Find("_AudioController") != null) + "; ambient " + RenderSettings.ambientLight);
		Scene.Out.WriteLine(At(Time.time) + "label: " + hub.DaysRemainingObject.GetComponent<Text>().text + "; radio station picked: " + radio.musicPlayer.clip.name + "; continue on title: " + hub.playerData.ShowContinueGameOnTitle);
		Scene.Out.WriteLine(At(Time.time) + "hack station " + (Object.FindObjectOfType<HackStation>().graphicRenderer.gameObject.activeSelf ? "shown" : "hidden (BowStreetHacker not bought)"));
		Credits credits = hub.credits;
		foreach (string job in credits.JobTitles)
		{
			// Waits, in list order, until each job title is shown and almost fully faded in,
			// giving up after 10 seconds per title.
			Scene.RunUntil(() => credits.Jobs_text.text == job && credits.canvasGroup.alpha > 0.99f, 10f);
			Scene.Out.WriteLine(At(Time.time) + "credits: " + credits.Jobs_text.text + " / " + credits.Humans_text.text);
		}
		HoldToActivate zone = GameObject.Find("DoorZone").GetComponent<HoldToActivate>();
		WalkTo(player, zone);
		Scene.Out.WriteLine(At(Time.time) + "walked to x " + player.transform.position.x.ToString("0.0") + ": zone shown " + zone.ourCanvasGroup.alpha + ", hint \"" + zone.ourText.text.Replace("\n", " / ") + "\"");
		// B stays held across the next three waits: the progress is read at 0.5 s, the screen
		// state at 1.1 s, and again at 2.1 s.
		Input.SetKey(KeyCode.B, true);
		PlayerLoop.Seconds(0.5f);
		Scene.Out.WriteLine(At(Time.time) + "holding B: progress " + zone.ProgressBar.fillAmount.ToString("0.00"));
		PlayerLoop.Seconds(0.6f);
		Scene.Out.WriteLine(At(Time.time) + "level select open " + hub.GetIsUIOpen() + ": " + Effects(hub));
		PlayerLoop.Seconds(1f);
		Scene.Out.WriteLine(At(Time.time) + "a second on: " + Effects(hub));
		Input.SetKey(KeyCode.B, false);
		// Escape is pressed after B is released, so the close is reported without B held.
		Scene.Press(KeyCode.Escape);
		Scene.Out.WriteLine(At(Time.time) + "closed with Escape: " + Effects(hub));
		PlayerLoop.Seconds(1f);
		Scene.Out.WriteLine(At(Time.time) + "a second on: " + Effects(hub));
		// Waits up to 200 seconds for the radio to start its static between tracks.
		Scene.RunUntil(() => radio.radioStatic.isPlaying, 200f);
		Scene.Out.WriteLine(At(Time.time) + "radio static plays for " + radio.radioStatic.clip.length + "s, then " + radio.musicPlayer.clip.name);

		// Starts over from the given data and rebuilds the hub, so the days remaining come from
		// that profile.
		Scene.Begin(o.Data);
		hub = Setup();
		Loaded(hub);
		// Samples the red channel of the ambient light five times, 0.25 s apart, to show how it
		// changes with the days left.
		Scene.Out.WriteLine("with " + hub.playerData.GetDaysRemaining() + " days left (" + hub.DaysRemainingObject.GetComponent<Text>().text + "), the ambient light: "
			+ string.Join(", ", Enumerable.Range(0, 5).Select(i => { PlayerLoop.Seconds(0.25f); return RenderSettings.ambientLight.r.ToString("0.00"); })));
	}
}

public static class HackStationJob
{
	// Once the hub has loaded the profile, the job's premise in memory: the station unlocked, and the bank at --bank when given.
	public static HackStationDisplay Open(HubManager hub, int? bank)
	{
		// The zone exists from Setup, so it can be looked up before the profile is loaded.
		HoldToActivate zone = GameObject.Find("HackZone").GetComponent<HoldToActivate>();
		SolviLiaCharacterController player = HubJob.Loaded(hub);
		// Both changes are made after Loaded, so they act on the profile already in memory. The
		// bank is moved by the difference: for a bank of 500 and a balance of 200, it adds 300. A
		// smaller target gives a negative amount.
		hub.playerData.SetUpgradeLevel("BowStreetHacker", 1);
		if (bank != null) hub.playerData.AddToBank(bank.Value - hub.playerData.GetBankCount());
		HubJob.WalkTo(player, zone);
		// Holding B for 1.1 s at the zone is how this job opens the hack station screen.
		HubJob.Hold(KeyCode.B, 1.1f);
		return Object.FindObjectOfType<HackStationDisplay>();
	}

	public static string Shown(HackStationDisplay d)
	{
		// Reads the screen's days, cost and bank texts. The funds warning is added only while its
		// canvas group is visible at all.
		return d.DaysRemainingText.text + " | " + d.HackCostText.text + " | " + d.BankFunds.text + (d.NotEnoughFunds.alpha > 0f ? " | NOT ENOUGH FUNDS" : "");
	}

	public static void Run(Options o)
	{
		int? bank = o.Number("bank");
		List<string> keys = Scene.Keys(o);
		HubManager hub = HubJob.Setup();
		HackStationDisplay display = Open(hub, bank);
		Scene.Out.WriteLine(HubJob.At(Time.time) + "hack station open " + (display != null) + ": " + Shown(display) + "; hub screen " + hub.GetIsUIOpen());
		// Given keys, each press is followed by this report. Otherwise the default script buys
		// twice, waits 2 s and leaves with Escape.
		if (keys != null) Scene.Press(keys, () => Shown(display) + "; open " + display.gameObject.activeSelf + ", hub screen " + hub.GetIsUIOpen());
		else
		{
			for (int i = 1; i <= 2; i++)
			{
				Scene.Press(KeyCode.B);
				Scene.Out.WriteLine(HubJob.At(Time.time) + "buy " + i + ": " + Shown(display));
			}
			PlayerLoop.Seconds(2f);
			Scene.Press(KeyCode.Escape);
			// Counts the live AudioObject instances whose audioID is "UIBack", to show how many
			// back sounds the exit played.
			Scene.Out.WriteLine(HubJob.At(Time.time) + "Escape: open " + display.gameObject.activeSelf + ", hub screen " + hub.GetIsUIOpen() + ", UIBack played " + Object.FindObjectsOfType<AudioObject>().Count(a => a.audioID == "UIBack") + " time(s)");
		}
		// Starts over and loads the profile the run saved, to show the days, bank and next cost
		// that were kept.
		Scene.Begin(o.Data);
		PlayerData data = NewCharacterJob.Profile();
		data.Load();
		Scene.Out.WriteLine("saved: " + data.GetDaysRemaining() + " days, bank " + data.GetBankCount() + ", next hack cost " + data.GetNextHackCost());
	}
}

public static class LevelSelectJob
{
	/// <summary>
	/// Walks the freshly loaded player to the door zone and holds B for 1.1 s to open the district
	/// list.
	/// </summary>
	public static LevelSelectDisplay Open(HubManager hub)
	{
		HoldToActivate zone = GameObject.Find("DoorZone").GetComponent<HoldToActivate>();
		HubJob.WalkTo(HubJob.Loaded(hub), zone);
		HubJob.Hold(KeyCode.B, 1.1f);
		return Object.FindObjectOfType<LevelSelectDisplay>();
	}

	public static string Shown(LevelSelectDisplay d)
	{
		// Shows only the description's first line. A line longer than 64 characters is cut to 60
		// plus "...", so a 70-character line prints as 63 characters, while lines of 61 to 64
		// characters stay whole.
		string text = d.DescriptionText.text.Split('\n')[0];
		return d.MainLevelIdentifier.text + ": " + (text.Length > 64 ? text.Substring(0, 60) + "..." : text);
	}

	public static void Run(Options o)
	{
		List<string> keys = Scene.Keys(o);
		HubManager hub = HubJob.Setup();
		LevelSelectDisplay display = Open(hub);
		PlayerData data = hub.playerData;
		Scene.Out.WriteLine(HubJob.At(Time.time) + "level select open " + (display != null) + ", clearance " + data.GetUpgradeLevel("Airship") + ", " + data.GetDaysRemaining() + " days: " + Shown(display));
		// The level list is printed as "none" until something asks for a level. The main menu's
		// state is appended because the start can open it.
		if (keys != null) Scene.Press(keys, () => Shown(display) + " level asked: " + (Scene.LevelsAsked.Count > 0 ? string.Join(", ", Scene.LevelsAsked) : "none") + ", hub screen " + hub.GetIsUIOpen() + "; " + TitleJob.Shown(Object.FindObjectOfType<MainMenu>()));
		else
		{
			// The default script moves down one district and back up, then presses B to start the
			// shown district.
			Scene.Press(KeyCode.S);
			Scene.Out.WriteLine(HubJob.At(Time.time) + "down: " + Shown(display));
			Scene.Press(KeyCode.W);
			Scene.Out.WriteLine(HubJob.At(Time.time) + "up: " + Shown(display));
			Scene.Press(KeyCode.B);
			Scene.Out.WriteLine(HubJob.At(Time.time) + "start: \"" + display.DescriptionText.text + "\", level asked: " + string.Join(", ", Scene.LevelsAsked));
		}
		Scene.Begin(o.Data);
		// Reloads the saved profile to report the days, level, heist counts and teleporter
		// cutscene views it kept.
		data = NewCharacterJob.Profile();
		data.Load();
		Scene.Out.WriteLine("saved: " + data.GetDaysRemaining() + " days, level " + data.GetLevel() + ", heists " + data.GetTotalHeists() + " (lifetime " + data.LifetimeHeists + "), teleporter cutscene seen " + data.GetTutorialSeenAmount("TeleporterCU") + " time(s)");
	}
}

public static class PauseJob
{
	/// <summary>
	/// Builds a heist scene on Data("Map_01") with a copy of the player prefab and the pause and
	/// scoresheet managers, then runs 10 frames before returning the opener.
	/// </summary>
	public static InstantiateMainMenu Setup()
	{
		PlayerData playerData = HubJob.Data("Map_01");
		SolviLiaCharacterController player = Object.Instantiate(HubJob.PlayerPrefab(), Vector3.zero, Quaternion.identity) as SolviLiaCharacterController;
		// Unity gives instantiated copies a "(Clone)" suffix, so the copy is renamed to "Player".
		player.name = "Player";
		player.HubSetup(playerData);
		Camera.main.gameObject.AddComponent<CC_DoubleVision>();
		PauseManager pause = Scene.Add<PauseManager>("PauseManager");
		pause.systemData = playerData.systemData;
		pause.musicPlayer = SplashJob.Sound("Music", 120f);
		pause.musicPlayer.Play();
		ScoresheetManager sheet = Scene.Add<ScoresheetManager>("ScoresheetManager");
		sheet.alarmManager = Scene.Add<AlarmManager>("AlarmManager");
		InstantiateMainMenu opener = HubJob.Opener(playerData);
		opener.pauseManager = pause;
		opener.scoresheetManager = sheet;
		PlayerLoop.Frames(10);
		return opener;
	}

	public static string Shown(InstantiateMainMenu opener)
	{
		SolviLiaCharacterController p = Object.FindObjectOfType<SolviLiaCharacterController>();
		MainMenu menu = Object.FindObjectOfType<MainMenu>();
		// Reports "gone" when no character controller remains in the scene, and "menu closed" when
		// no MainMenu exists.
		return (menu == null ? "menu closed" : TitleJob.Shown(menu))
			+ "; time scale " + Time.timeScale + ", music volume " + opener.pauseManager.musicPlayer.volume.ToString("0.0") + ", player control " + (p == null ? "gone" : p.ShouldProcessCharacterInput ? "on" : "off");
	}

	public static void Choose(string button)
	{
		BasicMenu top = Object.FindObjectOfType<MainMenu>().TopLevelMenu;
		while (top.GetPosInList() < top.buttons.FindIndex(b => b.name == button)) Scene.Press(KeyCode.DownArrow);
		Scene.Press(KeyCode.Return);
	}

	public static void Run(Options o)
	{
		List<string> keys = Scene.Keys(o);
		InstantiateMainMenu opener = Setup();
		PlayerHealth health = Object.FindObjectOfType<PlayerHealth>();
		Scene.Out.WriteLine(HubJob.At(Time.time) + "heist: " + Shown(opener));
		if (keys != null)
		{
			// Given keys, this report follows each press, and the run ends without the scripted
			// sequence or the death wait.
			Scene.Press(keys, () => Shown(opener) + (health.Terminating ? ", terminating" : "") + (Scene.LevelsAsked.Count > 0 ? "; level asked: " + string.Join(", ", Scene.LevelsAsked) : ""));
			return;
		}
		Scene.Press(KeyCode.Escape);
		Scene.Out.WriteLine(HubJob.At(Time.time) + "Pause: " + Shown(opener));
		Choose("Resume");
		Scene.Out.WriteLine(HubJob.At(Time.time) + "Resume: " + Shown(opener));
		// Two Escapes in a row, to show the state after pausing and pressing Escape again straight
		// away.
		Scene.Press(KeyCode.Escape);
		Scene.Press(KeyCode.Escape);
		Scene.Out.WriteLine(HubJob.At(Time.time) + "Pause twice: " + Shown(opener));
		Scene.Press(KeyCode.Escape);
		Choose("Terminate Employee");
		Scene.Out.WriteLine(HubJob.At(Time.time) + "Terminate Employee: " + Shown(opener) + ", terminating " + health.Terminating);
		// Waits up to 5 seconds for the terminate to kill the player, then runs one more frame
		// before reading its state and the double-vision amount.
		Scene.RunUntil(() => health.isDead, 5f);
		PlayerLoop.Frame();
		Scene.Out.WriteLine(HubJob.At(Time.time) + "player dead " + health.isDead + ", state " + health.characterController.CharacterState + ", double vision " + Camera.main.GetComponent<CC_DoubleVision>().amount.ToString("0.00"));
	}
}
