// Jobs senses and police: guards and cameras see or hear the player and raise the alarm; the police answer it.
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using static Scene;

public static class SensesJob
{
	/// <summary>
	/// Shared by SensesJob and PoliceJob: set by Setup and read by the helpers below. A second
	/// Setup replaces them.
	/// </summary>
	public static SolviLiaCharacterController Player;
	public static GoombaBaddy Watcher, Listener;
	public static FloatingBaddy Floater;

	public static GoombaBaddy Guard(string name, bool ear)
	{
		// A guard prefab: a GoombaBaddy with its physics, health and attack, a body part and a
		// vision cone. With ear set, it also gets an Ear and the badge prefab shown when it hears.
		GoombaBaddy b = PlayerLoop.Prefab(name, typeof(GoombaBaddy), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Health), typeof(EnemyAttack)).GetComponent<GoombaBaddy>();
		b.gameObject.layer = LayerMask.NameToLayer("Character");
		CapsuleCollider capsule = b.GetComponent<CapsuleCollider>();
		// The capsule reaches from the guard's feet up to 3.4, with its center at half that
		// height.
		capsule.center = new Vector3(0f, 1.7f, 0f);
		capsule.radius = 0.6f;
		capsule.height = 3.4f;
		b.myRigidbody = b.rigidbody;
		b.mask = LayerMask.GetMask("Default");
		b.health = b.GetComponent<Health>();
		b.Body = Part<MeshRenderer>(b, "Body").transform;
		b.movementSpeed = 2f;
		EnemyAttack attack = b.GetComponent<EnemyAttack>();
		attack.thisBaddy = b;
		LineFOV fov = b.ourFOV = Part<LineFOV>(b, "FOV");
		fov.transform.localPosition = new Vector3(0f, 2f, 0f);
		fov.thisBaddy = b;
		fov.enemyAttack = attack;
		fov.mask = b.mask;
		fov.Confusable = false;
		fov.visionSprite = fov.gameObject.AddComponent<tk2dSlicedSprite>();
		// The cone box starts at the FOV and reaches VisionDistance ahead along its local x. For a
		// VisionDistance of 10 the center is 5, so it spans 0 to 10, 2 high and 4 deep.
		BoxCollider cone = fov.gameObject.AddComponent<BoxCollider>();
		cone.isTrigger = true;
		cone.center = new Vector3(b.VisionDistance / 2f, 0f, 0f);
		cone.size = new Vector3(b.VisionDistance, 2f, 4f);
		if (!ear) return b;
		Ear e = b.gameObject.AddComponent<Ear>();
		e.health = b.health;
		e.enemyAttack = attack;
		e.Body = b.Body;
		e.AlarmOnHearing = true;
		e.EarUIoffset = new Vector3(0f, 4.5f, 0f);
		e.EarCanvasPrefab = PlayerLoop.Prefab("EarUI", typeof(EarUI)).GetComponent<EarUI>();
		e.EarCanvasPrefab.bgImage = Part<tk2dSprite>(e.EarCanvasPrefab, "BG");
		e.EarCanvasPrefab.bgImageOutline = Part<tk2dSprite>(e.EarCanvasPrefab, "Outline");
		e.EarCanvasPrefab.iconImage = Part<tk2dSprite>(e.EarCanvasPrefab, "Icon");
		e.EarCanvasPrefab.alarmedColour = Color.red;
		return b;
	}

	public static MapObjectSpawner Setup(int level, string seed)
	{
		MapObjectSpawner mapo = HackJob.Setup(level, seed, 0, null, null, null);
		// Police, jetpack bot and floater prefabs are built before the player lands. The guards
		// are placed after landing, since their spots are measured from the landing point.
		Cops(mapo);
		Jetpack(mapo.baddyPlacementManager.jetpackBaddy);
		Floater = Floating(mapo.mask);
		Scene.Add<PathFinder>("PathFinder").tileMap = mapo.tileMap;
		// One particle prefab is used for all three of the tile manager's debris effects.
		mapo.tileMap.tileManager.DebrisParticles = mapo.tileMap.tileManager.TileDestroy = mapo.tileMap.tileManager.CeilingDebris = PlayerLoop.Prefab("Debris", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		mapo.alarmManager.audio.clip = Resources.Load("Audio/AlarmBells") as AudioClip;
		mapo.alarmManager.audio.loop = true;
		// The player's noise zone gets a 1 by 1 trigger, 4 deep. It is on Ignore Raycast so it
		// does not block the guards' rays.
		BoxCollider zone = mapo.PlayerPrefab.noiseGenerator.ourNoiseZone.gameObject.AddComponent<BoxCollider>();
		zone.isTrigger = true;
		zone.size = new Vector3(1f, 1f, 4f);
		zone.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		// Run later uses both the steam purge and the local EMP, so both upgrades are raised to
		// level 1 first.
		foreach (string u in new[] { "SteamPurgeDuration", "LocalEMP" }) mapo.playerData.SetUpgradeLevel(u, 1);
		UnityEngine.Camera.main.gameObject.AddComponent<BulletTime>();
		BombsJob.Menu(mapo.PlayerPrefab);
		GadgetsJob.Emp(mapo);
		MeleeJob.Arm(mapo);
		Player = SpawnJob.Land(mapo);
		Vector3 at = Player.transform.position;
		BaddyPlacementManager baddies = mapo.baddyPlacementManager;
		// The guard with eyes stands 16 to the right of the landing spot facing left, toward the
		// player. The guard with an ear stands 24 to the right facing away. One second lets them
		// settle before Run starts.
		Watcher = (GoombaBaddy)baddies.PlaceBaddyAt(Guard("Guard", false), at + new Vector3(16f, 0f, 0f), CharacterDirection.Left);
		Listener = (GoombaBaddy)baddies.PlaceBaddyAt(Guard("Guard", true), at + new Vector3(24f, 0f, 0f), CharacterDirection.Right);
		PlayerLoop.Seconds(1f);
		return mapo;
	}

	public static void Jetpack(JetpackBaddy jet)
	{
		// The jetpack bot gets an attack wired to its FOV. Its cone is tilted down 45 degrees and
		// sized to its VisionDistance, 4 high and 4 deep.
		JetpackAttack shots = jet.gameObject.AddComponent<JetpackAttack>();
		shots.thisBaddy = jet;
		shots.ourAnim = jet.ourAnim;
		shots.ourFOV = jet.ourFOV;
		jet.ourFOV.enemyAttack = shots;
		jet.ourFOV.ourAngle = -45f;
		BoxCollider cone = (BoxCollider)jet.ourFOV.collider;
		cone.center = new Vector3(jet.VisionDistance / 2f, 0f, 0f);
		cone.size = new Vector3(jet.VisionDistance, 4f, 4f);
		jet.ourFOV.RayLength = jet.VisionDistance - 0.5f; // the cone at its full length, as the prefab holds it until its first raycast
	}

	static FloatingBaddy Floating(LayerMask ground)
	{
		// A floater has no gravity and gets a hackable health. Its square cone is VisionDistance
		// on each side, and a FloaterCamera on its animation turns the cone.
		FloatingBaddy f = PlayerLoop.Prefab("Floater", typeof(FloatingBaddy), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Health), typeof(EnemyAttack), typeof(HackableObject), typeof(AudioSource)).GetComponent<FloatingBaddy>();
		f.gameObject.layer = LayerMask.NameToLayer("FloatingCharacter");
		f.myRigidbody = f.rigidbody;
		f.myRigidbody.useGravity = false;
		f.hackComponent = f.GetComponent<HackableObject>();
		f.hackComponent.ourHealth = f.health = f.GetComponent<Health>();
		f.ourAnim = Part<SkeletonAnimation>(f, "Anim");
		f.Body = f.ourAnim.transform;
		f.attack = f.GetComponent<EnemyAttack>();
		f.attack.thisBaddy = f;
		f.mask = ground;
		FloaterFOV fov = f.fov = Part<FloaterFOV>(f, "FOV");
		fov.thisBaddy = f;
		fov.enemyAttack = f.attack;
		fov.anim = f.ourAnim;
		fov.mask = ground;
		fov.visionSprite = fov.gameObject.AddComponent<tk2dSlicedSprite>();
		BoxCollider cone = fov.gameObject.AddComponent<BoxCollider>();
		cone.isTrigger = true;
		cone.center = new Vector3(f.VisionDistance / 2f, 0f, 0f);
		cone.size = new Vector3(f.VisionDistance, f.VisionDistance, 4f);
		FloaterCamera eye = f.ourAnim.gameObject.AddComponent<FloaterCamera>();
		eye.fov = fov;
		eye.anim = f.ourAnim;
		return f;
	}

	public static T Spawn<T>(MapObjectSpawner mapo, T prefab, Vector3 at) where T : Baddy
	{
		// The cast holds because PlaceBaddyAt is given a prefab of type T. Every spawn faces
		// right.
		return (T)mapo.baddyPlacementManager.PlaceBaddyAt(prefab, at, CharacterDirection.Right);
	}

	static CopterBaddy Copter(string name, LayerMask ground)
	{
		// A copter with its gun, light, casing particles, bullet hit and bullet streak prefabs.
		// Its gun and sight mask is the given ground plus the Player layer.
		CopterBaddy c = PlayerLoop.Prefab(name, typeof(CopterBaddy), typeof(Rigidbody), typeof(BoxCollider), typeof(Health), typeof(CopterAttack)).GetComponent<CopterBaddy>();
		c.gameObject.layer = LayerMask.NameToLayer("FloatingCharacter");
		c.myRigidbody = c.rigidbody;
		c.myRigidbody.useGravity = false;
		c.health = c.GetComponent<Health>();
		c.ourAnim = Part<SkeletonAnimation>(c, "Anim");
		c.ourAnim.skeletonName = "PoliceCopter";
		c.Body = c.ourAnim.transform;
		c.attack = c.GetComponent<CopterAttack>();
		c.copterAttack = c.attack;
		c.attack.thisBaddy = c;
		c.attack.ourAnim = c.ourAnim;
		c.mask = c.GunMask = ground | LayerMask.GetMask("Player");
		c.GunLight = Part<Light>(c, "GunLight");
		c.casingFX = Part<ParticleSystem>(c, "Casings");
		c.BulletHitPrefab = PlayerLoop.Prefab("BulletHit", typeof(ParticleSystem));
		c.BulletStreakPrefab = PlayerLoop.Prefab("BulletStreak", typeof(tk2dSlicedSprite), typeof(BulletStreak)).GetComponent<tk2dSlicedSprite>();
		c.BulletStreakPrefab.GetComponent<BulletStreak>().theSprite = c.BulletStreakPrefab;
		return c;
	}

	public static void Cops(MapObjectSpawner mapo)
	{
		CopManager cops = mapo.alarmManager.copManager;
		LayerMask ground = LayerMask.GetMask("Default");
		cops.SkullCopter = Copter("SkullCopter", ground);
		CopterBaddy copter = Copter("PoliceCopter", ground);
		// The police copter is a CopterBaddy with a PoliceBaddy added. The skull copter is built
		// the same way without one.
		PoliceBaddy police = copter.gameObject.AddComponent<PoliceBaddy>();
		police.copterBaddy = copter;
		police.copterAttack = copter.attack;
		police.bodyRenderer = copter.Body.renderer;
		police.myRigidbody = copter.myRigidbody;
		police.TileCrumbleFX = PlayerLoop.Prefab("TileCrumbleFX", typeof(ParticleSystem));
		cops.PoliceCopterPrefab = copter;
		// The police bot is a guard without an ear, with a CopBaddy that talks through the added
		// AudioSource. The van carries the same bot prefab.
		GoombaBaddy bot = Guard("PoliceBot", false);
		CopBaddy cop = bot.gameObject.AddComponent<CopBaddy>();
		bot.gameObject.AddComponent<AudioSource>();
		cop.thisBaddy = bot;
		cop.ourAttack = bot.ourFOV.enemyAttack;
		cop.bodyRenderer = bot.Body.renderer;
		cop.thingsToSay.Add(Resources.Load("Audio/CopBot_Freeze") as AudioClip);
		cops.PoliceBotPrefab = bot;
		cops.CopVanPrefab = PlayerLoop.Prefab("CopVan", typeof(CopVan)).GetComponent<CopVan>();
		cops.CopVanPrefab.ourAnim = Part<SkeletonAnimation>(cops.CopVanPrefab, "Anim");
		cops.CopVanPrefab.ourAnim.skeletonName = "CopVan";
		cops.CopVanPrefab.PoliceBotPrefab = bot;
		DTileMap map = mapo.tileMap;
		// Blockers stand 60 beyond each edge of the building, at that side's ground height. With
		// 4-unit tiles and size_x 50, the right one is at x 260.
		Scene.Add<Transform>("LevelBlocker_left").position = new Vector3(-60f, map.groundLevel_left * 4f, 0f);
		Scene.Add<Transform>("LevelBlocker_right").position = new Vector3(map.size_x * 4f + 60f, map.groundLevel_right * 4f, 0f);
	}

	public static SecCam Camera(MapObjectSpawner mapo, Vector3 at)
	{
		// The camera is instantiated from the placement manager's prefab. Its FOV must be given
		// the alarm manager before it can raise the alarm.
		SecCam cam = Object.Instantiate(mapo.baddyPlacementManager.SecurityCamera, at, Quaternion.identity) as SecCam;
		cam.ourFOV.Setup(mapo.alarmManager);
		return cam;
	}

	// A spot 5 in front of the guard with eyes.
	public static Vector3 InView() { return Watcher.transform.position + new Vector3(Watcher.direction == CharacterDirection.Left ? -5f : 5f, 0f, 0f); }

	/// <summary>
	/// A direct move: it also becomes the fall controller's safe point, and the velocity is cleared
	/// so the player does not slide on. Half a second follows.
	/// </summary>
	public static void Place(Vector3 at)
	{
		Player.transform.position = at;
		Player.jumpControler.fallController.DeclareSafePoint(at);
		Player.rigidbody.velocity = Vector3.zero;
		PlayerLoop.Seconds(0.5f);
	}

	public static JetpackBaddy Jet(MapObjectSpawner mapo)
	{
		DTileMap map = mapo.tileMap;
		// Spawned above the middle column, one row higher than the map's top row.
		return Spawn(mapo, mapo.baddyPlacementManager.jetpackBaddy, map.RealWorldPosition(map.size_x / 2, map.size_y + 1));
	}

	public static FloatingBaddy Floats(MapObjectSpawner mapo)
	{
		Vector3 p = Player.transform.position;
		// Spawned 8 up and 8 toward the player's nearer map edge: to the left when the player is
		// in the left half.
		return Spawn(mapo, Floater, p + new Vector3(p.x < mapo.tileMap.size_x * 2f ? -8f : 8f, 8f, 0f));
	}

	public static void Into(Component fov)
	{
		// After one second for the cone to take its place, the main camera is centered on the
		// cone's box and the player is put at its center.
		PlayerLoop.Seconds(1f);
		Vector3 c = fov.collider.bounds.center;
		Transform cam = UnityEngine.Camera.main.transform;
		cam.position = new Vector3(c.x, c.y, cam.position.z);
		Place(c);
	}

	public static void Purge()
	{
		GadgetsJob.Choose("Purge");
		Scene.Press(KeyCode.V);
	}

	// The player put on the street right of the building, far from the guards.
	public static Vector3 Street(MapObjectSpawner mapo)
	{
		DTileMap map = mapo.tileMap;
		// 30 past the building's right edge and 2 above the right ground level, with z kept.
		Place(new Vector3(map.size_x * 4f + 30f, map.groundLevel_right * 4f + 2f, Player.transform.position.z));
		return Player.transform.position;
	}

	// The player runs, holding Left or Right, until it is past x (or the seconds run out), then lets go and stops.
	public static void RunTo(float x, float seconds = 5f)
	{
		// The direction is chosen once from where the player stands. The wait ends when the player
		// reaches or passes x, or when the seconds run out. A and D are pressed directly, not
		// through the action bindings.
		bool left = x < Player.transform.position.x;
		KeyCode key = left ? KeyCode.A : KeyCode.D;
		Input.SetKey(key, true);
		Scene.RunUntil(() => left ? Player.transform.position.x <= x : Player.transform.position.x >= x, seconds);
		Input.SetKey(key, false);
		PlayerLoop.Seconds(0.5f);
	}

	// The player runs into the view of the guard with eyes, which raises the alarm.
	public static void Spotted(AlarmManager alarm)
	{
		// Stops 5 left of the guard with eyes. Setup has it facing left, so that spot is inside
		// its cone. Up to 2 seconds are then given for the alarm.
		RunTo(Watcher.transform.position.x - 5f);
		Scene.RunUntil(() => alarm.AlarmOn, 2f);
	}

	// The player stands beside the guard, facing it, and swings Attack until it is dead.
	public static int Kill(GoombaBaddy guard)
	{
		int swings = 0;
		// At most 20 swings. Before each, the player is put 2 from the guard on its own side,
		// facing it, since the guard may move. The count returned is 20 when the guard still
		// lives.
		for (; swings < 20 && !guard.health.isDead; swings++)
		{
			bool left = guard.transform.position.x < Player.transform.position.x;
			MeleeJob.Stand(Player, guard.transform.position + new Vector3(left ? 2f : -2f, 0f, 0f), left ? CharacterDirection.Left : CharacterDirection.Right);
			MeleeJob.Swing();
		}
		return swings;
	}

	/// <summary>
	/// Time with two decimals, padded to 6 characters, so 3.5 seconds prints as "  3.50s  ".
	/// </summary>
	static string At() { return Time.time.ToString("0.00").PadLeft(6) + "s  "; }

	public static string Alarm(AlarmManager alarm)
	{
		return "alarm " + (alarm.AlarmOn ? "on" : "off") + ", bells " + (alarm.audio.isPlaying ? "ringing" : "silent");
	}

	public static string Effects(MapObjectSpawner mapo)
	{
		AlarmManager alarm = mapo.alarmManager;
		RoomLight[] lights = mapo.tileMap.roomDecorator.AllRoomLights.Where(l => l != null).ToArray(); // the building's, also those out of the camera's reach
		Computer[] computers = Object.FindObjectsOfType<Computer>();
		Laser[] lasers = Object.FindObjectsOfType<Laser>();
		SecurityShutter[] shutters = Object.FindObjectsOfType<SecurityShutter>();
		// A light counts as red only when its color equals (1, 0.3, 0.3, 1) exactly.
		return "room lights red " + lights.Count(l => l.theLight != null && l.theLight.color == new Color(1f, 0.3f, 0.3f, 1f)) + "/" + lights.Length
			+ ", lasers on " + lasers.Count(l => l.deathTrigger.gameObject.activeSelf) + "/" + lasers.Length
			+ ", shutters shaking " + shutters.Count(s => s.ourAnim.state.GetCurrent(0) != null) + "/" + shutters.Length
			+ ", music " + alarm.musicManager.musicPlayer.clip.name
			+ ", mood " + Player.bodyRoot.GetComponent<SkeletonAnimation>().skeleton.FindSlot("Mouth").attachment?.Name
			+ ", computers draining " + computers.Count(c => c.ourAnim.state.GetCurrent(0)?.animation.Name == "Draining_01") + "/" + computers.Length
			+ ", camera zoom " + Player.GetComponent<PlayerCameraCommunicator>().Target.CoreZoomLevel;
	}

	public static void Run(Options o)
	{
		MapObjectSpawner mapo = Setup(o.Level, o.Seed);
		AlarmManager alarm = mapo.alarmManager;
		Vector3 start = Player.transform.position;
		Scene.Out.WriteLine(At() + "player at " + start + "; guard with eyes at " + Watcher.transform.position + " facing " + Watcher.direction + ", guard with an ear at " + Listener.transform.position + "; " + Alarm(alarm));
		// The purge is switched on before the player is put in view, so the seen flag and alarm
		// printed next show whether the purge hid him.
		Purge();
		Place(InView());
		Scene.Out.WriteLine(At() + "steam purge on (visible " + Player.playerVisibility.GetVisibility() + "), player put in the guard's view at " + Player.transform.position + ": seen " + Watcher.seenPlayer + ", " + Alarm(alarm));
		Vector3 street = Street(mapo);
		// The second Purge turns the purge off. The two cameras sit 6 up, at 6 and at 24 right of
		// the street spot.
		Purge();
		SecCam off = Camera(mapo, street + new Vector3(6f, 6f, 0f)), watching = Camera(mapo, street + new Vector3(24f, 6f, 0f));
		Scene.Out.WriteLine(At() + "player put on the street right of the building at " + street + ", purge off (visible " + Player.playerVisibility.GetVisibility() + "); security cameras at " + off.transform.position + " and " + watching.transform.position + ", sweeping (" + off.ouranim.state.GetCurrent(0).animation.Name + ")");
		// The EMP is chosen and used beside the first camera only. The output shows whether it
		// reached the second.
		string menu = GadgetsJob.Choose("EMP");
		Scene.Press(KeyCode.V);
		PlayerLoop.Seconds(0.5f);
		Scene.Out.WriteLine(At() + "toolkit menu " + menu + ": chose " + Player.playerToolkit.GetCurrentToolDisplayName() + ", UseTool: first camera enabled " + off.ourFOV.IsEnabled + " (" + off.ouranim.state.GetCurrent(0).animation.Name + "), second enabled " + watching.ourFOV.IsEnabled + ", EMP charge " + Player.EMP.GetPercentCount());
		// The player runs under the disabled camera and waits 4 seconds there, then runs to the
		// second camera and waits up to 4 seconds for the alarm.
		RunTo(off.transform.position.x);
		PlayerLoop.Seconds(4f);
		Scene.Out.WriteLine(At() + "ran under the disabled camera to " + Player.transform.position + " and stood 4 s: camera alarmed " + off.ourFOV.IsAlarmed + ", " + Alarm(alarm));
		RunTo(watching.transform.position.x);
		Scene.RunUntil(() => alarm.AlarmOn, 4f);
		float guard = Object.FindObjectsOfType<Baddy>().Min(b => Vector3.Distance(b.transform.position, Player.transform.position));
		Scene.Out.WriteLine(At() + "ran into the second camera's cone at " + Player.transform.position + ", nearest guard " + guard.ToString("0") + " away: camera alarmed " + watching.ourFOV.IsAlarmed + " (" + watching.ouranim.state.GetCurrent(0).animation.Name + "), " + Alarm(alarm) + "; disabled one " + off.ouranim.state.GetCurrent(0).animation.Name + ", enabled " + off.ourFOV.IsEnabled);
		PlayerLoop.Seconds(2f);
		Scene.Out.WriteLine(At() + Effects(mapo));
		Into(Watcher.ourFOV);
		Scene.Out.WriteLine(At() + "player put in the guard's view again at " + Player.transform.position + ": seen " + Watcher.seenPlayer + ", target " + Watcher.ourFOV.enemyAttack.GetTarget()?.name);
		Ear ear = Listener.GetComponent<Ear>();
		// First waits up to 5 seconds for the ear to go quiet, so HeardNoise after the run comes
		// from the run itself.
		Scene.RunUntil(() => !ear.HeardNoise, 5f);
		Vector3 from = Player.transform.position;
		RunTo(Listener.transform.position.x - 3f);
		Scene.RunUntil(() => ear.HeardNoise, 1f);
		Scene.Out.WriteLine(At() + "ran from " + from + " to " + Player.transform.position + " towards the guard with an ear, now at " + Listener.transform.position + ": heard " + ear.HeardNoise + " at " + ear.LastNoisePosition + ", ear badge " + Listener.GetComponentInChildren<EarUI>().bgImage.color + ", " + Alarm(alarm));
		// Marking the guard as an HVT before the kill lets the alarm manager's HVT count show it.
		Listener.gameObject.AddComponent<HVT>();
		int swings = Kill(Listener);
		PlayerLoop.Seconds(0.5f);
		Scene.Out.WriteLine(At() + "the player beside the guard with an ear, a high-value target, swung Attack " + swings + " times: dead " + Listener.health.isDead + ", HVTs killed " + alarm.GetHVTsKilled() + "; player health " + Player.playerHealth.GetHealth());
		// Back at the landing spot, the floater and the jetpack bot are spawned. The player is
		// then put into each one's cone in turn.
		Place(start);
		FloatingBaddy floater = Floats(mapo);
		JetpackBaddy jet = Jet(mapo);
		Into(jet.ourFOV);
		Scene.Out.WriteLine(At() + "player at " + Player.transform.position + " in a jetpack bot's angled cone: target " + jet.ourFOV.enemyAttack.GetTarget()?.name + ", cone " + (jet.ourFOV.isAlarmed ? "red" : "calm"));
		Into(floater.fov);
		Scene.Out.WriteLine(At() + "player at " + Player.transform.position + " in a floater's sweeping cone: target " + floater.attack.GetTarget()?.name + ", looking at " + floater.fov.LookingAngle.ToString("0") + " degrees, its camera bone at " + floater.ourAnim.skeleton.FindBone("Camera").rotation.ToString("0"));
	}
}

public static class PoliceJob
{
	public static string Arrived()
	{
		// One summary line of police on the map. Run prints it only when it differs from the last
		// one printed.
		CopVan[] vans = Object.FindObjectsOfType<CopVan>();
		return "vans " + string.Join(" ", vans.Select(v => v.transform.position.x.ToString("0"))) + ", police bots " + Object.FindObjectsOfType<CopBaddy>().Length
			+ ", copters " + string.Join(" ", Object.FindObjectsOfType<CopterBaddy>().Select(c => c.name + " " + c.transform.position.ToString("0")));
	}

	public static CopterBaddy Copter(MapObjectSpawner mapo, Vector3 at)
	{
		// Spawned 1 nearer the camera on z than the point given.
		return (CopterBaddy)SensesJob.Spawn(mapo, mapo.alarmManager.copManager.PoliceCopterPrefab, at + new Vector3(0f, 0f, -1f));
	}

	public static Tile Smash(MapObjectSpawner mapo)
	{
		DTileMap map = mapo.tileMap;
		Vector3 p = SensesJob.Player.transform.position;
		// The wall tile nearest the player, among tiles the map returns for their own coordinates.
		// First throws when the map has none. The camera is moved 40 back in front of it, and a
		// copter is spawned on it.
		Tile wall = map.map_data.Cast<Tile>().Where(t => t.GetTileType() == TileType.Wall && map.GetTile(t.mapX, t.mapY) == t).OrderBy(t => Vector3.Distance(map.RealWorldPosition(t.mapX, t.mapY), p)).First();
		Vector3 at = map.RealWorldPosition(wall.mapX, wall.mapY);
		UnityEngine.Camera.main.transform.position = at + new Vector3(0f, 0f, -40f);
		Copter(mapo, at);
		PlayerLoop.Seconds(0.5f);
		return wall;
	}

	public static CopterBaddy Hunt(MapObjectSpawner mapo)
	{
		PlayerHealth player = SensesJob.Player.playerHealth;
		// Both guards are removed, so only the copter can hurt the player. The wait ends once
		// casing particles show a shot, or after 20 seconds.
		Object.Destroy(SensesJob.Watcher.gameObject);
		Object.Destroy(SensesJob.Listener.gameObject);
		CopterBaddy c = Copter(mapo, player.transform.position + new Vector3(0f, 12f, 0f));
		Scene.RunUntil(() => c.casingFX.particleCount > 0, 20f);
		return c;
	}

	public static void Run(Options o)
	{
		// The police job defaults to level 5. --seconds gives how long the arrivals are watched,
		// 25 by default.
		int level = o.LevelOr(5);
		float seconds = o.Float("seconds", 25f);
		MapObjectSpawner mapo = SensesJob.Setup(level, o.Seed);
		SensesJob.Spotted(mapo.alarmManager);
		Scene.Out.WriteLine(Time.time.ToString("0.0").PadLeft(6) + "s  on level " + level + " the player ran into the guard's view at " + SensesJob.Player.transform.position.ToString("0") + ": seen " + SensesJob.Watcher.seenPlayer + ", " + SensesJob.Alarm(mapo.alarmManager));
		string last = "";
		// One check per second of game time, printing only changes. The number of lines depends on
		// how often the police on the map change.
		for (float t = 0f; t < seconds; t += 1f)
		{
			PlayerLoop.Seconds(1f);
			string now = Arrived();
			if (now != last) Scene.Out.WriteLine(Time.time.ToString("0.0").PadLeft(6) + "s  " + (last = now));
		}
		Tile wall = Smash(mapo);
		Scene.Out.WriteLine(Time.time.ToString("0.0").PadLeft(6) + "s  a police copter put into the wall tile " + wall.mapX + "," + wall.mapY + " nearest the player: the tile is now " + wall.GetTileType());
		PlayerHealth player = SensesJob.Player.playerHealth;
		CopterBaddy c = Hunt(mapo);
		Scene.Out.WriteLine(Time.time.ToString("0.0").PadLeft(6) + "s  a police copter put 12 above the player " + player.transform.position.ToString("0") + " is at " + c.transform.position.ToString("0") + ", " + c.GetBehaviour() + " (" + c.ourAnim.state.GetCurrent(1)?.animation.Name + "), shots fired " + c.casingFX.particleCount + ", player " + (player.isDead ? "shot dead" : "alive"));
	}
}
