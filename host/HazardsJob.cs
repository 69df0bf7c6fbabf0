// Job hazards: the player put into spikes, a laser, a mine, an electric trap, a frazzler, gas and a buzz saw; a grenade on the stairs; a shutter dropping on the alarm, crushing what is under it, rising after its hack.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Object = UnityEngine.Object;
using static Scene;

public static class HazardsJob
{
	public static ExplodingObject Explosive(Component owner)
	{
		ExplodingObject bang = owner.gameObject.AddComponent<ExplodingObject>();
		bang.damageZone = PlayerLoop.Prefab("DamageZone", typeof(DamageZone)).GetComponent<DamageZone>();
		bang.damageZone.isExplosion = true;
		Trigger(bang.damageZone, new Vector3(4f, 4f, 8f));
		NoiseZone noise = PlayerLoop.Prefab("NoiseZone", typeof(NoiseZone)).GetComponent<NoiseZone>();
		noise.theSprite = noise.gameObject.AddComponent<tk2dSlicedSprite>();
		noise.NoiseFX = Part<ParticleSystem>(noise, "NoiseFX");
		bang.noiseZone = noise.gameObject;
		bang.TileExplosionFX = PlayerLoop.Prefab("TileExplosionFX");
		return bang;
	}

	public static BasicUILabel Label()
	{
		BasicUILabel label = PlayerLoop.Prefab("Label", typeof(BasicUILabel), typeof(CanvasGroup)).GetComponent<BasicUILabel>();
		label.ourTransform = label.gameObject.AddComponent<RectTransform>();
		label.ourCanvasGroup = label.GetComponent<CanvasGroup>();
		label.theText = Part<Text>(label, "Text");
		label.theImage = Part<Image>(label, "BG");
		label.glitchSize = label.gameObject.AddComponent<GlitchSize>();
		label.ourBlipDestroy = Blip(label);
		return label;
	}

	public static MapObjectSpawner Setup(string seed, int level = 4)
	{
		ES2.Save(20, "SwindleData.txt?tag=TotalCompletedHeists");
		MapObjectSpawner mapo = SpawnJob.Setup(level, seed, 20);
		Camera cam = Camera.main;
		cam.gameObject.AddComponent<CC_HueSaturationValue>();
		mapo.tileMap.bulletTime = cam.gameObject.AddComponent<BulletTime>();
		Mine mine = mapo.hazardPlacementManager.mine;
		mine.labelPrefab = mapo.ElecTrap.labelPrefab = mapo.Computer.labelPrefab = Label();
		foreach (Gold g in mapo.GoldPool.SelectMany(p => p.LevelGoldTypes)) g.labelPrefab = mine.labelPrefab;
		Blip(mapo.playerNameUI);
		Blip(mapo.useUI);
		mine.gameObject.AddComponent<AudioSource>();
		mine.ourExplodingObject = Explosive(mine);
		MineSensor sensor = Part<MineSensor>(mine, "Sensor");
		sensor.theMine = mine;
		Trigger(sensor, new Vector3(4f, 4f, 8f));
		SecurityShutter shutter = mapo.secShutterManager.secShutterPrefab;
		shutter.gameObject.AddComponent<AudioSource>();
		shutter.LandFX = Part<ParticleSystem>(shutter, "LandFX");
		shutter.ourDamage = Part<ShutterDamage>(shutter, "Damage");
		shutter.ourDamage.ourShutter = shutter;
		Trigger(shutter.ourDamage, new Vector3(2f, 2f, 8f)).center = new Vector3(0f, -2f, 0f);
		shutter.SecDoorCover = PlayerLoop.Prefab("ShutterCover", typeof(ShutterCover), typeof(BoxCollider), typeof(MeshRenderer)).GetComponent<ShutterCover>();
		shutter.SecDoorCover.ourHealth = shutter.SecDoorCover.gameObject.AddComponent<Health>();
		shutter.SecDoorCover.ourSprite = Part<tk2dSprite>(shutter.SecDoorCover, "Sprite");
		TileManager tiles = mapo.tileMap.tileManager;
		tiles.DebrisParticles = tiles.TileDestroy = tiles.CeilingDebris = PlayerLoop.Prefab("Debris", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		SensesJob.Jetpack(mapo.baddyPlacementManager.jetpackBaddy);
		SpawnJob.Land(mapo);
		return mapo;
	}

	public static void Put(Component c, Vector3 at)
	{
		c.transform.position = at;
		if (c is SolviLiaCharacterController p) SpawnJob.Put(p, at);
		Camera.main.transform.position = new Vector3(at.x, at.y, -40f);
	}

	public static bool BoltsShown(Laser laser)
	{
		return ((VectorLine)typeof(Lightning).GetField("theLine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(laser.lightning)).active;
	}

	public static SolviLiaCharacterController Fall(SolviLiaCharacterController player, Vector3 onto)
	{
		Put(player, onto + new Vector3(0f, 3f, 0f));
		player.rigidbody.velocity = new Vector3(0f, -10f, 0f);
		Scene.RunUntil(() => player.playerHealth.isDead, 2f);
		return player;
	}

	public static Frazzler Frazzler(MapObjectSpawner mapo, Vector3 at)
	{
		return ((GameObject)Object.Instantiate(mapo.Frazzler.gameObject, at, Quaternion.identity)).GetComponent<Frazzler>();
	}

	public static GassedTile Gas(Vector3 at)
	{
		GassedTile gas = Scene.Add<GassedTile>("Gas");
		Trigger(gas, new Vector3(4f, 4f, 8f));
		gas.transform.position = at;
		return gas;
	}

	public static Vector3 Floor(DTileMap map)
	{
		Tile t = map.map_data.Cast<Tile>().First(f => f.GetTileType() == TileType.Wall && f.mapY + 1 < map.size_y && map.map_data[f.mapX, f.mapY + 1].IsEmpty());
		return map.RealWorldPosition(t.mapX, t.mapY + 1);
	}

	public static BuzzSaw Saw(Vector3 at)
	{
		BuzzSaw saw = Scene.Add<BuzzSaw>("BuzzSaw");
		saw.transform.position = at;
		saw.mask = LayerMask.GetMask("Default");
		saw.ourAnim = Part<SkeletonAnimation>(saw, "Anim");
		DangerZone blade = Part<DangerZone>(saw, "Blade");
		blade.ourHealth = saw.gameObject.AddComponent<Health>();
		Trigger(blade, new Vector3(2f, 2f, 8f));
		return saw;
	}

	public static Slope Slope()
	{
		// A building with no stairs gets a flight on a floor, where a Steps tile would put it.
		DTileMap map = Object.FindObjectOfType<MapObjectSpawner>().tileMap;
		GameObject stairs = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(t => t.name.StartsWith("Slope_"))
			?? (GameObject)Object.Instantiate(map.tileManager.InteriorStairs, Floor(map) + new Vector3(0f, 0.05f, 0f), Quaternion.identity);
		stairs.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 2f);
		stairs.AddComponent<MeshRenderer>();
		Slope slope = stairs.AddComponent<Slope>();
		slope.ourHealth = stairs.AddComponent<Health>();
		slope.DestroyFX = PlayerLoop.Prefab("SlopeFX");
		Part<MeshRenderer>(slope, "Steps");
		return slope;
	}

	public static Grenade Grenade(Vector3 at, Vector3 velocity)
	{
		Grenade g = Scene.Add<Grenade>("Grenade");
		g.transform.position = at;
		g.velocity = velocity;
		g.gameObject.AddComponent<Rigidbody>();
		g.gameObject.AddComponent<BoxCollider>();
		g.ourExplodingObject = Explosive(g);
		g.ourExplodingObject.damageZone.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		g.ourAnim = Part<SkeletonAnimation>(g, "Anim");
		g.impactFX = Part<ParticleSystem>(g, "ImpactFX");
		g.smokeFX = Part<ParticleSystem>(g, "SmokeFX");
		g.ourAudio = g.gameObject.AddComponent<AudioSource>();
		return g;
	}

	public static string Track(SkeletonAnimation a, int track) { return a.state.GetCurrent(track)?.animation.Name; }

	public static Health Body(Vector3 at)
	{
		GameObject body = AchievementsJob.Cubebot(at);
		body.layer = LayerMask.NameToLayer("Character");
		return body.AddComponent<Health>();
	}

	public static int RemoteDetLabels()
	{
		return Object.FindObjectsOfType<BasicUILabel>().Count(l => l.gameObject.activeInHierarchy && l.theText.text == "> run REMOTEDET.EXE");
	}

	static string At() { return Time.time.ToString("0.00").PadLeft(6) + "s  "; }

	static string Dead(SolviLiaCharacterController p) { return "player health " + p.playerHealth.GetHealth() + ", dead " + p.playerHealth.isDead + (p.playerHealth.ourAttacker == null ? "" : " by " + p.playerHealth.ourAttacker.name); }

	static MapObjectSpawner mapo;
	static int level;

	// Tries other seeds until the building holds a shutter; a level may place none (level 5 never does).
	public static MapObjectSpawner WithShutter(string seed, int level = 4)
	{
		MapObjectSpawner m = Setup(seed, level);
		for (int i = 1; i < 20 && !Object.FindObjectsOfType<SecurityShutter>().Any(); i++)
		{
			Begin(Application.persistentDataPath);
			m = Setup(seed + i, level);
		}
		return m;
	}

	public static SecurityShutter Shutter(DTileMap map)
	{
		float size = map.GetColliderSize();
		return Object.FindObjectsOfType<SecurityShutter>().OrderBy(s => Enumerable.Range(1, 4).TakeWhile(d => map.map_data[Mathf.RoundToInt(s.transform.position.x / size), Mathf.RoundToInt(s.transform.position.y / size) - d].GetTileType() != TileType.Wall).Count()).LastOrDefault();
	}

	// Each part begins a fresh scene; the errors are counted over the whole run.
	static void Begin(string data)
	{
		var seen = PlayerLoop.exceptions.ToList();
		Scene.Begin(data);
		PlayerLoop.exceptions.AddRange(seen);
	}

	static SolviLiaCharacterController Fresh(Options o, string what)
	{
		Begin(o.Data);
		mapo = Setup(o.Seed, level);
		Scene.Out.WriteLine(At() + what);
		return mapo.thePlayer;
	}

	public static void Run(Options o)
	{
		level = o.LevelOr(4);
		SolviLiaCharacterController p = Fresh(o, "spikes");
		Scene.Out.WriteLine("level " + level + ", seed " + o.Seed + ", 20 heists in the profile; placed: " + SpawnJob.Counts());
		Spikes spikes = Object.FindObjectsOfType<Spikes>().FirstOrDefault();
		if (MeleeJob.Found(spikes, "spikes"))
		{
			Fall(p, spikes.transform.position);
			Scene.Out.WriteLine(At() + "player dropped onto spikes at " + spikes.transform.position + ": " + Dead(p));
			ExplodingObject bomb = Explosive(Scene.Add<Transform>("Bomb"));
			bomb.transform.position = spikes.transform.position;
			bomb.GoBang(1, 1, 0, mapo.tileMap);
			PlayerLoop.Frames(2);
			Scene.Out.WriteLine(At() + "explosion at the spikes: spikes dead " + spikes.health.isDead + ", trigger on " + spikes.collider.enabled);
		}

		p = Fresh(o, "laser");
		Laser laser = Object.FindObjectsOfType<Laser>().FirstOrDefault();
		if (MeleeJob.Found(laser, "laser"))
		{
			Put(p, laser.transform.position + new Vector3(6f, 2f, 0f));
			PlayerLoop.Frames(10);
			Put(p, laser.transform.position + new Vector3(0f, 2f, 0f));
			Scene.RunUntil(() => p.playerHealth.isDead, 1f);
			Scene.Out.WriteLine(At() + "player walked into the laser at " + laser.transform.position + ": " + Dead(p) + ", blackout " + mapo.hazardPlacementManager.blackoutMgr.Blackout);
			laser.Activate(false);
			Scene.Out.WriteLine(At() + "laser switched off: on " + laser.isOn + ", bolts shown " + BoltsShown(laser));
			laser.Activate(true);
			Scene.Out.WriteLine(At() + "laser switched on: on " + laser.isOn + ", bolts shown " + BoltsShown(laser));
			laser.OnHackComplete();
			laser.Activate(true);
			Scene.Out.WriteLine(At() + "laser hacked, then asked on: on " + laser.isOn);
		}

		p = Fresh(o, "mine");
		Mine mine = Object.FindObjectsOfType<Mine>().FirstOrDefault();
		if (MeleeJob.Found(mine, "mine"))
		{
			Vector3 minePos = mine.transform.position;
			Put(p, minePos + new Vector3(0f, 1f, 0f));
			PlayerLoop.Frames(2);
			Scene.Out.WriteLine(At() + "player stepped on the mine at " + minePos + ": counting down, " + Track(mine.ourAnim, 0));
			Scene.RunUntil(() => mine == null, 2f);
			PlayerLoop.Frames(2);
			Scene.Out.WriteLine(At() + "mine exploded " + (mine == null) + ": " + Dead(p));
		}

		p = Fresh(o, "hacked mine");
		mine = Object.FindObjectsOfType<Mine>().FirstOrDefault();
		if (MeleeJob.Found(mine, "mine"))
		{
			mine.OnHackComplete();
			mine.ShowRemoteDetSymbol(true);
			PlayerLoop.Frame();
			Scene.Out.WriteLine(At() + "remote detonation in reach of the mine: labels " + RemoteDetLabels() + ", showing " + mine.remoteDetShowing);
			mine.GetComponentInChildren<MineSensor>().SendMessage("OnTriggerEnter", p.collider);
			Scene.Out.WriteLine(At() + "player on a hacked mine: mine friendly " + mine.isFriendly + ", " + Track(mine.ourAnim, 0));
			mine.GetComponentInChildren<MineSensor>().SendMessage("OnTriggerEnter", AchievementsJob.Cubebot(mine.transform.position).collider);
			Scene.Out.WriteLine(At() + "a Cubebot onto the hacked mine: " + Track(mine.ourAnim, 0));
		}

		p = Fresh(o, "electric trap");
		ElecTrap trap = Object.FindObjectsOfType<ElecTrap>().FirstOrDefault();
		if (MeleeJob.Found(trap, "electric trap"))
		{
			trap.ShowRemoteDetSymbol(true);
			PlayerLoop.Frame();
			Scene.Out.WriteLine(At() + "remote detonation in reach of the electric trap: labels " + RemoteDetLabels());
			trap.ShowRemoteDetSymbol(false);
			PlayerLoop.Seconds(1f);
			Scene.Out.WriteLine(At() + "out of reach: labels " + RemoteDetLabels());
			Put(p, trap.transform.position + new Vector3(0f, 1f, 0f));
			Scene.RunUntil(() => p.playerHealth.isDead, 1f);
			Scene.Out.WriteLine(At() + "player onto the electric trap at " + trap.transform.position + ": " + Dead(p));
		}

		p = Fresh(o, "frazzler");
		Frazzler frazzler = Frazzler(mapo, SpawnJob.StartPoint() + new Vector3(8f, 6f, 0f));
		PlayerLoop.Frame();
		Put(p, frazzler.transform.position);
		p.CharacterState = CharacterState.WallJump;
		Scene.RunUntil(() => p.playerHealth.isDead, 1f);
		Scene.Out.WriteLine(At() + "player wall-jumping into a frazzler (sprite " + frazzler.theSprite.color + "): " + Dead(p));

		p = Fresh(o, "gas");
		GassedTile gas = Gas(p.transform.position);
		PlayerLoop.Seconds(1f);
		Scene.Out.WriteLine(At() + "player in gas: double vision " + Camera.main.GetComponent<CC_DoubleVision>().enabled + ", hue " + Camera.main.GetComponent<CC_HueSaturationValue>().hue);
		PlayerLoop.Seconds(6f);
		Scene.Out.WriteLine(At() + "gas trigger on " + gas.collider.enabled + ", " + Dead(p));
		Scene.RunUntil(() => p.playerHealth.isDead, 20f);
		Scene.Out.WriteLine(At() + "after the gas: " + Dead(p));

		p = Fresh(o, "buzz saw");
		Vector3 at = Floor(mapo.tileMap);
		Put(p, at);
		BuzzSaw saw = Saw(at);
		Scene.RunUntil(() => p.playerHealth.isDead, 1f);
		Scene.Out.WriteLine(At() + "buzz saw made where the player stands at " + at + " dropped to " + saw.transform.position + ", wheel turned " + saw.ourAnim.skeleton.FindBone("Buzzsaw").rotation.ToString("0") + " degrees; " + Dead(p));
		saw = Saw(SpawnJob.StartPoint() + new Vector3(0f, 40f, 0f));
		PlayerLoop.Frames(3);
		Scene.Out.WriteLine(At() + "buzz saw with no ground under it: destroyed " + (saw == null));

		Fresh(o, "grenade");
		Slope slope = Slope();
		if (MeleeJob.Found(slope, "stairs"))
		{
			Grenade g = Grenade(slope.transform.position + new Vector3(0f, 3f, 0f), new Vector3(0f, -15f, 0f));
			PlayerLoop.Seconds(1f);
			Scene.Out.WriteLine(At() + "grenade thrown down onto the stairs at " + slope.transform.position + ": sparks " + g.impactFX.particleCount + ", animations " + Track(g.ourAnim, 1) + ", " + Track(g.ourAnim, 2));
			PlayerLoop.Seconds(2.5f);
			Scene.Out.WriteLine(At() + "fuse burnt down: " + Track(g.ourAnim, 2) + ", smoke " + g.smokeFX.enableEmission + ", stairs dead " + slope.ourHealth.isDead);
			Scene.RunUntil(() => g == null, 3f);
			PlayerLoop.Seconds(0.5f);
			Scene.Out.WriteLine(At() + "grenade exploded " + (g == null) + ": stairs dead " + slope.ourHealth.isDead + ", collider on " + slope.collider.enabled + ", shown " + slope.renderer.enabled + ", steps shown " + slope.transform.GetChild(0).gameObject.activeSelf + ", debris " + (GameObject.Find("SlopeFX(Clone)") != null));
		}

		Begin(o.Data);
		p = (mapo = WithShutter(o.Seed, level)).thePlayer;
		Scene.Out.WriteLine(At() + "shutter");
		SecurityShutter shutter = Shutter(mapo.tileMap);
		if (MeleeJob.Found(shutter, "shutter"))
		{
			Vector3 top = shutter.transform.position;
			Put(p, top + new Vector3(8f, -4f, 0f));
			Put(shutter, top);
			Health under = Body(top + new Vector3(0f, -4f, 0f));
			mapo.alarmManager.AlarmOn = true;
			Scene.Out.WriteLine(At() + "alarm on " + mapo.alarmManager.IsAlarmOn() + "; shutter at " + top);
			Scene.RunUntil(() => shutter.gameObject.layer == LayerMask.NameToLayer("InteractiveObject"), 30f);
			PlayerLoop.Seconds(3f);
			Health late = Body(shutter.transform.position + new Vector3(0f, -2f, 0f));
			PlayerLoop.Frames(3);
			Scene.Out.WriteLine(At() + "shutter dropped to " + shutter.transform.position + ", covers " + shutter.ourCovers.Count + "; guard under it crushed " + under.isDead + (under.ourAttacker == null ? "" : " by " + under.ourAttacker.name) + ", one put under it after it stopped crushed " + late.isDead);
			shutter.OnHackComplete();
			Camera.main.transform.position = new Vector3(-400f, 0f, -40f);
			PlayerLoop.Seconds(2f * shutter.ourCovers.Count + 3f);
			Scene.Out.WriteLine(At() + "after its hack the shutter rose to " + shutter.transform.position + ", covers left " + shutter.ourCovers.Count);
		}
		Scene.Out.WriteLine("exceptions: " + PlayerLoop.exceptions.Count);
	}
}
