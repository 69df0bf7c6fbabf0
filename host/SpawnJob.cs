// Job spawn: MapObjectSpawner populates the built level, the pod lands and opens, the player becomes active at the start.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Scene;

public static class SpawnJob
{
	/// <summary>
	/// Adds a 2×4×2 box collider and a Health, and returns that Health for the caller to share.
	/// Callers pass true for computers, spikes, traps, frazzlers, stations, lasers, the basilisk
	/// and gold. They pass false for doors, windows and the shutter.
	/// </summary>
	static Health Solid(Component c, bool trigger)
	{
		BoxCollider box = c.gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(2f, 4f, 2f);
		box.isTrigger = trigger;
		return c.gameObject.AddComponent<Health>();
	}

	static SkeletonAnimation Anim(Component owner, string skeleton)
	{
		// The SkeletonAnimation lives on a child named Anim. Many callers later take its transform
		// or renderer as their Body or renderer.
		SkeletonAnimation a = Part<SkeletonAnimation>(owner, "Anim");
		a.skeletonName = skeleton;
		return a;
	}

	static HackableObject Hack(Component c, Health h)
	{
		// Both the hack component and the object refer to the same Health passed in here.
		HackableObject hack = c.gameObject.AddComponent<HackableObject>();
		hack.ourHealth = h;
		return hack;
	}

	/// <summary>
	/// Builds a template on the Character layer with a Default ground mask, its own Health and a
	/// Body child. The Guard and GuardReady templates use it, and so do the Thief, GatBot and
	/// ShieldBot templates.
	/// </summary>
	static T Guard<T>(string name) where T : GoombaBaddy
	{
		T b = Prefab<T>(name, typeof(Rigidbody), typeof(CapsuleCollider));
		b.gameObject.layer = LayerMask.NameToLayer("Character");
		b.myRigidbody = b.rigidbody;
		b.mask = LayerMask.GetMask("Default");
		b.health = b.gameObject.AddComponent<Health>();
		b.Body = Part<MeshRenderer>(b, "Body").transform;
		return b;
	}

	public static MapObjectSpawner Setup(int level, string seed, int? heists, Action<DTileMap> scene = null)
	{
		// Setup order: load Map_01, build the ActivePrograms HUD, let LevelJob build the map, then
		// wire camera effects, streets, UI, managers and every template the spawner places. The
		// spawner is enabled last.
		Application.LoadLevel("Map_01");
		Scene.LevelsAsked.Clear();
		ActivePrograms programs = Scene.Add<ActivePrograms>("ActivePrograms");
		programs.thisAddress = programs.gameObject.AddComponent<HouseNumber>();
		programs.bugInfo = Part<Text>(programs, "BugInfo");
		// Each name must be a public instance field of ActivePrograms. Otherwise GetField returns
		// null and SetValue throws. Each field gets a child Text of the same name; the next loop
		// does the same with Images.
		foreach (string t in new[] { "HaulText", "BankText", "ToolText", "botConfuseChargeUI", "EMPchargeUI", "steamPurgeChargeUI", "buildingDataUI", "SecStationsRemainingText" })
			typeof(ActivePrograms).GetField(t).SetValue(programs, Part<Text>(programs, t));
		foreach (string t in new[] { "botConfuseChargeUIimage", "EMPchargeUIimage", "steamPurgeChargeUIimage", "buildingDataUIimage", "SecStationsRemainingImage" })
			typeof(ActivePrograms).GetField(t).SetValue(programs, Part<Image>(programs, t));
		programs.autoSteamPurgeUI = Part<Text>(Part<Image>(programs, "AutoSteamPurge"), "Text");
		RainManager rain = Scene.Add<RainManager>("RainManager");
		rain.enabled = false;
		DTileMap map = LevelJob.Setup(level, seed, programs, heists, scene);
		PlayerData data = map.playerData;
		data.achievementManager = Scene.Add<AchievementManager>("AchievementManager");
		Camera cam = Camera.main;
		cam.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		cam.gameObject.AddComponent<CameraManager>();
		cam.gameObject.AddComponent<CC_DoubleVision>();
		map.cameraShake = cam.gameObject.AddComponent<Thinksquirrel.Utilities.CameraShake>();
		map.systemData.systemDataSettings = cam.gameObject.AddComponent<SystemDataSettings>();
		map.systemData.systemDataSettings.bloomFX = cam.gameObject.AddComponent<Bloom>();
		map.systemData.systemDataSettings.lensEffects = cam.gameObject.AddComponent<SENaturalBloomAndDirtyLens>();
		Scene.Add<InputManager>("0 InputManager");
		// The room detector follows the camera. The camera sits at z -40 and the detector at local
		// z 40, so with the camera unrotated the detector is at world z 0 while it tracks the
		// camera in x and y.
		map.roomDecorator.roomDetector.SetParent(cam.transform, false);
		cam.transform.position = new Vector3(0f, 0f, -40f);
		map.roomDecorator.roomDetector.localPosition = new Vector3(0f, 0f, 40f);
		// Adds a street box on each side of the map. The left one is centred at -40, the right one
		// 40 past size_x × 4, and each is 80 wide, so they meet the map at 0 and at size_x × 4.
		// With size_x 20 the right street spans 80 to 160.
		Street(-40f, map.groundLevel_left);
		Street(map.size_x * 4f + 40f, map.groundLevel_right);
		MapObjectSpawner mapo = map.mapObjectSpawner;
		GameObject go = mapo.gameObject;
		LayerMask ground = LayerMask.GetMask("Default");
		mapo.mask = ground;
		mapo.weatherManager = map.weatherManager;
		mapo.roofManager = map.roofTopManager;
		Canvas canvas = Scene.Add<Canvas>("Canvas");

		WeatherManager weather = map.weatherManager;
		weather.Rain = Scene.Add<AudioSource>("Rain");
		weather.InteriorRain = Scene.Add<AudioSource>("InteriorRain");
		weather.bgCamHueSat = map.todManager.backgroundCamera.gameObject.AddComponent<CC_HueSaturationValue>();
		weather.theBGblur = map.todManager.backgroundCamera.gameObject.AddComponent<Blur>();
		// The fade starts opaque, waits 0.5 seconds, then clears over 0.5 seconds. The same
		// CanvasGroup goes to the rain manager here and to the level starter below.
		CanvasGroup fade = Scene.Add<CanvasGroup>("FadeIn", canvas.transform);
		FadeCanvasAlpha fader = fade.gameObject.AddComponent<FadeCanvasAlpha>();
		fader.startAlpha = 1f;
		fader.EndAlpha = 0f;
		fader.AlphaTime = 0.5f;
		fader.DelayTime = 0.5f;
		weather.rainMan = rain;
		weather.rainMan.fadeInCanvasGroup = fade;

		GoldLabel gold = Scene.Add<GoldLabel>("GoldLabel", canvas.transform);
		gold.playerData = data;
		mapo.goldLabelSystem = gold;
		HighlighterGUI highlighter = Scene.Add<HighlighterGUI>("_Highlighter", canvas.transform);
		highlighter.TutorialLabel = Part<Image>(highlighter, "TutorialLabel");
		highlighter.TutorialText = Part<Text>(highlighter, "TutorialText");
		highlighter.HackHighlighter = highlighter.gameObject.AddComponent<RectTransform>();
		highlighter.HackHighlighterImage = Part<Image>(highlighter, "HackHighlighter");
		highlighter.HackHighlighterText = Part<Text>(highlighter.HackHighlighterImage, "Text");
		highlighter.HackHighlighterBlipOut = Blip(highlighter.HackHighlighterImage);
		highlighter.HackProgressImage = Part<Image>(highlighter, "HackProgress");
		highlighter.HackProgressBlipOut = Blip(highlighter.HackProgressImage);
		highlighter.ProgressBarImage = Part<Image>(highlighter.HackProgressImage, "Bar");
		highlighter.HackingText = Part<Text>(highlighter.HackProgressImage, "Hacking");
		highlighter.BadSectorImage = Part<Image>(highlighter.HackProgressImage, "BadSector");
		highlighter.BadSectorText = Part<Text>(highlighter.BadSectorImage, "Text");
		highlighter.BadSectorHackReplacement = Part<Text>(highlighter.HackProgressImage, "BadSectorReplacement");
		mapo.highlighterGUI = highlighter;
		mapo.playerNameUI = Scene.Add<PlayerNameUI>("PlayerName", canvas.transform);
		mapo.playerNameUI.theCanvasGroup = mapo.playerNameUI.gameObject.AddComponent<CanvasGroup>();
		// The player name UI starts fully transparent. Run reports its shouldShow flag once the
		// pod opens.
		mapo.playerNameUI.theCanvasGroup.alpha = 0f;
		mapo.playerNameUI.playerNameImage = Part<Image>(mapo.playerNameUI, "NameBG");
		mapo.playerNameUI.playerNameText = Part<Text>(mapo.playerNameUI, "Name");
		mapo.playerNameUI.ourBlipOut = mapo.playerNameUI.gameObject.AddComponent<GUIBlipDestroy>();
		mapo.playerNameUI.ourBlipOut.ourGlitchSize = mapo.playerNameUI.gameObject.AddComponent<GlitchSize>();
		mapo.toolkitUI = Scene.Add<ToolkitUI>("ToolkitUI", canvas.transform);
		mapo.toolkitUI.ourRectTransform = mapo.toolkitUI.gameObject.AddComponent<RectTransform>();
		mapo.toolkitUI.mainCam = cam;
		mapo.MarkerUI = Scene.Add<RectTransform>("MarkerUI", canvas.transform);
		mapo.useUI = Scene.Add<UseProgressUI>("UseUI", canvas.transform);
		mapo.useUI.ourRectTransform = mapo.useUI.gameObject.AddComponent<RectTransform>();
		mapo.useUI.theText = Part<Text>(mapo.useUI, "Text");
		mapo.useUI.theProgressImage = Part<Image>(mapo.useUI, "Progress");
		mapo.useUI.ourBlipOut = mapo.useUI.gameObject.AddComponent<GUIBlipDestroy>();

		// The alarm manager carries its own AudioSource and hosts the CopManager. The alarm, cops,
		// pause, music and scoresheet managers are linked to each other and to the spawner before
		// the spawner is enabled.
		AlarmManager alarm = Scene.Add<AlarmManager>("_AlarmManager");
		alarm.gameObject.AddComponent<AudioSource>();
		alarm.playerData = data;
		alarm.mapObjectSpawner = mapo;
		alarm.highlighterGUI = highlighter.GetComponent<RectTransform>();
		mapo.alarmManager = alarm;
		CopManager cops = alarm.gameObject.AddComponent<CopManager>();
		alarm.copManager = cops;
		cops.tileMap = map;
		cops.playerData = data;
		cops.mapObjectSpawner = mapo;
		cops.alarmMgr = alarm;
		PauseManager pause = Scene.Add<PauseManager>("PauseManager");
		pause.mapObjectSpawner = mapo;
		pause.systemData = map.systemData;
		MusicManager music = Scene.Add<MusicManager>("MusicManager");
		music.playerData = data;
		music.musicPlayer = music.gameObject.AddComponent<AudioSource>();
		music.musicPlayer.loop = true;
		// The pause and alarm managers both use the music manager's single looping source.
		pause.musicPlayer = music.musicPlayer;
		alarm.musicManager = music;
		ScoresheetManager scores = Scene.Add<ScoresheetManager>("ScoresheetManager");
		scores.alarmManager = alarm;
		scores.playerData = data;
		scores.goldLabel = gold;
		scores.mapObjectSpawner = mapo;
		mapo.scoresheetManager = scores;

		BackgroundGenerator bg = go.AddComponent<BackgroundGenerator>();
		bg.tileMap = map;
		bg.playerData = data;
		bg.DistantBGBatcher = Scene.Add<tk2dStaticSpriteBatcher>("DistantBGBatcher");
		bg.LondonSkyline = Scene.Add<Transform>("LondonSkyline");
		mapo.backgroundGenerator = bg;

		Transform characters = Scene.Add<Transform>("CharacterBatcher");
		// The placement manager sits on the spawner's object and shares the character batcher with
		// the hazard manager.
		BaddyPlacementManager baddies = go.AddComponent<BaddyPlacementManager>();
		baddies.tileMap = map;
		baddies.mapObjectSpawner = mapo;
		baddies.alarmManager = alarm;
		baddies.highlighterGUI = highlighter;
		baddies.CharacterBatcher = characters;
		baddies.RoomDetector = map.roomDecorator.roomDetector;
		baddies.mask = baddies.secCamRoofFinderMask = ground;
		GoombaBaddy[] guards = { Guard<GoombaBaddy>("Guard"), Guard<GoombaBaddy>("GuardReady") };
		// Fills six pool entries, indices 0 to 5. Entries 0 and 1 allow one biped type and entries
		// 2 to 5 allow two, each drawn from both guard templates. The floater and wall pools get
		// empty lists.
		for (int l = 0; l < 6; l++)
		{
			baddies.BipedBaddyPool.Add(new BaddyPool { MaxBaddyTypes = l < 2 ? 1 : 2, LevelBaddies = guards.Cast<Baddy>().ToList() });
			baddies.FloaterBaddyPool.Add(new BaddyPool { LevelBaddies = new List<Baddy>() });
			baddies.WallBaddyPool.Add(new BaddyPool { LevelBaddies = new List<Baddy>() });
		}
		baddies.jetpackBaddy = Prefab<JetpackBaddy>("Jetpack", typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource));
		baddies.jetpackBaddy.myRigidbody = baddies.jetpackBaddy.rigidbody;
		baddies.jetpackBaddy.health = baddies.jetpackBaddy.gameObject.AddComponent<Health>();
		baddies.jetpackBaddy.ourAnim = Anim(baddies.jetpackBaddy, "Jetpack");
		baddies.jetpackBaddy.Body = baddies.jetpackBaddy.ourAnim.transform;
		baddies.jetpackBaddy.mask = ground;
		// The jetpack's field of view is a trigger box with a renderer and a vision sprite. It
		// refers back to the jetpack and its animation and sees through the ground mask.
		baddies.jetpackBaddy.ourFOV = Part<AngledFOV>(baddies.jetpackBaddy, "FOV");
		baddies.jetpackBaddy.ourFOV.gameObject.AddComponent<MeshRenderer>();
		baddies.jetpackBaddy.ourFOV.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		baddies.jetpackBaddy.ourFOV.thisBaddy = baddies.jetpackBaddy;
		baddies.jetpackBaddy.ourFOV.ourAnim = baddies.jetpackBaddy.ourAnim;
		baddies.jetpackBaddy.ourFOV.visionSprite = baddies.jetpackBaddy.ourFOV.gameObject.AddComponent<tk2dSlicedSprite>();
		baddies.jetpackBaddy.ourFOV.mask = ground;
		baddies.CubeBot = Prefab<CubebotBaddy>("Cubebot", typeof(Rigidbody), typeof(BoxCollider));
		baddies.CubeBot.myRigidbody = baddies.CubeBot.rigidbody;
		baddies.CubeBot.health = baddies.CubeBot.gameObject.AddComponent<Health>();
		baddies.CubeBot.ourAnim = Anim(baddies.CubeBot, "CubeBot");
		baddies.CubeBot.Body = baddies.CubeBot.ourAnim.transform;
		baddies.CubeBot.landParticles = Part<ParticleSystem>(baddies.CubeBot, "LandParticles");
		baddies.CubeBot.explodingObject = HazardsJob.Explosive(baddies.CubeBot);
		baddies.thiefBaddy = Guard<GoombaBaddy>("Thief");
		baddies.GatBotBaddy = Guard<GoombaBaddy>("GatBot");
		baddies.ShieldBot = Guard<GoombaBaddy>("ShieldBot");
		mapo.baddyPlacementManager = baddies;
		// Both placement-manager fields of the cop manager receive the same object.
		cops.baddyPlacementManager = cops.baddyPlacementMgr = baddies;

		SecurityShutterManager shutters = go.AddComponent<SecurityShutterManager>();
		shutters.tileMap = map;
		shutters.alarmManager = alarm;
		mapo.secShutterManager = shutters;
		HazardPlacementManager hazards = go.AddComponent<HazardPlacementManager>();
		hazards.tileMap = map;
		hazards.mapObjectSpawner = mapo;
		hazards.CharacterBatcher = characters;
		mapo.hazardPlacementManager = hazards;
		hazards.blackoutMgr = Scene.Add<LightningBlackoutManager>("LightningBlackout", canvas.transform);
		hazards.blackoutMgr.lightningBlackout = hazards.blackoutMgr.gameObject.AddComponent<Image>();
		hazards.mine = Prefab<Mine>("Mine");
		hazards.mine.Body = Part<MeshRenderer>(hazards.mine, "Body").transform;
		hazards.mine.ourAnim = Anim(hazards.mine, "Mine");
		hazards.mine.BeamSprite = Part<tk2dSlicedSprite>(hazards.mine, "Beam");
		hazards.mine.theLight = Part<Light>(hazards.mine, "Light");
		hazards.laser = Laser(ground);
		shutters.secShutterPrefab = Prefab<SecurityShutter>("SecurityShutter");
		shutters.secShutterPrefab.ourTransform = shutters.secShutterPrefab.transform;
		shutters.secShutterPrefab.ourHealth = Solid(shutters.secShutterPrefab, false);
		shutters.secShutterPrefab.hackComponent = Hack(shutters.secShutterPrefab, shutters.secShutterPrefab.ourHealth);
		shutters.secShutterPrefab.ourAnim = Anim(shutters.secShutterPrefab, "SecurityShutter");
		shutters.secShutterPrefab.ourRenderer = shutters.secShutterPrefab.ourAnim.renderer;
		shutters.secShutterPrefab.LandFX = Part<ParticleSystem>(shutters.secShutterPrefab, "LandFX");
		// The cover is stored on the shutter template as SecDoorCover and finished through the
		// local variable.
		ShutterCover cover = shutters.secShutterPrefab.SecDoorCover = Prefab<ShutterCover>("ShutterCover", typeof(BoxCollider), typeof(MeshRenderer));
		cover.ourHealth = cover.gameObject.AddComponent<Health>();
		cover.ourSprite = Part<tk2dSprite>(cover, "Sprite");
		baddies.SecurityCamera = Prefab<SecCam>("SecurityCamera");
		baddies.SecurityCamera.ouranim = Anim(baddies.SecurityCamera, "SecurityCamera");
		SecCamFOV fov = baddies.SecurityCamera.ourFOV = Part<SecCamFOV>(baddies.SecurityCamera, "FOV");
		fov.thisSecCam = baddies.SecurityCamera;
		fov.skeletonAnim = baddies.SecurityCamera.ouranim;
		fov.ourRenderer = fov.skeletonAnim.renderer;
		fov.visionSprite = Part<tk2dSlicedSprite>(fov, "Vision");
		fov.mask = ground;
		fov.gameObject.AddComponent<MeshRenderer>();
		// The camera's view cone goes on the Ignore Raycast layer, as the player's sensor does
		// below.
		fov.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		BoxCollider cone = fov.gameObject.AddComponent<BoxCollider>();
		cone.isTrigger = true;
		// The cone box is visionDistance long, half that high and 4 deep, and centred half its
		// length along x, so it reaches forward from the camera's origin. With visionDistance 10
		// it is centred at 5 and spans x 0 to 10. The value is read from the component as it
		// stands here.
		cone.center = new Vector3(fov.visionDistance / 2f, 0f, 0f);
		cone.size = new Vector3(fov.visionDistance, fov.visionDistance / 2f, 4f);

		GameObject starter = new GameObject("LevelStarter");
		// The level starter is built inactive, so all its fields, including the pod template, are
		// set before it activates on SetActive(true). Only after that is it handed to the spawner,
		// the placement manager and the cops.
		starter.SetActive(false);
		LevelStarter ls = starter.AddComponent<LevelStarter>();
		ls.tileMap = map;
		ls.FadeInCanvas = fade;
		ls.alarmManager = alarm;
		ls.mapObjectSpawner = mapo;
		ls.AudioControllerPrefab = PlayerLoop.Prefab("AudioController", typeof(AudioController));
		ls.musicManager = music;
		ls.scoreSheetManager = scores;
		ls.systemData = map.systemData;
		ls.lensFX = map.systemData.systemDataSettings.lensEffects;
		ls.Teleporter = Pod();
		starter.SetActive(true);
		mapo.levelStarter = baddies.levelStarter = cops.levelStarter = ls;

		mapo.PlayerPrefab = Player();
		mapo.InteriorDoor = Prefab<InteriorDoor>("InteriorDoor", typeof(Rigidbody));
		mapo.InteriorDoor.ourRigidbody = mapo.InteriorDoor.rigidbody;
		mapo.InteriorDoor.ourRigidbody.isKinematic = true;
		mapo.InteriorDoor.health = Solid(mapo.InteriorDoor, false);
		mapo.InteriorDoor.ourCollider = mapo.InteriorDoor.collider;
		mapo.InteriorDoor.ourAnimation = Anim(mapo.InteriorDoor, "InteriorDoor");
		mapo.ExteriorDoor = Prefab<ExteriorDoor>("ExteriorDoor", typeof(Rigidbody));
		mapo.ExteriorDoor.ourRigidbody = mapo.ExteriorDoor.rigidbody;
		mapo.ExteriorDoor.ourRigidbody.isKinematic = true;
		mapo.ExteriorDoor.ourHealth = Solid(mapo.ExteriorDoor, false);
		mapo.ExteriorDoor.ourHackComponent = Hack(mapo.ExteriorDoor, mapo.ExteriorDoor.ourHealth);
		mapo.ExteriorDoor.ourAnimation = Anim(mapo.ExteriorDoor, "ExteriorDoor");
		mapo.Computer = Prefab<Computer>("Computer");
		mapo.Computer.ourHealth = Solid(mapo.Computer, true);
		mapo.Computer.hackComponent = Hack(mapo.Computer, mapo.Computer.ourHealth);
		mapo.Computer.ourAnim = Anim(mapo.Computer, "Computer");
		mapo.Computer.glowAnim = Anim(mapo.Computer, "ComputerGlow");
		mapo.Computer.bgSteam = Part<ParticleSystem>(mapo.Computer, "BGSteam");
		// The computer reuses the pod's tutorial trigger template, so Pod must have run first, as
		// it does in the level starter wiring above.
		mapo.Computer.tutTriggerPrefab = ls.Teleporter.tutTriggerPrefab;
		mapo.Window = Prefab<Window>("Window");
		mapo.Window.health = Solid(mapo.Window, false);
		mapo.Window.frontGlass = Part<tk2dSprite>(mapo.Window, "FrontGlass");
		mapo.Window.backGlass = Part<tk2dSprite>(mapo.Window, "BackGlass");
		mapo.Window.frontShutter = Part<tk2dSprite>(mapo.Window, "FrontShutter");
		mapo.Window.backShutter = Part<tk2dSprite>(mapo.Window, "BackShutter");
		mapo.Window.bars = Part<tk2dSprite>(mapo.Window, "Bars");
		mapo.Window.DirectionalSmash = Part<ParticleSystem>(mapo.Window, "DirectionalSmash");
		// Exit is a bare LevelStart template; StartPoint later looks for its clone.
		mapo.Exit = PlayerLoop.Prefab("LevelStart").transform;
		mapo.Spikes = Prefab<Spikes>("Spikes");
		mapo.Spikes.health = Solid(mapo.Spikes, true);
		mapo.Spikes.spikesFront = Part<tk2dSprite>(mapo.Spikes, "Front");
		mapo.Spikes.spikesBack = Part<tk2dSprite>(mapo.Spikes, "Back");
		mapo.ElecTrap = Prefab<ElecTrap>("ElecTrap", typeof(AudioSource));
		mapo.ElecTrap.health = Solid(mapo.ElecTrap, true);
		mapo.ElecTrap.hackComponent = Hack(mapo.ElecTrap, mapo.ElecTrap.health);
		mapo.ElecTrap.ourAnim = Anim(mapo.ElecTrap, "ElecTrap");
		mapo.ElecTrap.arcing = Part<MeshRenderer>(mapo.ElecTrap, "Arcing");
		mapo.ElecTrap.ourLight = Part<Light>(mapo.ElecTrap, "Light");
		mapo.ElecTrap.dangerZone = Part<DangerZone>(mapo.ElecTrap, "DangerZone");
		mapo.ElecTrap.dangerZone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		Frazzler frazzler = Prefab<Frazzler>("Frazzler", typeof(MeshRenderer));
		frazzler.health = Solid(frazzler, true);
		frazzler.theSprite = Part<tk2dSprite>(frazzler, "Sprite");
		mapo.Frazzler = frazzler.transform;
		mapo.Cover = PlayerLoop.Prefab("Cover").transform;
		mapo.SecurityStation = Prefab<SecurityStation>("SecurityStation", typeof(AudioSource));
		mapo.SecurityStation.ourHealth = Solid(mapo.SecurityStation, true);
		mapo.SecurityStation.hackComponent = Hack(mapo.SecurityStation, mapo.SecurityStation.ourHealth);
		mapo.SecurityStation.ourAnim = Anim(mapo.SecurityStation, "SecurityStation");
		mapo.SecurityStation.monitorsAnim = Anim(mapo.SecurityStation, "SecurityMonitors");
		// One DeadSmoke template is shared by the computer and the security station.
		mapo.Computer.DeadSmoke = mapo.SecurityStation.DeadSmoke = PlayerLoop.Prefab("DeadSmoke", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		mapo.SecurityStation.ourLight = Part<Light>(mapo.SecurityStation, "Light");
		mapo.DevilsBasilisk = Prefab<Basilisk>("Basilisk");
		// The basilisk's Health from Solid is kept only through its hack component.
		mapo.DevilsBasilisk.ourHackComponent = Hack(mapo.DevilsBasilisk, Solid(mapo.DevilsBasilisk, true));
		mapo.DevilsBasilisk.ourAnim = Anim(mapo.DevilsBasilisk, "Basilisk");
		mapo.DevilsBasilisk.ourLight = Part<Light>(mapo.DevilsBasilisk, "Light");
		Gold coin = Prefab<Gold>("Gold");
		// The coin's Health is discarded; only its trigger collider matters here.
		Solid(coin, true);
		coin.ourAnim = Anim(coin, "Gold");
		coin.pickupFX = Part<ParticleSystem>(coin, "PickupFX");
		// One label template serves both the gold coin and the computer.
		coin.labelPrefab = mapo.Computer.labelPrefab = HazardsJob.Label();
		// Adds six gold pool entries, each holding the single coin type.
		for (int l = 0; l < 6; l++) mapo.GoldPool.Add(new GoldPool { LevelGoldTypes = new List<Gold> { coin } });

		// The spawner is enabled only after every field above is assigned.
		mapo.enabled = true;
		return mapo;
	}

	static void Street(float x, int ground)
	{
		BoxCollider street = Scene.Add<BoxCollider>("Street");
		street.size = new Vector3(80f, 40f, 8f);
		// The box is 40 tall and centred at ground × 4 + 2 - 20, so its top lies at ground × 4 +
		// 2. A ground level of 3 gives a centre of -6 and a top of 14.
		street.transform.position = new Vector3(x, ground * 4f + 2f - 20f, 0f);
	}

	static Laser Laser(LayerMask ground)
	{
		Laser laser = Prefab<Laser>("Laser", typeof(AudioSource));
		laser.health = Solid(laser, true);
		laser.ourHack = Hack(laser, laser.health);
		// The laser's working mask and its default mask are both the ground mask.
		laser.mask = laser.defaultMask = ground;
		laser.activeOnStart = true;
		laser.theSprite = Part<tk2dSprite>(laser, "Sprite");
		laser.lightning = Part<Lightning>(laser, "Lightning");
		laser.lightning_sm1 = Part<Lightning>(laser, "LightningSmall1");
		laser.lightning_sm2 = Part<Lightning>(laser, "LightningSmall2");
		laser.theLights = new[] { Part<Light>(laser, "Light") };
		laser.BottomHit = Part<ParticleSystem>(laser, "BottomHit");
		laser.TopHit = Part<ParticleSystem>(laser, "TopHit");
		laser.ElectricMesh = Part<ParticleSystem>(laser, "ElectricMesh");
		laser.Damage = Part<ParticleSystem>(laser, "Damage");
		laser.deathTrigger = Part<DeathTrigger>(laser, "DeathTrigger");
		laser.deathTrigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		laser.deathTrigger.l = laser;
		return laser;
	}

	static Teleporter Pod()
	{
		Teleporter pod = Prefab<Teleporter>("Teleporter", typeof(Rigidbody));
		// The pod gets a 4×6×2 collider, larger than the 2×4×2 that Solid gives other objects.
		pod.gameObject.AddComponent<BoxCollider>().size = new Vector3(4f, 6f, 2f);
		pod.anim = Anim(pod, "Teleporter");
		pod.LandFX = Part<ParticleSystem>(pod, "LandFX");
		pod.LandLines = Part<ParticleSystem>(pod, "LandLines");
		pod.ThrusterSteam = Part<ParticleSystem>(pod, "ThrusterSteam");
		pod.ThrusterSteamL = Part<ParticleSystem>(pod, "ThrusterSteamL");
		pod.ThrusterSteamR = Part<ParticleSystem>(pod, "ThrusterSteamR");
		pod.Dirt = Part<MeshRenderer>(pod, "Dirt").transform;
		pod.Cracks = Part<MeshRenderer>(pod, "Cracks").transform;
		// Dirt and Cracks start hidden. Run takes the Dirt renderer turning on as the sign that
		// the pod has landed.
		pod.Dirt.renderer.enabled = pod.Cracks.renderer.enabled = false;
		pod.SteamPurgeFX = Part<ParticleSystem>(pod, "SteamPurgeFX").gameObject;
		// The steam purge effect object starts inactive.
		pod.SteamPurgeFX.SetActive(false);
		pod.ourSensor = Part<TeleporterSensor>(pod, "Sensor");
		pod.ourSensor.anim = pod.anim;
		pod.ourSensor.ourExit = pod.ourSensor.gameObject.AddComponent<Exit>();
		// The tutorial trigger template has a trigger collider. Through the level starter's
		// Teleporter it is also the computer's tutorial trigger.
		pod.tutTriggerPrefab = Prefab<TutorialTrigger>("TutorialTrigger", typeof(BoxCollider));
		pod.tutTriggerPrefab.collider.isTrigger = true;
		return pod;
	}

	static SolviLiaCharacterController Player()
	{
		// Starts from the hub player template and adds the level-only components. One toolkit, one
		// Health and one Visibility are shared across steam purge, noise, detonation and audio.
		SolviLiaCharacterController p = HubJob.PlayerPrefab();
		GameObject go = p.gameObject;
		SkeletonAnimation body = p.bodyRoot.GetComponent<SkeletonAnimation>();
		body.skeletonName = "Player";
		p.insideOutside = go.AddComponent<InsideOutside>();
		p.insideOutside.characterController = p;
		p.insideOutside.myTransform = go.transform;
		p.insideOutside.mask = p.mask;
		p.ourHitCollider = Part<HitCollider>(p, "HitCollider");
		p.steamPurge = go.AddComponent<SteamPurge>();
		p.steamPurge.toolkit = p.playerToolkit;
		p.noiseGenerator = go.AddComponent<NoiseGenerator>();
		p.noiseGenerator.toolkit = p.playerToolkit;
		p.noiseGenerator.health = p.playerHealth;
		p.noiseGenerator.ourNoiseZone = Part<NoiseZone>(p, "NoiseZone");
		p.noiseGenerator.ourNoiseZone.ourNoiseGenerator = p.noiseGenerator;
		p.noiseGenerator.ourNoiseZone.theSprite = p.noiseGenerator.ourNoiseZone.gameObject.AddComponent<tk2dSlicedSprite>();
		p.noiseGenerator.ourNoiseZone.NoiseFX = Part<ParticleSystem>(p.noiseGenerator.ourNoiseZone, "NoiseFX");
		p.steamPurge.health = p.playerHealth;
		// A single Visibility component is created here and shared by the player, steam purge,
		// noise generator and audio.
		p.steamPurge.visibility = p.playerVisibility = go.AddComponent<Visibility>();
		p.noiseGenerator.visibility = p.playerVisibility;
		p.steamPurge.purgeFG = Part<ParticleSystem>(p, "PurgeFG");
		p.steamPurge.purgeBG = Part<ParticleSystem>(p, "PurgeBG");
		p.steamPurge.skeletonAnim = body;
		p.steamPurge.steamAudio = Part<AudioSource>(p, "SteamAudio");
		p.remoteDetonation = go.AddComponent<RemoteDetonation>();
		p.remoteDetonation.playerToolkit = p.playerToolkit;
		p.remoteDetonation.ourHealth = p.playerHealth;
		p.animationController = go.AddComponent<CharacterAnimationController>();
		p.animationController.characterControler = p;
		p.animationController.inputController = p.inputControler;
		p.animationController.ourAnimation = body;
		p.animationController.flashlight = go.GetComponent<Flashlight>();
		PlayerStartupCommunicator startup = go.AddComponent<PlayerStartupCommunicator>();
		startup.characterController = p;
		startup.playerCamComm = go.GetComponent<PlayerCameraCommunicator>();
		startup.alarmLight = Part<Light>(p, "AlarmLight");
		startup.mouthManager = p.bodyRoot.gameObject.AddComponent<MouthManager>();
		startup.mouthManager.ourAnim = body;
		startup.mouthManager.characterController = p;
		startup.BodyRenderer = p.bodyRoot.GetComponent<MeshRenderer>();
		p.animationController.mouthManager = startup.mouthManager;

		Sensor sensor = p.sensor = Part<Sensor>(p, "Sensor");
		sensor.myTransform = sensor.transform;
		// The sensor sits 1 unit right of and 2 units above the player. Interaction later hands it
		// to ObjectInteraction.
		sensor.myTransform.localPosition = new Vector3(1f, 2f, 0f);
		Trigger(sensor, new Vector3(2f, 3f, 4f));
		sensor.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		// One ArmHider on the body is referenced by both the player and its animation controller.
		ArmHider arms = p.armHider = p.animationController.armHider = body.gameObject.AddComponent<ArmHider>();
		arms.characterController = p;
		arms.mask = p.mask;
		arms.anim = body;
		arms.myRigidbody = p.myRigidbody;
		arms.myTransform = p.myTransform;
		PlayerAudioAnims audio = body.gameObject.AddComponent<PlayerAudioAnims>();
		audio.ourAnimation = body;
		audio.characterController = p;
		audio.runLeftFX = Part<ParticleSystem>(p, "RunLeftFX");
		audio.runRightFX = Part<ParticleSystem>(p, "RunRightFX");
		audio.myRigidbody = p.myRigidbody;
		audio.myTransform = p.myTransform;
		audio.toolkit = p.playerToolkit;
		audio.health = p.playerHealth;
		audio.visibility = p.playerVisibility;
		audio.ourNoiseZone = p.noiseGenerator.ourNoiseZone;

		// The wall-jump controller from the template shares the player's rigidbody, transform and
		// mask, and the jump controller's fall controller.
		PlayerWallJumpControler wall = p.wallJumpControler;
		wall.myRigidbody = p.myRigidbody;
		wall.myTransform = p.myTransform;
		wall.fallController = p.jumpControler.fallController;
		wall.animController = p.animationController;
		wall.mask = p.mask;
		wall.slideFX = Part<ParticleSystem>(p, "SlideFX");
		// The same effect template serves both the left and the right wall grab.
		wall.WallGrabHitLeftFX = wall.WallGrabHitRightFX = PlayerLoop.Prefab("WallGrabHitFX", typeof(ParticleSystem));
		// The cast throws InvalidCastException if the template's jump controller is any other
		// type.
		PlayerJumpControler jump = (PlayerJumpControler)p.jumpControler;
		jump.AboveMask = p.mask;
		jump.doubleJumpFX = Part<ParticleSystem>(p, "DoubleJumpFX");
		jump.doubleJumpLines = Part<ParticleSystem>(p, "DoubleJumpLines");
		p.LandFX = Part<ParticleSystem>(p, "LandFX");
		p.LandFX_lines = Part<ParticleSystem>(p, "LandFXLines");
		ScrambleController scramble = go.AddComponent<ScrambleController>();
		scramble.characterController = p;
		scramble.wallJumpController = wall;
		scramble.mask = p.mask;
		scramble.myTransform = p.myTransform;
		return p;
	}

	// Where the host moves the player, the fall controller takes the spot as safe, as the game does where it moves the player.
	public static void Put(SolviLiaCharacterController p, Vector3 at)
	{
		p.transform.position = at;
		p.jumpControler.fallController.DeclareSafePoint(at);
	}

	public static ObjectInteraction Interaction(SolviLiaCharacterController p, LayerMask mask)
	{
		// Reads p.sensor, so it must run after Player has assigned it. The new component is also
		// stored on the player.
		ObjectInteraction interaction = p.objectInteraction = p.gameObject.AddComponent<ObjectInteraction>();
		interaction.sensor = p.sensor;
		interaction.characterController = p;
		interaction.mask = mask;
		interaction.myRigidbody = p.myRigidbody;
		interaction.myTransform = p.myTransform;
		return interaction;
	}

	public static string Counts()
	{
		var kinds = new (string, Type)[] { ("interior doors", typeof(InteriorDoor)), ("exterior doors", typeof(ExteriorDoor)), ("computers", typeof(Computer)), ("windows", typeof(Window)),
			("spikes", typeof(Spikes)), ("electric traps", typeof(ElecTrap)), ("frazzlers", typeof(Frazzler)), ("security stations", typeof(SecurityStation)), ("basilisks", typeof(Basilisk)),
			("gold", typeof(Gold)), ("guards", typeof(Baddy)), ("security cameras", typeof(SecCam)), ("mines", typeof(Mine)), ("lasers", typeof(Laser)), ("shutters", typeof(SecurityShutter)) };
		// FindObjectsOfType counts only active loaded objects. The "guards" count includes every
		// object whose type derives from Baddy, GoombaBaddy among them.
		return string.Join(", ", kinds.Select(k => k.Item1 + " " + Object.FindObjectsOfType(k.Item2).Length));
	}

	public static SolviLiaCharacterController Land(MapObjectSpawner mapo)
	{
		// Waits, with a limit of 10, until the level starter reports the player spawned, then
		// returns the spawner's player.
		Scene.RunUntil(() => mapo.levelStarter.spawnedPlayer, 10f);
		return mapo.thePlayer;
	}

	/// <summary>
	/// Unity names an instantiated copy "LevelStart(Clone)". If none exists, Find returns null and
	/// reading transform throws.
	/// </summary>
	public static Vector3 StartPoint() { return GameObject.Find("LevelStart(Clone)").transform.position; }

	/// <summary>
	/// Pads the time to six characters, so 3.5 seconds prints as "  3.50s  ".
	/// </summary>
	static string At() { return Time.time.ToString("0.00").PadLeft(6) + "s  "; }

	public static void Run(Options o)
	{
		MapObjectSpawner mapo = Setup(o.Level, o.Seed, o.Number("heists"));
		// After the spawner finishes, the job reports the placement counts, the level's worth, the
		// pod landing, the player's activation and, one second later, music and the level timer.
		Scene.RunUntil(() => mapo.isFinished, 1f);
		Scene.Out.WriteLine("level " + o.Level + ", seed " + o.Seed + ", " + mapo.playerData.TotalCompletedHeists + " heists done; placed: " + Counts());
		Scene.Out.WriteLine("worth of the level: " + mapo.TotalLevelWorth + " (computers and gold); GoldLabel initial worth " + mapo.goldLabelSystem.GetInitialWorth() + " (computers count with HackSkill)");
		Teleporter pod = null;
		// pod is assigned inside the condition, so once the wait ends it holds the teleporter that
		// was found.
		Scene.RunUntil(() => (pod = Object.FindObjectOfType<Teleporter>()) != null && pod.Dirt.renderer.enabled, 10f);
		Scene.Out.WriteLine(At() + "pod landed at " + pod.transform.position + ", start point " + mapo.levelStarter.positionInList + " at " + StartPoint());
		SolviLiaCharacterController player = Land(mapo);
		Scene.Out.WriteLine(At() + "pod opened: player " + player.name + " active " + player.gameObject.activeInHierarchy + " at " + player.transform.position + ", name shown " + mapo.playerNameUI.shouldShow);
		PlayerLoop.Seconds(1f);
		Scene.Out.WriteLine(At() + "music " + mapo.levelStarter.musicManager.musicPlayer.clip.name + " playing " + mapo.levelStarter.musicManager.musicPlayer.isPlaying + ", level timer " + mapo.scoresheetManager.LevelTimer.ToString("0.00") + "s, player at " + player.transform.position + ", guards in rooms near the start " + Object.FindObjectsOfType<Baddy>().Length);
	}
}
