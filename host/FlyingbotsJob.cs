// Job flyingbots: a floater finds its way around walls to the player and launches drones, the thief steals beside the player, the leech drains the bank until the player's Attack fells its shields and it, the star and gas bots fall to that Attack, the cubebot climbs and squishes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Scene;

/// <summary>
/// Builds flying and unusual baddies from prefabs wired in code and sets each on the player in
/// small carved rooms. Setup fills the static prefab fields: the drone-launching Floater, the five
/// floating kinds and GasBot and Wall through Kinds, the ThiefBot, and the spawner's CubeBot, Leech
/// and jetpack guard. Run goes through Live, then the floater, thief, leech and cubebot parts, then
/// Others; each part starts with Fresh, which begins a new scene, runs Setup again, carves rows and
/// stands the player, so the static fields hold that scene's prefabs. Place, Strike and Beside do
/// the placing and the player's actions.
/// </summary>
public static class FlyingbotsJob
{
	/// <summary>
	/// Static prefab fields, assigned again by every Setup, so they are read only after the current
	/// scene's Setup.
	/// </summary>
	public static FloatingBaddy Floater;
	public static ThiefBot ThiefPrefab;
	public static FloatingBaddy Star, GasFly, BombFly, ElectroFly, FireFly;
	public static GoombaBaddy GasBot;
	public static WallBaddy Wall;

	static T Flyer<T>(string name) where T : Baddy
	{
		// Each flyer is a prefab on the FloatingCharacter layer with no gravity, its own Health
		// and a Body taken from a MeshRenderer child.
		T b = PlayerLoop.Prefab(name, typeof(T), typeof(Rigidbody), typeof(CapsuleCollider), typeof(AudioSource)).GetComponent<T>();
		b.gameObject.layer = LayerMask.NameToLayer("FloatingCharacter");
		b.rigidbody.useGravity = false;
		b.health = b.gameObject.AddComponent<Health>();
		b.Body = Part<MeshRenderer>(b, "Body").transform;
		return b;
	}

	static FloatingBaddy Floaty(string name, BasicUILabel label)
	{
		FloatingBaddy f = Flyer<FloatingBaddy>(name);
		// Kinematic, with a one-unit capsule, a skeleton named after the prefab, sight blocked by
		// the Default layer, and a hack component that shares the bot's health.
		f.myRigidbody = f.rigidbody;
		f.myRigidbody.isKinematic = true;
		f.GetComponent<CapsuleCollider>().height = 1f;
		f.ourAnim = Part<SkeletonAnimation>(f, "Anim");
		f.ourAnim.skeletonName = name;
		f.mask = LayerMask.GetMask("Default");
		f.hackComponent = f.gameObject.AddComponent<HackableObject>();
		f.hackComponent.ourHealth = f.health;
		f.labelPrefab = label;
		f.ExplodingSteam = Part<ParticleSystem>(f, "ExplodingSteam");
		// Each floating kind gets its explosion the same way as the hazards.
		HazardsJob.Explosive(f);
		return f;
	}

	// The floater's vision cone, as the floating guards' prefab holds it.
	static FloaterFOV Eye(FloatingBaddy f)
	{
		FloaterFOV fov = f.fov = Part<FloaterFOV>(f, "FOV");
		// Eye reads f.attack, so the attack must be assigned first, as Setup does for the floater
		// and Kinds does for the electro bot.
		fov.thisBaddy = f;
		fov.enemyAttack = f.attack;
		fov.anim = f.ourAnim;
		fov.mask = f.mask;
		fov.visionSprite = fov.gameObject.AddComponent<tk2dSlicedSprite>();
		fov.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		fov.RaiseAlarmIfSeesPlayer = false; // as the jetpack bot's here: the alarm is the senses job's
		// A box VisionDistance wide and tall, centred half that far ahead, so with VisionDistance
		// 20 the cone runs from the bot to 20 units out.
		BoxCollider cone = Trigger(fov, new Vector3(f.VisionDistance, f.VisionDistance, 4f));
		cone.center = new Vector3(f.VisionDistance / 2f, 0f, 0f);
		return fov;
	}

	static GoombaAttack Goomba(FloatingBaddy f)
	{
		GoombaAttack a = f.gameObject.AddComponent<GoombaAttack>();
		// The GoombaAttack also becomes the bot's own attack.
		f.attack = a;
		a.thisBaddy = f;
		a.ourHealth = f.health;
		return a;
	}

	static void Kinds(BasicUILabel label)
	{
		FloatingBaddy s = Star = Floaty("StarFlyBot", label);
		s.gameObject.layer = LayerMask.NameToLayer("Character"); // the layer its hack gives back, and that a downed bot leaves for the player's sensor
		StarFlyBot star = s.gameObject.AddComponent<StarFlyBot>();
		star.ourAnim = s.ourAnim;
		star.ourHealth = s.health;
		star.hackComponent = s.hackComponent;
		star.ourAttack = Goomba(s);
		star.ourLight = Part<Light>(s, "Light");
		// Normal and hacked fire use the same bullet prefab, with no gravity and a velocity not
		// taken from its scale.
		star.projectile = star.HackedBullet = PlayerLoop.Prefab("StarBullet", typeof(Bullet), typeof(Rigidbody), typeof(SphereCollider)).GetComponent<Bullet>();
		star.projectile.GetVelFromLocalScale = false;
		star.projectile.rigidbody.useGravity = false;

		GasFlyBot gas = (GasFly = Floaty("GasFlyBot", label)).gameObject.AddComponent<GasFlyBot>();
		gas.thisBaddy = GasFly;
		gas.ourAnim = GasFly.ourAnim;
		gas.ourHealth = GasFly.health;
		gas.ourAttack = Goomba(GasFly);
		GasVial vial = gas.gasVial = PlayerLoop.Prefab("GasVial", typeof(GasVial), typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource)).GetComponent<GasVial>();
		vial.ourAudio = vial.audio;
		vial.ourSprite = Part<tk2dSprite>(vial, "Sprite");
		vial.ourLiquid = Part<tk2dSprite>(vial, "Liquid");
		vial.gasFX = Part<ParticleSystem>(vial, "GasFX");
		vial.gasFXbg = Part<ParticleSystem>(vial, "GasFXbg");
		vial.dangerCollider = Gas(vial);
		// The vial's danger collider stays off until it breaks; Others checks it off before and on
		// after.
		vial.dangerCollider.enabled = false;

		GasBot = SensesJob.Guard("GasBot", false);
		GasBot.ourFOV.RaiseAlarmIfSeesPlayer = false; // as the floaters' here: the alarm is the senses job's
		GasBot gasBot = GasBot.gameObject.AddComponent<GasBot>();
		gasBot.thisBaddy = GasBot;
		gasBot.ourParticles = Part<ParticleSystem>(GasBot, "Gas");
		gasBot.ourParticles.gameObject.AddComponent<AudioSource>();
		// Emission starts off; Others waits for it to turn on once the bot is dead.
		gasBot.ourParticles.enableEmission = false;
		gasBot.ourParticlesBG = Part<ParticleSystem>(GasBot, "GasBG");
		gasBot.particlesToEnable = new List<ParticleSystem> { gasBot.ourParticles, gasBot.ourParticlesBG };
		gasBot.gasTile = Gas(GasBot).GetComponent<GassedTile>();
		// The gas tile is kept rather than destroyed on a timer, so Others can watch it switch
		// off.
		gasBot.gasTile.DestroyAfterTime = false;

		BombFlyBot bomb = (BombFly = Floaty("BombFlyBot", label)).gameObject.AddComponent<BombFlyBot>();
		bomb.thisBaddy = BombFly;
		bomb.ourDangerLight = Part<Light>(BombFly, "DangerLight");
		bomb.ourBody = BombFly.Body;
		// The bomb bot explodes through the ExplodingObject already on the floating body.
		bomb.explodingBit = BombFly.GetComponent<ExplodingObject>();
		Ear ear = bomb.ourEar = Part<Ear>(BombFly, "Ear");
		ear.gameObject.layer = LayerMask.NameToLayer("Character");
		// The ear is a unit-size trigger on the Character layer; with AttackOnHearing off, the
		// bomb bot reacts to noise through its own component.
		Trigger(ear, Vector3.one);
		ear.health = BombFly.health;
		ear.enemyAttack = Goomba(BombFly);
		ear.AttackOnHearing = false;
		ear.Body = BombFly.Body;

		ElectroFlyBot electro = (ElectroFly = Floaty("ElectroFlyBot", label)).gameObject.AddComponent<ElectroFlyBot>();
		electro.thisBaddy = ElectroFly;
		// The electro bot aims 6 units above its target.
		ElectroFly.TargetPosOffset = new Vector3(0f, 6f, 0f);
		electro.ourAnim = ElectroFly.ourAnim;
		electro.ourHealth = ElectroFly.health;
		electro.ourAttack = Goomba(ElectroFly);
		electro.ourFX = Part<ParticleSystem>(ElectroFly, "FX");
		electro.ourLight = Part<Light>(ElectroFly, "Light");
		electro.ourLightning = Part<Lightning>(ElectroFly, "Lightning");
		electro.mask = LayerMask.GetMask("Default", "Player");
		// Smoulder and hit effects share one particle prefab.
		electro.smoulderFX = electro.elecHit = PlayerLoop.Prefab("Smoulder", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		Eye(ElectroFly);

		FireFlyBot fire = (FireFly = Floaty("FireFlyBot", label)).gameObject.AddComponent<FireFlyBot>();
		fire.thisBaddy = fire.thisFloatingBaddy = FireFly;
		fire.ourAnim = FireFly.ourAnim;
		fire.ourFireAnim = Part<SkeletonAnimation>(FireFly, "Fire");
		fire.ourHealth = FireFly.health;
		fire.ourAttack = Goomba(FireFly);
		fire.ourTransform = FireFly.transform;
		fire.ourFireFX = Part<ParticleSystem>(FireFly, "FireFX");
		fire.ourLight = Part<Light>(FireFly, "Light");
		fire.lineOfSightMask = LayerMask.GetMask("Default");
		fire.AttackFX = PlayerLoop.Prefab("BurnFX", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		fire.theDamageZone = PlayerLoop.Prefab("FireZone", typeof(DamageZone)).GetComponent<DamageZone>();
		// The fire zone deals 100 damage within an 8-unit cube and is owned by the fire bot's
		// health.
		fire.theDamageZone.Damage = 100f;
		fire.theDamageZone.ownerHealth = FireFly.health;
		Trigger(fire.theDamageZone, new Vector3(8f, 8f, 8f));

		// The wall crawler is on its own WallBaddy layer with a two-unit capsule and speed 3.
		Wall = Flyer<WallBaddy>("WallBaddy");
		Wall.myRigidbody = Wall.rigidbody;
		Wall.gameObject.layer = LayerMask.NameToLayer("WallBaddy");
		Wall.GetComponent<CapsuleCollider>().height = 2f;
		Wall.mask = LayerMask.GetMask("Default");
		Wall.movementSpeed = 3f;
	}

	static Collider Gas(Component owner)
	{
		// Both gas sources use a GasZone child with a 6 by 6 by 8 trigger; the collider is
		// returned.
		GassedTile gas = Part<GassedTile>(owner, "GasZone");
		return Trigger(gas, new Vector3(6f, 6f, 8f));
	}

	public static MapObjectSpawner Setup(string seed, int level = 2)
	{
		MapObjectSpawner mapo = MeleeJob.Setup(level, seed);
		DTileMap map = mapo.tileMap;
		// The pathfinder Run queries for the floater's route is attached to the tile map.
		map.gameObject.AddComponent<PathFinder>().tileMap = map;
		map.playerData.activePrograms.alarmManager = mapo.alarmManager;
		map.bulletTime = Camera.main.gameObject.AddComponent<BulletTime>();
		BaddyPlacementManager baddies = mapo.baddyPlacementManager;
		// No baddies are placed on their own; each part places its own.
		baddies.DontPlaceBaddies = true;
		BasicUILabel label = HazardsJob.Label();

		FloatingBaddy f = Floater = Floaty("Floater", label);
		LaunchAttack launch = f.gameObject.AddComponent<LaunchAttack>();
		f.attack = launch;
		launch.thisBaddy = f;
		launch.ourHealth = f.health;
		launch.ourAnimation = f.ourAnim;
		// Drone launch velocities lie between (-4, 8) and (4, 10).
		launch.minInitialLaunchVelocity = new Vector3(-4f, 8f, 0f);
		launch.maxInitialLaunchVelocity = new Vector3(4f, 10f, 0f);
		AudioAnimEventManager events = f.ourAnim.gameObject.AddComponent<AudioAnimEventManager>();
		events.ourAnimation = f.ourAnim;
		events.enemyAttack = launch;
		events.thisBaddy = f;
		// The floater fires once within 6 units.
		f.ProximityBeforeFiring = 6f;
		Eye(f);
		// Launched drones are MiniDrone copies whose kill and death effects share one prefab.
		MiniDrone drone = launch.ObjectToLaunch = Flyer<MiniDrone>("MiniDrone");
		drone.myRigidbody = drone.rigidbody;
		drone.attack = drone.gameObject.AddComponent<GoombaAttack>();
		drone.attack.thisBaddy = drone;
		drone.attack.ourHealth = drone.health;
		drone.KillFX = drone.DeathFX = PlayerLoop.Prefab("KillFX");

		// Kinds must run before the jetpack wiring below, which borrows the star bot's projectile.
		Kinds(label);
		GoombaBaddy guard = (GoombaBaddy)baddies.thiefBaddy;
		// The spawner's thief baddy is taken as a GoombaBaddy and given the ThiefBot behaviour,
		// moving at speed 13.
		ThiefBot t = ThiefPrefab = guard.gameObject.AddComponent<ThiefBot>();
		t.thisBaddy = guard;
		t.myTransform = guard.transform;
		t.ourHealth = guard.health;
		t.basicLabel = label;
		t.ourAnim = Part<SkeletonAnimation>(guard, "Anim");
		t.ourAnim.skeletonName = "Thief";
		t.ourRenderer = guard.Body.renderer;
		t.TeleportAway = t.TeleportIn = Part<ParticleSystem>(guard, "Teleport");
		guard.movementSpeed = 13f;

		CubebotBaddy cube = baddies.CubeBot;
		// The cubebot's rigidbody is kinematic.
		cube.myRigidbody.isKinematic = true;

		Leech leech = baddies.Leech = PlayerLoop.Prefab("Leech", typeof(Leech), typeof(AudioSource)).GetComponent<Leech>();
		leech.ourAnim = Part<SkeletonAnimation>(leech, "Anim");
		leech.ourHealth = leech.gameObject.AddComponent<Health>();
		Trigger(leech, new Vector3(3f, 3f, 4f)).gameObject.layer = LayerMask.NameToLayer("FloatingCharacter"); // the body the player's Attack finds
		leech.hackComponent = leech.gameObject.AddComponent<HackableObject>();
		leech.hackComponent.ourHealth = leech.ourHealth;
		leech.basicLabel = label;
		leech.floatingLightFX = Part<ParticleSystem>(leech, "FloatingLight");
		leech.DataLinePrefab = PlayerLoop.Prefab("DataLine", typeof(DataLine)).GetComponent<DataLine>();
		ShieldGenerator shield = PlayerLoop.Prefab("ShieldGenerator", typeof(ShieldGenerator)).GetComponent<ShieldGenerator>();
		// The leech's ShieldGenerator field and the generator's own health are the same Health, so
		// striking a generator changes what the leech reads.
		leech.ShieldGenerator = shield.ourHealth = shield.gameObject.AddComponent<Health>();
		shield.ourSprite = Part<tk2dSprite>(shield, "Sprite");
		// Generators sit on the FloatingCharacter layer like the leech's body, so the player's
		// Attack finds them too.
		Trigger(shield, new Vector3(2f, 2f, 4f)).gameObject.layer = LayerMask.NameToLayer("FloatingCharacter");
		// The leech warning UI is taken from children of the highlighter GUI.
		baddies.LeechWarningCanvas = Part<CanvasGroup>(mapo.highlighterGUI, "LeechWarning");
		baddies.LeechTextBG = Part<Image>(baddies.LeechWarningCanvas, "BG");
		baddies.LeechText = Part<Text>(baddies.LeechWarningCanvas, "Text");
		Camera.main.gameObject.AddComponent<CC_HueSaturationValue>();
		SensesJob.Jetpack(baddies.jetpackBaddy);
		// The player's noise zone is a 1 by 1 by 8 trigger on Ignore Raycast, which the bomb bot's
		// ear picks up.
		Trigger(mapo.PlayerPrefab.noiseGenerator.ourNoiseZone, new Vector3(1f, 1f, 8f)).gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		JetpackBaddy jet = baddies.jetpackBaddy;
		((JetpackAttack)jet.ourFOV.enemyAttack).Arrow = Star.GetComponent<StarFlyBot>().projectile.gameObject;
		jet.ourFOV.RaiseAlarmIfSeesPlayer = false;
		jet.ourAnim.skeletonName = "JetpackBot";
		SpawnJob.Land(mapo);
		Camera.main.GetComponent<CameraManager>().enabled = false; // the job points the camera at the bots itself
		return mapo;
	}

	// Rows from the top, '#' a wall and '.' an empty tile; (x, y) is the bottom left.
	public static void Carve(DTileMap map, int x, int y, params string[] rows)
	{
		// The box spans the carved tiles in world units: Room at (10, 2) covers from (38, 6) over
		// 28 by 28; any collider inside that is not a tile or part of the player loses its object.
		Rect box = new Rect(x * 4 - 2, y * 4 - 2, rows[0].Length * 4, rows.Length * 4);
		foreach (Collider c in Object.FindObjectsOfType<Collider>())
			if (box.Contains(c.transform.position) && c.GetComponent<Tile>() == null && c.transform.root != map.mapObjectSpawner.thePlayer.transform) Object.Destroy(c.gameObject);
		for (int r = 0; r < rows.Length; r++)
			for (int c = 0; c < rows[r].Length; c++)
				map.map_data[x + c, y + rows.Length - 1 - r].SetTileType(rows[r][c] == '#' ? TileType.Wall : TileType.Empty);
	}

	public static T Place<T>(MapObjectSpawner mapo, T prefab, int x, int y, CharacterDirection facing = CharacterDirection.Left) where T : Baddy
	{
		// Placed at the tile's world position pushed to the standard character depth, then the
		// camera is moved onto it.
		T b = (T)mapo.baddyPlacementManager.PlaceBaddyAt(prefab, mapo.tileMap.RealWorldPosition(x, y) + new Vector3(0f, 0f, mapo.standardCharacterDepth), facing);
		return Look(b);
	}

	static T Look<T>(T b) where T : Component
	{
		// Centres the camera on the object at z -40.
		Camera.main.transform.position = new Vector3(b.transform.position.x, b.transform.position.y, -40f);
		return b;
	}

	public static void Stand(SolviLiaCharacterController p, DTileMap map, int x, int y)
	{
		// Puts the player 1.95 below the tile's world position, keeps his depth, stops him and
		// waits 0.3 s.
		p.transform.position = map.RealWorldPosition(x, y) + new Vector3(0f, -1.95f, p.transform.position.z);
		p.myRigidbody.velocity = Vector3.zero;
		PlayerLoop.Seconds(0.3f);
	}

	// As HackJob.Beside, for a bot lying on the floor: the player stands on the same floor, its Sensor holding the bot.
	public static void Beside(SolviLiaCharacterController p, Component c)
	{
		// Facing left he goes 1.6 to the bot's right, facing right 1.6 to its left, so he faces
		// it, 0.5 lower; 20 frames follow.
		SpawnJob.Put(p, c.transform.position + new Vector3(p.CurrentFacingDirection == CharacterDirection.Left ? 1.6f : -1.6f, -0.5f, 0f));
		p.myRigidbody.velocity = Vector3.zero;
		PlayerLoop.Frames(20);
	}

	// The player runs the way (Left or Right) until the ear hears its footsteps (a second at most).
	public static void RunUntilHeard(SolviLiaCharacterController p, string way, Ear ear)
	{
		// The key is held until the ear reports noise or a second passes, then released.
		Input.SetKey(HackJob.Key(way), true);
		Scene.RunUntil(() => ear.HeardNoise, 1f);
		Input.SetKey(HackJob.Key(way), false);
		PlayerLoop.Frames(2);
	}

	/// <summary>
	/// A 5 by 5 room whose middle column has a wall three tiles high from the floor, leaving the
	/// top two rows open.
	/// </summary>
	public static readonly string[] Room = { "#######", "#.....#", "#.....#", "#..#..#", "#..#..#", "#..#..#", "#######" };

	/// <summary>
	/// Hall is 5 by 2 inside, Tunnel 5 by 1, Shaft one tile wide and three high.
	/// </summary>
	public static readonly string[] Hall = { "#######", "#.....#", "#.....#", "#######" }, Tunnel = { "#######", "#.....#", "#######" }, Shaft = { "###", "#.#", "#.#", "#.#", "###" };

	public static ThiefBot Thief(MapObjectSpawner mapo, SolviLiaCharacterController p, float away)
	{
		// The thief appears away units to the player's left, 1 up and 0.6 nearer the camera.
		ThiefBot t = Object.Instantiate(ThiefPrefab, p.transform.position + new Vector3(-away, 1f, -0.6f), Quaternion.identity) as ThiefBot;
		t.thisBaddy.Setup(mapo.tileMap, p.playerHealth, mapo.levelStarter, mapo.alarmManager, mapo.baddyPlacementManager);
		return Look(t);
	}

	public static Leech Leech(MapObjectSpawner mapo)
	{
		BaddyPlacementManager b = mapo.baddyPlacementManager;
		// Half the map's width across at 4 units a tile, 15 units above the map's top.
		b.theLeech = (Leech)Object.Instantiate(b.Leech, new Vector3(mapo.tileMap.size_x * 2, mapo.tileMap.size_y * 4 + 15, mapo.standardCharacterDepth), Quaternion.identity);
		b.theLeech.Setup(mapo.tileMap.playerData, b.LeechWarningCanvas, b.LeechTextBG, b.LeechText, mapo.tileMap);
		return b.theLeech;
	}

	/// <summary>
	/// Adds the attacker's name when one is recorded.
	/// </summary>
	static string Dead(SolviLiaCharacterController p) { return "player dead " + p.playerHealth.isDead + (p.playerHealth.ourAttacker == null ? "" : " by " + p.playerHealth.ourAttacker.name); }

	public static string Path(List<Point> path) { return string.Join(" ", path.Select(p => "(" + p.X + "," + p.Y + ")")); }

	/// <summary>
	/// Time padded to six characters so the lines align.
	/// </summary>
	static string At() { return Time.time.ToString("0.00").PadLeft(6) + "s  "; }

	public static void Run(Options o)
	{
		Live(o);
		MapObjectSpawner mapo = Fresh(o, Room, 4, out int x);
		DTileMap map = mapo.tileMap;
		SolviLiaCharacterController p = mapo.thePlayer;
		PlayerData data = map.playerData;
		// In Room at (x, 2) the wall stands in column x + 3 from row 3 to 5, so the floater at (x
		// + 2, 4) and the player at (x + 4, 3) are on opposite sides and the path has to go over
		// it.
		Point from = new Point(x + 2, 4), me = new Point(x + 4, 3);
		FloatingBaddy f = Place(mapo, Floater, from.X, from.Y);
		List<Point> path = PathFinder.Instance.GetPath(from, me);
		// Steps are reported as one fewer than the points in the path; costSoFar's size is the
		// tiles searched.
		Scene.Out.WriteLine(At() + "a room carved at (" + x + ",2), a wall in its middle; floater at tile (" + from.X + "," + from.Y + "), player at (" + me.X + "," + me.Y + "); path " + Path(path) + ", " + (path.Count - 1) + " steps, " + PathFinder.Instance.costSoFar.Count + " tiles searched");
		LaunchAttack launch = (LaunchAttack)f.attack;
		bool seen = Scene.RunUntil(() => launch.GetTarget() != null, 30f);
		Scene.Out.WriteLine(At() + "floater's sweeping cone " + (seen ? "sees the player: target " + launch.GetTarget().name : "saw no one within 30 s"));
		// Up to 20 s for the first drone; its launch velocity is reported.
		bool launched = Scene.RunUntil(() => launch.launchedBaddies.Count > 0, 20f);
		MiniDrone drone = launch.launchedBaddies.FirstOrDefault();
		Scene.Out.WriteLine(At() + "floater at " + f.transform.position + ", " + Vector3.Distance(f.transform.position, p.transform.position).ToString("0.0") + " from the player, plays " + f.ourAnim.state.GetCurrent(0)?.animation.Name + (launched ? ": drone launched at " + drone.rigidbody.velocity : ": launched nothing"));
		Scene.RunUntil(() => p.playerHealth.isDead, 10f);
		Scene.Out.WriteLine(At() + "drones launched " + launch.launchedBaddies.Count + ", " + Dead(p));

		mapo = Fresh(o, Hall, 4, out x);
		p = mapo.thePlayer;
		data = mapo.tileMap.playerData;
		// 1000 gold is added so there is something for the thief to take.
		data.AddGold(1000);
		int gold = data.GetGoldCount();
		ThiefBot t = Thief(mapo, p, 3f);
		Scene.RunUntil(() => data.GetGoldCount() < gold, 3f);
		Scene.Out.WriteLine(At() + "thief beside the player plays " + t.ourAnim.state.GetCurrent(2).animation.Name + "; haul " + gold + ", after the steal " + data.GetGoldCount());
		Vector3 was = t.transform.position;
		PlayerLoop.Seconds(1.5f);
		// Position compared after 1.5 s to tell whether the thief teleported.
		Scene.Out.WriteLine(At() + (t.transform.position == was ? "thief did not teleport, still at " + was : "thief teleported from " + was + " to " + t.transform.position));

		data.AddToBank(1000);
		int bank = data.GetBankCount();
		Leech leech = Leech(mapo);
		PlayerLoop.Seconds(5f);
		Scene.Out.WriteLine(At() + "leech dropped; bank " + bank + ", after 5s " + data.GetBankCount() + ", leech invincible " + leech.ourHealth.isInvincible);
		// Two swings while the shields still stand, to show the leech holding.
		int swings = Strike(p, leech.ourHealth, 2);
		Scene.Out.WriteLine(At() + "the player's Attack at the leech, " + swings + " swings: health " + leech.ourHealth.GetHealth());
		ShieldGenerator[] shields = Object.FindObjectsOfType<ShieldGenerator>();
		// Each generator is struck up to the default 15 swings.
		foreach (ShieldGenerator g in shields) Strike(p, g.ourHealth);
		PlayerLoop.Frames(2);
		Scene.Out.WriteLine(At() + "the player's Attack at the " + shields.Length + " shield generators: " + shields.Count(g => g.ourHealth.isDead) + " destroyed; leech invincible " + leech.ourHealth.isInvincible + ", hackable " + leech.hackComponent.enabled);
		swings = Strike(p, leech.ourHealth);
		// Bank read after the kill so the next 5 s show whether the drain stopped.
		bank = data.GetBankCount();
		PlayerLoop.Seconds(5f);
		Scene.Out.WriteLine(At() + "the player's Attack at the leech, " + swings + " swings: dead " + leech.ourHealth.isDead + ", bank " + bank + ", after 5s " + data.GetBankCount());

		mapo = Fresh(o, Tunnel, 2, out x);
		p = mapo.thePlayer;
		// In the Tunnel the cubebot starts one tile from the player, at x + 1 against his x + 2.
		CubebotBaddy cube = Place(mapo, mapo.baddyPlacementManager.CubeBot, x + 1, 3);
		Scene.RunUntil(() => p.playerHealth.isDead, 5f);
		Scene.Out.WriteLine(At() + "cubebot crawls at " + cube.transform.position + ": " + Dead(p));
		// A shaft carved over the same spot; its open column is x + 1, rows 3 to 5, where the next
		// cubebot is placed.
		Carve(mapo.tileMap, x, 2, Shaft);
		cube = Place(mapo, mapo.baddyPlacementManager.CubeBot, x + 1, 3);
		PlayerLoop.Seconds(1f);
		Scene.Out.WriteLine(At() + "cubebot in a shaft climbs to " + cube.transform.position + " playing " + cube.ourAnim.state.GetCurrent(0).animation.Name + ", landing dust on the " + (cube.landParticles.transform.position.x > cube.transform.position.x ? "right" : "left"));

		Others(o);
		Scene.Out.WriteLine("exceptions: " + PlayerLoop.exceptionsReported);
	}

	// Each part starts in a fresh scene with a fresh player, carved rows at (x, 2) and the player standing dx tiles in: the game heals no dead player.
	static MapObjectSpawner Fresh(Options o, string[] rows, int dx, out int x)
	{
		// Fresh uses level 2 unless another is given; x = size_x / 2 - 3 centres a 7-wide carve,
		// so size_x 40 gives x 17 and tiles 17 to 23.
		int level = o.LevelOr(2);
		Begin(o.Data);
		MapObjectSpawner mapo = Setup(o.Seed, level);
		x = mapo.tileMap.size_x / 2 - 3;
		Carve(mapo.tileMap, x, 2, rows);
		Stand(mapo.thePlayer, mapo.tileMap, x + dx, 3);
		return mapo;
	}

	// The player's own Attack (M) at a thing's health: once he and it are out of their hit states and it is off the ceiling (HitCollider's line to a thing
	// pressed up against it ends in the tile, and the swing misses), he is put beside it facing it and held
	// there through the swing, then put back where he stood; again until it dies or the swings run out. Gives the swings made.
	public static int Strike(SolviLiaCharacterController p, Health h, int swings = 15)
	{
		Vector3 was = p.transform.position;
		int made = 0;
		// Ends on the thing's death or when swings run out; the count made is returned.
		for (; made < swings && !h.isDead; made++)
		{
			// Up to 6 s for both to leave their hit states and for the 0.5 units above the thing
			// to be clear of the hit collider's block mask.
			Scene.RunUntil(() => !p.playerHealth.InHitState && !h.InHitState && !Physics.Linecast(h.transform.position, h.transform.position + new Vector3(0f, 0.5f, 0f), p.ourHitCollider.blockMask), 6f);
			for (int f = 0; f < 30; f++)
			{
				Vector3 at = h.collider.bounds.center;
				// If he stood at x 10 and the thing is at x 20, side is -1, so he is put at x 18,
				// 1.5 below its centre, facing right.
				int side = was.x < at.x ? -1 : 1;
				SpawnJob.Put(p, new Vector3(at.x + side * 2f, at.y - 1.5f, was.z));
				p.myRigidbody.velocity = Vector3.zero;
				p.faceDirection(side < 0 ? CharacterDirection.Right : CharacterDirection.Left);
				// M is down only on the second of the 30 frames: one press per swing while he is
				// held in place for the rest.
				Input.SetKey(KeyCode.M, f == 1);
				PlayerLoop.Frame();
			}
			// Put back where he stood before the first swing and stopped.
			SpawnJob.Put(p, was);
			p.myRigidbody.velocity = Vector3.zero;
			PlayerLoop.Seconds(0.3f);
		}
		return made;
	}

	static void Others(Options o)
	{
		MapObjectSpawner mapo = Fresh(o, Hall, 3, out int x);
		SolviLiaCharacterController p = mapo.thePlayer;
		// The gas fly bot hovers in the hall's upper row, level with the player's head.
		FloatingBaddy gf = Place(mapo, GasFly, x + 3, 4);
		Scene.RunUntil(() => Object.FindObjectOfType<GasVial>() != null, 3f);
		GasVial vial = Object.FindObjectOfType<GasVial>();
		bool off = !vial.dangerCollider.enabled;
		Scene.RunUntil(() => vial.dangerCollider.enabled, 3f);
		PlayerLoop.Seconds(0.5f);
		Scene.Out.WriteLine(At() + "gas fly bot drops a vial (gas off " + off + ") that breaks at " + vial.transform.position + ": gas on " + vial.dangerCollider.enabled + ", player gassed: hue " + Camera.main.GetComponent<CC_HueSaturationValue>().hue);
		// After 6 s the vial's gas state is read, then up to 20 s for the player to die.
		PlayerLoop.Seconds(6f);
		bool on = vial.dangerCollider.enabled;
		Scene.RunUntil(() => p.playerHealth.isDead, 20f);
		Scene.Out.WriteLine(At() + "6s on, gas on " + on + "; gassed " + Dead(p));

		mapo = Fresh(o, Hall, 1, out x);
		p = mapo.thePlayer;
		// The gas bot stands three tiles from the player, who starts one tile in.
		GoombaBaddy gb = Place(mapo, GasBot, x + 4, 3);
		PlayerLoop.Frame();
		int swings = Strike(p, gb.health);
		GasBot trump = gb.GetComponent<GasBot>();
		Scene.RunUntil(() => trump.ourParticles.enableEmission, 5f);
		Scene.Out.WriteLine(At() + "gas bot killed by the player's Attack in " + swings + " swings (dead " + gb.health.isDead + "), lying still it gasses: " + trump.ourParticles.enableEmission);
		Scene.RunUntil(() => !trump.gasTile.enabled, 12f);
		Scene.Out.WriteLine(At() + "gas bot's cloud emitting " + trump.ourParticles.enableEmission + ", gas tile on " + trump.gasTile.enabled);

		mapo = Fresh(o, Room, 5, out x);
		p = mapo.thePlayer;
		// In Room the electro bot starts two rows above the player, who stands at x + 5.
		FloatingBaddy ef = Place(mapo, ElectroFly, x + 5, 5);
		Scene.RunUntil(() => p.playerHealth.isDead, 6f);
		PlayerLoop.Frames(2);
		Scene.Out.WriteLine(At() + "electro fly bot over the player at " + p.transform.position + ", its cone's target " + (ef.attack.GetTarget()?.name ?? "none") + ", strikes down: " + Dead(p) + ", lightning blackout " + Object.FindObjectOfType<LightningBlackoutManager>().Blackout);

		mapo = Fresh(o, Hall, 5, out x);
		p = mapo.thePlayer;
		// The fire bot starts one tile left of the player and a row up.
		FloatingBaddy ff = Place(mapo, FireFly, x + 4, 4);
		Scene.RunUntil(() => p.playerHealth.isDead, 10f);
		Scene.Out.WriteLine(At() + "fire fly bot targets " + ff.attack.GetTarget()?.name + ", burns: " + Dead(p));

		mapo = Fresh(o, Room, 2, out x);
		JetpackBaddy jet = Place(mapo, mapo.baddyPlacementManager.jetpackBaddy, x + 1, 4, CharacterDirection.Right); // facing right, its cone (down to the right) holds the player
		Scene.RunUntil(() => Object.FindObjectOfType<Bullet>() != null, 8f);
		Bullet arrow = Object.FindObjectOfType<Bullet>();
		Scene.Out.WriteLine(At() + "jetpack bot at " + jet.transform.position + (jet.ourFOV.enemyAttack.GetTarget() == null ? " sees no one" : " sees the player, target " + jet.ourFOV.enemyAttack.GetTarget().name) + (arrow == null ? ", shot no arrow within 8 s" : ", shoots an arrow at " + arrow.rigidbody.velocity));

		mapo = Fresh(o, Room, 5, out x);
		p = mapo.thePlayer;
		// Next to the left wall at row 4; the direction is set and the bot attached to the wall
		// before Setup.
		WallBaddy w = Look((WallBaddy)Object.Instantiate(Wall, mapo.tileMap.RealWorldPosition(x + 1, 4), Quaternion.identity));
		w.direction = CharacterDirection.Right;
		w.AttachToWall();
		w.Setup(mapo.tileMap, p.playerHealth, mapo.levelStarter, mapo.alarmManager, mapo.baddyPlacementManager);
		float lo = 99f, hi = 0f;
		// Over 480 frames the lowest and highest y reached are kept.
		for (int i = 0; i < 480; i++) { PlayerLoop.Frame(); lo = Mathf.Min(lo, w.transform.position.y); hi = Mathf.Max(hi, w.transform.position.y); }
		Scene.Out.WriteLine(At() + "wall baddy attached at x " + w.transform.position.x + " crawls the wall between y " + lo.ToString("0.0") + " and " + hi.ToString("0.0"));
	}

	// The bots the player acts on: the star bot he downs with his Attack and hacks, the bomb fly bot that hears him run.
	static void Live(Options o)
	{
		MapObjectSpawner mapo = Fresh(o, Room, 5, out int x);
		SolviLiaCharacterController p = mapo.thePlayer;
		// The star bot starts in the upper left of the room, away from the player at x + 5.
		FloatingBaddy star = Place(mapo, Star, x + 1, 6);
		Scene.RunUntil(() => Object.FindObjectsOfType<Bullet>().Length > 0, 6f);
		Scene.Out.WriteLine(At() + "star bot fires a burst: " + string.Join(" ", Object.FindObjectsOfType<Bullet>().Select(b => b.rigidbody.velocity.ToString())));
		int swings = Strike(p, star.health);
		PlayerLoop.Seconds(3f);
		// After the kill and 3 s for the bot to fall, the player is put beside it to hack it.
		Beside(p, star);
		Scene.Out.WriteLine(At() + "the player's Attack, " + swings + " swings: star bot dead " + star.health.isDead + ", downed at " + star.transform.position + ", hackable " + star.hackComponent.isActive + "; Action held beside it: " + HackJob.Hack(p, star.hackComponent, 10f));
		// Up to 12 s for the friendly star bot to use up its hits.
		Scene.RunUntil(() => star.attack.friendlyAttacksRemaining <= 0, 12f);
		Scene.Out.WriteLine(At() + "star bot friendly " + star.friendly + ": hits left " + star.attack.friendlyAttacksRemaining);
		Scene.RunUntil(() => star == null, 6f);
		Scene.Out.WriteLine(At() + "star bot exploded " + (star == null) + ", " + Dead(p));

		mapo = Fresh(o, Hall, 5, out x);
		p = mapo.thePlayer;
		// The bomb fly bot sits two tiles to the player's left, the way RunUntilHeard sends him.
		FloatingBaddy bf = Place(mapo, BombFly, x + 3, 4);
		PlayerLoop.Seconds(0.5f);
		Ear ear = bf.GetComponentInChildren<Ear>();
		RunUntilHeard(p, "Left", ear);
		Scene.Out.WriteLine(At() + "the player runs left to " + p.transform.position.ToString("0.0") + ": bomb fly bot hears the player " + ear.HeardNoise + ", danger light " + bf.GetComponent<BombFlyBot>().ourDangerLight.color);
		Scene.RunUntil(() => bf == null, 6f);
		PlayerLoop.Seconds(0.5f);
		Scene.Out.WriteLine(At() + "bomb fly bot flew at the noise and exploded " + (bf == null) + ", " + Dead(p));
	}
}
