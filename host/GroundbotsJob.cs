// Job groundbots: each ground enemy kind placed by the spawner in a room with the player; its behaviour and the player's health over time.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using static Scene;

public static class GroundbotsJob
{
	/// <summary>
	/// The kinds Prefab accepts, and the default list for Run's kinds option; Prefab throws
	/// ArgumentException on any other name.
	/// </summary>
	public static readonly string[] Kinds = { "guard", "gatbot", "shieldbot", "turret", "flipbot", "brainbot", "jumper", "hopper", "bikebot", "teslabot", "widebot" };

	/// <summary>
	/// Finds the child named Anim, which Kit creates through Part, so this only works on a baddy
	/// that has already been through Kit.
	/// </summary>
	public static SkeletonAnimation Anim(Baddy b) { return b.transform.Find("Anim").GetComponent<SkeletonAnimation>(); }

	/// <summary>
	/// Gives every ground bot the same base fitting: a capsule 3.4 tall centred at 1.7, so its
	/// bottom sits at the object's origin (1.7 - 3.4/2 = 0). It also sets 20 starting health, speed
	/// 3, the given vision, and the skeleton with its animation controller. Attack reads the
	/// health, VisionDistance and GoombaBaddy mask set here, so Kit must run before Attack.
	/// </summary>
	static T Kit<T>(T b, float vision, string skeleton = "Groundbot") where T : Baddy
	{
		b.gameObject.layer = LayerMask.NameToLayer("Character");
		CapsuleCollider capsule = b.GetComponent<CapsuleCollider>();
		capsule.center = new Vector3(0f, 1.7f, 0f);
		capsule.radius = 0.6f;
		capsule.height = 3.4f;
		b.health = b.GetComponent<Health>();
		b.health.StartingHealth = 20f;
		b.VisionDistance = vision;
		b.movementSpeed = 3f;
		SkeletonAnimation anim = Part<SkeletonAnimation>(b, "Anim");
		anim.skeletonName = skeleton;
		// An existing Body is kept; only a missing one falls back to the skeleton's transform.
		if (b.Body == null) b.Body = anim.transform;
		BaddyAnimationController ac = b.gameObject.AddComponent<BaddyAnimationController>();
		ac.thisBaddy = b;
		ac.ourAnimation = anim;
		GoombaBaddy g = b as GoombaBaddy;
		// Only a GoombaBaddy gets the rigidbody field and the Default/Doors mask; Attack copies
		// that mask into the field of view.
		if (g == null) return b;
		g.myRigidbody = g.rigidbody;
		g.mask = LayerMask.GetMask("Default", "Doors");
		return b;
	}

	/// <summary>
	/// Builds a fresh prefab holding T with a rigidbody, capsule, health and audio source, then
	/// fits it through Kit; used for kinds not taken from the placement manager's pools.
	/// </summary>
	static T New<T>(string name, float vision, string skeleton = "Groundbot") where T : Baddy
	{
		return Kit(PlayerLoop.Prefab(name, typeof(T), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Health), typeof(AudioSource)).GetComponent<T>(), vision, skeleton);
	}

	/// <summary>
	/// Adds attack A wired to the bot's health, an AudioAnimEventManager driven by the bot's
	/// skeleton, and, for a GoombaBaddy, a line field of view that hands what it sees to the
	/// attack.
	/// </summary>
	static A Attack<A>(Baddy b) where A : EnemyAttack
	{
		A a = b.gameObject.AddComponent<A>();
		a.thisBaddy = b;
		a.ourHealth = b.health;
		a.attackMask = LayerMask.GetMask("Default");
		a.attackLight = Part<Light>(b, "AttackLight");
		AudioAnimEventManager events = b.gameObject.AddComponent<AudioAnimEventManager>();
		events.ourAnimation = Anim(b);
		events.thisBaddy = b;
		events.enemyAttack = a;
		GoombaBaddy g = b as GoombaBaddy;
		if (g == null) return a;
		LineFOV fov = g.ourFOV = Part<LineFOV>(b, "FOV");
		fov.transform.localPosition = new Vector3(0f, 2f, 0f);
		fov.thisBaddy = b;
		fov.enemyAttack = a;
		fov.mask = g.mask;
		fov.Confusable = false;
		fov.RaiseAlarmIfSeesPlayer = false;
		fov.visionSprite = fov.gameObject.AddComponent<tk2dSlicedSprite>();
		BoxCollider cone = fov.gameObject.AddComponent<BoxCollider>();
		cone.isTrigger = true;
		// The trigger box runs from the eye out to VisionDistance along local x: a gatbot's vision
		// of 12 gives centre 6 and length 12.
		cone.center = new Vector3(b.VisionDistance / 2f, 0f, 0f);
		cone.size = new Vector3(b.VisionDistance, 2f, 4f);
		// On Ignore Raycast, the cone's trigger stays out of raycasts that use the default layers.
		fov.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		return a;
	}

	/// <summary>
	/// A close attack striking 2 ahead and 2 up, with its own damage zone on each call.
	/// </summary>
	static GoombaAttack Melee(Baddy b)
	{
		GoombaAttack a = Attack<GoombaAttack>(b);
		a.AttackOffset = new Vector3(2f, 2f, 0f);
		a.damageZone = Zone();
		return a;
	}

	/// <summary>
	/// A 4-unit trigger box dealing 25 damage with force 5; each call makes a new prefab.
	/// </summary>
	static DamageZone Zone()
	{
		DamageZone zone = PlayerLoop.Prefab("DamageZone", typeof(DamageZone), typeof(BoxCollider)).GetComponent<DamageZone>();
		zone.Damage = 25f;
		zone.force = 5f;
		zone.collider.isTrigger = true;
		((BoxCollider)zone.collider).size = new Vector3(4f, 4f, 4f);
		zone.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		return zone;
	}

	/// <summary>
	/// Returned as a tuple so the callers fill the gun mask, streak sprite and hit effect in one
	/// deconstructing assignment; the mask covers the Default and Player layers.
	/// </summary>
	static (LayerMask, tk2dSlicedSprite, GameObject) Gun()
	{
		BulletStreak streak = PlayerLoop.Prefab("BulletStreak", typeof(tk2dSlicedSprite), typeof(BulletStreak)).GetComponent<BulletStreak>();
		streak.theSprite = streak.GetComponent<tk2dSlicedSprite>();
		return (LayerMask.GetMask("Default", "Player"), streak.theSprite, PlayerLoop.Prefab("BulletHit", typeof(ParticleSystem)));
	}

	/// <summary>
	/// Builds the fitted bot for one kind. Guard, gatbot and shieldbot are taken from the spawner's
	/// pools and cast to GoombaBaddy, so the cast throws if a pool holds another type. Every other
	/// kind is made by New.
	/// </summary>
	public static Baddy Prefab(MapObjectSpawner mapo, string kind)
	{
		BaddyPlacementManager baddies = mapo.baddyPlacementManager;
		switch (kind)
		{
			case "guard":
				// Takes the first baddy of the first biped pool, so both lists must be non-empty.
				GoombaBaddy guard = Kit((GoombaBaddy)baddies.BipedBaddyPool[0].LevelBaddies[0], 4f);
				Melee(guard);
				EnemyUpgradeManager up = guard.gameObject.AddComponent<EnemyUpgradeManager>();
				up.thisBaddy = guard;
				up.anim = Anim(guard);
				// The upgrade is keyed to the profile's current level and raises speed from 3 to 4
				// and vision from 4 to 8.
				up.enemyUpgrades.Add(new EnemyUpgrade { SecurityLevel = mapo.tileMap.playerData.GetLevel(), movementSpeed = 4f, visionDistance = 8f });
				return guard;
			case "gatbot":
				GoombaBaddy gat = Kit((GoombaBaddy)baddies.GatBotBaddy, 12f);
				ShootingAttack shoot = Attack<ShootingAttack>(gat);
				shoot.ourAnim = Anim(gat);
				shoot.shootingType = ShootingType.BulletStreak;
				shoot.RaycastOverrideBasedOnDir = true;
				(shoot.GunMask, shoot.BulletStreakPrefab, shoot.BulletHitPrefab) = Gun();
				return gat;
			case "shieldbot":
				GoombaBaddy shield = Kit((GoombaBaddy)baddies.ShieldBot, 4f);
				Melee(shield);
				ShieldBot sb = shield.gameObject.AddComponent<ShieldBot>();
				sb.thisBaddy = shield;
				sb.myTransform = shield.transform;
				sb.ourHealth = shield.health;
				return shield;
			case "turret":
				// Vision 24 with speed 0: the turret holds its place and looks three times as far
				// as the gatbot.
				GoombaBaddy turret = New<GoombaBaddy>("Turret", 24f);
				turret.movementSpeed = 0f;
				TurretAttack ta = Attack<TurretAttack>(turret);
				ta.ourAnim = Anim(turret);
				ta.RaycastOverrideBasedOnDir = true;
				ta.ourAttackTime = 1f;
				(ta.GunMask, ta.BulletStreakPrefab, ta.BulletHitPrefab) = Gun();
				return turret;
			case "flipbot":
				GoombaBaddy flip = New<GoombaBaddy>("FlipBot", 8f);
				ChargerAttack charge = Attack<ChargerAttack>(flip);
				charge.ourAnim = Anim(flip);
				charge.AttackOffset = new Vector3(2f, 2f, 0f);
				charge.damageZone = Zone().gameObject;
				FlipBot fb = flip.gameObject.AddComponent<FlipBot>();
				fb.ourAnim = charge.ourAnim;
				fb.ourHealth = flip.health;
				// flip.ourFOV was set by Attack just above, so the FlipBot must be added after the
				// attack.
				fb.ourFOV = flip.ourFOV;
				fb.thisBaddy = flip;
				fb.ourAttack = charge;
				fb.ourAudio = flip.audio;
				return flip;
			case "brainbot":
				BrainBotBaddy brain = New<BrainBotBaddy>("BrainBot", 4f);
				brain.ourAnim = Anim(brain);
				brain.ourAttack = Melee(brain);
				// The Ear sends a message on hearing rather than attacking; Noise later finds this
				// same Ear with GetComponent.
				Ear ear = brain.ourEar = brain.gameObject.AddComponent<Ear>();
				ear.health = brain.health;
				ear.enemyAttack = brain.ourAttack;
				ear.Body = brain.Body;
				ear.AttackOnHearing = false;
				ear.SendMessageOnHearing = true;
				return brain;
			case "jumper":
				JumpingBaddy jump = New<JumpingBaddy>("Jumper", 4f);
				jump.myTransform = jump.transform;
				Melee(jump);
				jump.RandomStopChance = 0.002f;
				jump.RandomStopTimeMin = 0.5f;
				jump.RandomStopTimeMax = 1f;
				return jump;
			case "hopper":
				HopperBaddy hop = New<HopperBaddy>("Hopper", 4f);
				hop.ourAnim = Anim(hop);
				hop.myRigidbody = hop.rigidbody;
				hop.myRigidbody.drag = 2f;
				// The hopper's capsule shrinks to 1.2, centred at 0.6, so its bottom stays at the
				// origin as Kit's did.
				hop.GetComponent<CapsuleCollider>().height = 1.2f;
				hop.GetComponent<CapsuleCollider>().center = new Vector3(0f, 0.6f, 0f);
				hop.attack = Attack<EnemyAttack>(hop);
				hop.lineOfSightMask = LayerMask.GetMask("Default");
				hop.KillFX = PlayerLoop.Prefab("KillFX", typeof(ParticleSystem));
				return hop;
			case "bikebot":
				GoombaBaddy bike = New<GoombaBaddy>("BikeBot", 4f, "BikeBot");
				Attack<EnemyAttack>(bike);
				BikeBot bb = bike.gameObject.AddComponent<BikeBot>();
				bb.thisBaddy = bike;
				bb.ourAnim = Anim(bike);
				bb.ourHealth = bike.health;
				bb.bombLight = Part<Light>(bike, "BombLight");
				// The bike and its BikeBot share one ExplodingObject.
				bb.explodingObject = bike.ourExplodingObject = HazardsJob.Explosive(bike);
				WheeledBaddy wheels = bike.gameObject.AddComponent<WheeledBaddy>();
				wheels.thisBaddy = bike;
				wheels.skeletonAnim = bb.ourAnim;
				wheels.WheelBoneNames.Add("Wheel");
				return bike;
			case "teslabot":
				GoombaBaddy tesla = New<GoombaBaddy>("TeslaBot", 4f);
				Melee(tesla);
				TeslaBot tb = tesla.gameObject.AddComponent<TeslaBot>();
				tb.thisBaddy = tesla;
				tb.ourHealth = tesla.health;
				tb.ElecFieldLight = Part<Light>(tesla, "ElecField");
				tb.particleEffects.Add(Part<ParticleSystem>(tesla, "Sparks"));
				return tesla;
			case "widebot":
				GoombaBaddy wide = New<GoombaBaddy>("WideBot", 4f);
				Melee(wide);
				WideBot wb = wide.gameObject.AddComponent<WideBot>();
				wb.thisBaddy = wide;
				wb.myRigidbody = wide.rigidbody;
				wb.myHealth = wide.health;
				wb.ourAnim = Anim(wide);
				wb.ourDeadLight = Part<Light>(wide, "DeadLight");
				wb.ourDeadLight.enabled = false;
				return wide;
			default:
				throw new ArgumentException("no ground enemy " + kind);
		}
	}

	/// <summary>
	/// Looks for the first room, floor column and side s (1 or -1) where column e is blocked and
	/// the four floor tiles e-s..e-4s are open. Blocked means a hole in the floor, or a wall or
	/// interior door just above it. Open means a wall tile with empty space above. The player
	/// stands on the far tile, x = e-4s, kept between max(5, left) and min(size_x-6, right). With
	/// e=20 and s=1, x=16, the player is at world x 64, and the bot is at 64+8=72, two tiles nearer
	/// the blocked end (70.4 for a hopper).
	/// </summary>
	public static Room Place(MapObjectSpawner mapo, string kind)
	{
		DTileMap map = mapo.tileMap;
		Func<int, int, bool> open = (x, y) => map.map_data[x, y].GetTileType() == TileType.Wall && map.map_data[x, y + 1].IsEmpty();
		Func<int, int, bool> stop = (x, y) => map.map_data[x, y].IsEmpty() || map.map_data[x, y + 1].GetTileType() == TileType.Wall || map.map_data[x, y + 1].GetTileType() == TileType.InteriorDoor;
		var spot = (from r in map.GetRooms() from e in Enumerable.Range(r.left, r.width) from s in new[] { 1, -1 }
			where e - 4 * s >= Math.Max(5, r.left) && e - 4 * s <= Math.Min(map.size_x - 6, r.right) && stop(e, r.bottom) && Enumerable.Range(1, 4).All(k => open(e - k * s, r.bottom))
			select (r, x: e - 4 * s, s)).FirstOrDefault();
		DRoom room = spot.r;
		if (room == null) return null; // no room with a wall at one end and four open floor tiles before it
		foreach (Gold g in Object.FindObjectsOfType<Gold>()) Object.Destroy(g.gameObject);
		SolviLiaCharacterController p = mapo.thePlayer;
		// Tiles are 4 units high, so the top of the floor row is bottom*4+2.
		float floor = room.bottom * 4f + 2f;
		p.transform.position = new Vector3(spot.x * 4f, floor, p.transform.position.z);
		p.myRigidbody.velocity = Vector3.zero;
		// Setup turns the CameraManager off, so the camera is moved here, to the room's centre.
		Camera.main.transform.position = new Vector3(room.Center.x * 4f, room.Center.y * 4f, -40f);
		// Most bots face s, toward the blocked end; a turret or hopper faces -s, toward the
		// player.
		Baddy b = mapo.baddyPlacementManager.PlaceBaddyAt(Prefab(mapo, kind), new Vector3(spot.x * 4f + spot.s * (kind == "hopper" ? 6.4f : 8f), floor, p.transform.position.z - 0.6f), (CharacterDirection)(kind == "turret" || kind == "hopper" ? -spot.s : spot.s));
		// toward is -s, the direction from the bot's tile back to the player's.
		return new Room { room = room, bot = b, player = p, toward = (CharacterDirection)(-spot.s) };
	}

	public class Room { public DRoom room; public Baddy bot; public SolviLiaCharacterController player; public CharacterDirection toward; }

	/// <summary>
	/// Placement of the building's own baddies is turned off, so the room holds only the bot that
	/// Place puts there.
	/// </summary>
	public static MapObjectSpawner Setup(int level, string seed)
	{
		MapObjectSpawner mapo = MeleeJob.Setup(level, seed);
		mapo.baddyPlacementManager.DontPlaceBaddies = true;
		Camera cam = Camera.main;
		mapo.tileMap.bulletTime = cam.GetComponent<BulletTime>();
		// Gives the player prefab's noise zone a 1x1x4 trigger box; Noise relies on this zone
		// making footsteps that the brainbot's Ear hears.
		BoxCollider zone = mapo.PlayerPrefab.noiseGenerator.ourNoiseZone.gameObject.AddComponent<BoxCollider>();
		zone.isTrigger = true;
		zone.size = new Vector3(1f, 1f, 4f);
		zone.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		SpawnJob.Land(mapo);
		// This must come after SpawnJob.Land.
		Camera.main.GetComponent<CameraManager>().enabled = false; // the job points the camera at the bots itself
		return mapo;
	}

	// The player runs a few steps behind the bot, on the floor between them; its footsteps make the noise.
	public static void Noise(Room r)
	{
		// The run direction is the opposite of r.toward.
		FlyingbotsJob.RunUntilHeard(r.player, r.toward == CharacterDirection.Left ? "Right" : "Left", r.bot.GetComponent<Ear>());
		Scene.Out.WriteLine(At() + "the player runs to " + r.player.transform.position.ToString("0.0") + ", its footsteps heard: " + r.bot.GetComponent<Ear>().HeardNoise);
	}

	/// <summary>
	/// Game time with two decimals, padded to six characters, e.g. "  3.25s  ".
	/// </summary>
	static string At() { return Time.time.ToString("0.00").PadLeft(6) + "s  "; }

	public static string State(Baddy b, PlayerHealth h)
	{
		// In the air means a vertical speed above 1 in either direction.
		return b.GetBehaviour() + " facing " + b.direction + " at x " + b.transform.position.x.ToString("0.0") + (b.rigidbody != null && Mathf.Abs(b.rigidbody.velocity.y) > 1f ? ", in the air" : "") + (b.seenPlayer ? ", has seen the player" : "") + "; player health " + h.GetHealth() + (h.isDead ? " (dead)" : "");
	}

	/// <summary>
	/// Steps the game frame by frame for the given seconds, printing the state only when it
	/// changes. The comparison key drops everything from " at x" to the semicolon, so position,
	/// in-air and seen-player changes alone print nothing. A change of behaviour, facing or player
	/// health does print.
	/// </summary>
	public static void Watch(Baddy b, PlayerHealth h, float seconds)
	{
		string last = "";
		for (float t = 0f; t < seconds; t += PlayerLoop.frameTime)
		{
			PlayerLoop.Frame();
			string now = State(b, h);
			if (now.Substring(0, now.IndexOf(" at x")) + now.Substring(now.IndexOf(';')) != last) Scene.Out.WriteLine(At() + b.name + ": " + now);
			last = now.Substring(0, now.IndexOf(" at x")) + now.Substring(now.IndexOf(';'));
		}
	}

	public static void Run(Options o)
	{
		float seconds = o.Float("seconds", 16f);
		// The kinds option is a comma list, rejected unless every name is in Kinds.
		foreach (string kind in o.Value("kinds", Kinds, s => s.Split(','), k => k.All(Kinds.Contains), "kinds from " + string.Join(",", Kinds)))
		{
			// Each kind gets a fresh scene, so no bot or damage carries over to the next.
			Scene.Begin(o.Data);
			MapObjectSpawner mapo = Setup(o.Level, o.Seed);
			Room r = Place(mapo, kind);
			if (r == null)
			{
				Scene.Out.WriteLine(kind + ": no room with a wall at one end and four open floor tiles before it in this building; passed over");
				continue;
			}
			Scene.Out.WriteLine(kind + ": room " + r.room.left + ".." + r.room.right + " x " + r.room.bottom + ".." + r.room.top + ", player at " + r.player.transform.position.ToString("0.0") + ", " + r.bot.name + " at " + r.bot.transform.position.ToString("0.0"));
			// The half second watched first plus seconds - 0.5 after it makes the whole watch last
			// the seconds option, 16 by default.
			Watch(r.bot, r.player.playerHealth, 0.5f);
			if (kind == "brainbot") Noise(r);
			Watch(r.bot, r.player.playerHealth, seconds - 0.5f);
			Scene.Out.WriteLine("  exceptions: " + PlayerLoop.exceptions.Count);
		}
	}
}
