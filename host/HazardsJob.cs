// Job hazards: the player dropping onto spikes a bomb he laid then blows up; the player put into a laser, a mine, an electric trap, gas and a buzz saw; a grenade on the stairs; the player letting go of a laser's hack and hacking a laser, a mine and a shutter with Action held and marking hazards with the remote detonator; a shutter dropping on the alarm the player raises, crushing what is under it, rising after its hack.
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
		MapObjectSpawner mapo = HackJob.Setup(level, seed, 20, 2, null, null);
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
		HackJob.Hackable(mine.gameObject.AddComponent<HackableObject>(), "mine", 0, mine.labelPrefab);
		Trigger(mine, new Vector3(2f, 2f, 2f));
		MineSensor sensor = Part<MineSensor>(mine, "Sensor");
		sensor.theMine = mine;
		Trigger(sensor, new Vector3(2f, 4f, 8f));
		HackJob.Hackable(mapo.hazardPlacementManager.laser.ourHack, "laser", 0, mine.labelPrefab);
		SecurityShutter shutter = mapo.secShutterManager.secShutterPrefab;
		shutter.gameObject.AddComponent<AudioSource>();
		shutter.ourDamage = Part<ShutterDamage>(shutter, "Damage");
		shutter.ourDamage.ourShutter = shutter;
		Trigger(shutter.ourDamage, new Vector3(2f, 2f, 8f)).center = new Vector3(0f, -2f, 0f);
		TileManager tiles = mapo.tileMap.tileManager;
		tiles.DebrisParticles = tiles.TileDestroy = tiles.CeilingDebris = PlayerLoop.Prefab("Debris", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		SensesJob.Cops(mapo);
		SensesJob.Jetpack(mapo.baddyPlacementManager.jetpackBaddy);
		BombsJob.Remote(mapo);
		HackJob.Land(mapo);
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

	// The player is let go at rest 6 above the spot and falls onto it under gravity.
	public static SolviLiaCharacterController Fall(SolviLiaCharacterController player, Vector3 onto)
	{
		Put(player, onto + new Vector3(0f, 6f, 0f));
		player.rigidbody.velocity = Vector3.zero;
		Scene.RunUntil(() => player.playerHealth.isDead, 2f);
		return player;
	}

	// The player chooses bombs in the toolkit and lays one on the floor spot nearest the thing.
	public static Bomb BombBeside(SolviLiaCharacterController p, Component c)
	{
		Tool(p, "Bombs");
		return BombsJob.LayBomb(p, BombsJob.Floors(p.tileMap, null).OrderBy(v => Vector3.Distance(v, c.transform.position)).First());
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
		GameObject body = new GameObject("Body");
		body.transform.position = at;
		body.AddComponent<Rigidbody>().isKinematic = true;
		body.AddComponent<BoxCollider>();
		body.layer = LayerMask.NameToLayer("Character");
		return body.AddComponent<Health>();
	}

	public static int RemoteDetLabels()
	{
		return Object.FindObjectsOfType<BasicUILabel>().Count(l => l.gameObject.activeInHierarchy && l.theText.text == "> run REMOTEDET.EXE");
	}

	// The building's bots are sent away, as in the bombs job, so that none walks in on the player's hack.
	public static void Alone() { foreach (Baddy b in Object.FindObjectsOfType<Baddy>()) b.gameObject.SetActive(false); }

	public static Component[] Hazards() { return new[] { typeof(Mine), typeof(Laser), typeof(ElecTrap), typeof(Spikes) }.SelectMany(t => Object.FindObjectsOfType(t)).Cast<Component>().ToArray(); }

	// A spot on the floor 2 off the thing (or off where it will be), on a side with room to stand and clear of other hazards; null where neither is.
	public static Vector3? Side(Component c, Vector3? then = null)
	{
		DTileMap map = Object.FindObjectOfType<MapObjectSpawner>().tileMap;
		Vector3 at = then ?? c.transform.position;
		int x = Mathf.RoundToInt(at.x / 4f), y = Mathf.FloorToInt((at.y + 2f) / 4f);
		Component[] hazards = Hazards();
		foreach (int s in new[] { -1, 1 })
		{
			Vector3 v = new Vector3(at.x + 2f * s, y * 4f - 2f, at.z);
			if (BombsJob.Stand(map, x + s, y) && hazards.All(h => h == c || Vector3.Distance(h.transform.position, v) > 3f)) return v;
		}
		return null;
	}

	// Whether the player has room to stand where the thing is (not in a crawl space).
	public static bool Room(Component c)
	{
		Vector3 at = c.transform.position;
		return BombsJob.Stand(Object.FindObjectOfType<MapObjectSpawner>().tileMap, Mathf.RoundToInt(at.x / 4f), Mathf.FloorToInt((at.y + 2f) / 4f));
	}

	// The player stands there facing the thing: its Sensor holds the thing, its body keeps out of the thing's own trigger.
	public static void Before(SolviLiaCharacterController p, Component c)
	{
		Vector3 at = Side(c) ?? c.transform.position + new Vector3(-2f, -2f, 0f);
		p.faceDirection(at.x < c.transform.position.x ? CharacterDirection.Right : CharacterDirection.Left);
		BombsJob.Put(p, at);
	}

	// The player holds Tools and turns the toolkit menu with Left until the tool is chosen.
	public static string Tool(SolviLiaCharacterController p, string command)
	{
		GadgetsJob.Choose(p, command);
		PlayerLoop.Seconds(0.5f);
		return p.playerToolkit.GetCurrentToolDisplayName();
	}

	// A floor spot clear of hazards, the nearest one farther than the distance from the point; where none is, the farthest.
	public static Vector3 Spot(DTileMap map, Vector3 to, float beyond)
	{
		Component[] hazards = Hazards();
		var spots = BombsJob.Floors(map, null).Where(v => hazards.All(h => Vector3.Distance(h.transform.position, v) > 4f)).OrderBy(v => Vector3.Distance(v, to)).ToList();
		return spots.Where(v => Vector3.Distance(v, to) > beyond).DefaultIfEmpty(spots.Last()).First();
	}

	static string At() { return Time.time.ToString("0.00").PadLeft(6) + "s  "; }

	static string Dead(SolviLiaCharacterController p) { return "player health " + p.playerHealth.GetHealth() + ", dead " + p.playerHealth.isDead + (p.playerHealth.ourAttacker == null ? "" : " by " + p.playerHealth.ourAttacker.name); }

	static MapObjectSpawner mapo;
	static int level;

	// The floor spot below the shutter nearest it, clear of hazards and out of the way of every shutter (all drop on the alarm, each crushing
	// its column), from where the player sees it.
	public static Vector3 Inside(SecurityShutter shutter)
	{
		Vector3 top = shutter.transform.position;
		Component[] hazards = Hazards();
		SecurityShutter[] shutters = Object.FindObjectsOfType<SecurityShutter>();
		return BombsJob.Floors(Object.FindObjectOfType<MapObjectSpawner>().tileMap, null).Where(v => v.y < top.y && shutters.All(s => s.transform.position.y < v.y || Mathf.Abs(v.x - s.transform.position.x) > 6f) && hazards.All(h => Vector3.Distance(h.transform.position, v) > 4f))
			.OrderBy(v => Vector3.Distance(v, top)).DefaultIfEmpty(top + new Vector3(8f, -4f, 0f)).First();
	}

	// The player holds Action on what his Sensor holds and lets go 0.3s into its hack; whether it was being hacked.
	public static bool LetGo(HackableObject h)
	{
		Input.SetKey(HackJob.Key("Action"), true);
		PlayerLoop.Seconds(0.3f);
		bool hacking = h.beingHacked;
		Input.SetKey(HackJob.Key("Action"), false);
		PlayerLoop.Frames(2);
		return hacking;
	}

	// The player starts hacking the station with Action and lets go before the end.
	public static string Interrupt(SolviLiaCharacterController p, SecurityStation station)
	{
		HackJob.Beside(p, station);
		return "hacking " + LetGo(station.hackComponent) + ", then alarm on " + p.mapo.alarmManager.IsAlarmOn();
	}

	// Tries other seeds until the building holds a shutter as Shutter takes it and a security station; a level may place none (level 5 never does).
	public static MapObjectSpawner WithShutter(string seed, int level = 4)
	{
		MapObjectSpawner m = Setup(seed, level);
		for (int i = 1; i < 20 && !(Shutter(m.tileMap) != null && Object.FindObjectsOfType<SecurityStation>().Any()); i++)
		{
			Begin(Application.persistentDataPath);
			m = Setup(seed + i, level);
		}
		return m;
	}

	// The floors a shutter drops on the alarm, down to the wall under it.
	static int Drop(DTileMap map, SecurityShutter s)
	{
		int x = Mathf.RoundToInt(s.transform.position.x / 4f), y = Mathf.RoundToInt(s.transform.position.y / 4f);
		return Enumerable.Range(1, y).TakeWhile(d => map.map_data[x, y - d].GetTileType() != TileType.Wall && map.map_data[x, y - d].GetTileType() != TileType.Indestructible).Count();
	}

	// The shutter dropping farthest of those that drop more than one floor (the first floor lays no cover) and where the player can
	// stand beside it once down, clear of hazards (a mine beside it killed him as he hacked it); null where none does.
	public static SecurityShutter Shutter(DTileMap map)
	{
		return Object.FindObjectsOfType<SecurityShutter>().Select(s => (s, d: Drop(map, s))).Where(t => t.d > 1 && Side(t.s, t.s.transform.position - new Vector3(0f, 4f * t.d, 0f)) != null).OrderBy(t => t.d).LastOrDefault().s;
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
		Begin(o.Data);
		SolviLiaCharacterController p = HackJob.Land(mapo = BombsJob.Setup(level, o.Seed));
		Scene.Out.WriteLine(At() + "spikes, the player holding bombs");
		Scene.Out.WriteLine("level " + level + ", seed " + o.Seed + ", 20 heists in the profile; placed: " + SpawnJob.Counts());
		Alone();
		Spikes spikes = Object.FindObjectsOfType<Spikes>().FirstOrDefault();
		if (MeleeJob.Found(spikes, "spikes"))
		{
			Bomb bomb = BombBeside(p, spikes);
			Scene.Out.WriteLine(At() + "player laid a bomb at " + bomb.transform.position + " beside the spikes at " + spikes.transform.position);
			Fall(p, spikes.transform.position);
			Scene.Out.WriteLine(At() + "player dropped onto the spikes from 6 above them: " + Dead(p));
			Scene.RunUntil(() => bomb == null, 4f);
			PlayerLoop.Frames(2);
			Scene.Out.WriteLine(At() + "the bomb went off: spikes dead " + spikes.health.isDead + ", trigger on " + spikes.collider.enabled);
		}

		p = Fresh(o, "laser");
		Alone();
		Laser laser = Object.FindObjectsOfType<Laser>().FirstOrDefault();
		if (MeleeJob.Found(laser, "laser"))
		{
			Put(p, laser.transform.position + new Vector3(6f, 2f, 0f));
			PlayerLoop.Frames(10);
			Put(p, laser.transform.position + new Vector3(0f, 2f, 0f));
			Scene.RunUntil(() => p.playerHealth.isDead, 1f);
			Scene.Out.WriteLine(At() + "player walked into the laser at " + laser.transform.position + ": " + Dead(p) + ", blackout " + mapo.hazardPlacementManager.blackoutMgr.Blackout);
		}

		p = Fresh(o, "hacked laser");
		Alone();
		laser = Object.FindObjectsOfType<Laser>().OrderBy(l => Side(l) == null).FirstOrDefault();
		if (MeleeJob.Found(laser, "laser"))
		{
			Before(p, laser);
			Scene.RunUntil(() => !BoltsShown(laser), 16f);
			Scene.Out.WriteLine(At() + "the laser at " + laser.transform.position + " blinked off: on " + laser.isOn + ", bolts shown " + BoltsShown(laser));
			Scene.Out.WriteLine(At() + "player beside it lets go of Action 0.3s into its hack: hacking " + LetGo(laser.ourHack) + "; on " + laser.isOn + ", bolts shown " + BoltsShown(laser));
			Scene.Out.WriteLine(At() + "player holding Action: " + HackJob.Hack(p, laser.ourHack, 10f) + "; on " + laser.isOn + ", bolts shown " + BoltsShown(laser) + ", " + Dead(p));
			Scene.Out.WriteLine(At() + "player lets go of Action 0.3s after pressing it again: hacking " + LetGo(laser.ourHack) + "; on " + laser.isOn + ", bolts shown " + BoltsShown(laser));
		}

		p = Fresh(o, "mine");
		Mine mine = Object.FindObjectsOfType<Mine>().OrderBy(m => !Room(m)).FirstOrDefault();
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
		Alone();
		mine = AchievementsJob.MineIn(mapo);
		if (MeleeJob.Found(mine, "mine"))
		{
			Vector3 minePos = mine.transform.position;
			Before(p, mine);
			Scene.Out.WriteLine(At() + "player beside the mine at " + minePos + " holding Action: " + HackJob.Hack(p, mine.GetComponent<HackableObject>(), 10f) + "; mine friendly " + mine.isFriendly + ", " + Track(mine.ourAnim, 0));
			BombsJob.Put(p, Spot(mapo.tileMap, minePos, 20f));
			Scene.Out.WriteLine(At() + "player " + Vector3.Distance(p.transform.position, minePos).ToString("0.0") + " away chose the tool " + Tool(p, "RemoteDet") + ": labels " + RemoteDetLabels() + ", mine marked " + mine.remoteDetShowing);
			Before(p, mine);
			Scene.Out.WriteLine(At() + "player came within " + Vector3.Distance(p.transform.position, minePos).ToString("0.0") + " of the mine: labels " + RemoteDetLabels() + ", mine marked " + mine.remoteDetShowing + ", data lines " + Object.FindObjectsOfType<DataLine>().Count(d => d.GetEndObject() == mine.gameObject));
			Put(p, minePos + new Vector3(0f, 1f, 0f));
			PlayerLoop.Frames(2);
			Scene.Out.WriteLine(At() + "player onto the hacked mine: mine friendly " + mine.isFriendly + ", " + Track(mine.ourAnim, 0));
			CubebotBaddy bot = AchievementsJob.Roll(mapo, mine);
			Scene.Out.WriteLine(At() + "the player walked off; a CubeBot put on the mine's floor moved to " + bot?.transform.position + ": " + Track(mine.ourAnim, 0) + "; " + Dead(p));
		}

		p = Fresh(o, "electric trap");
		ElecTrap trap = Object.FindObjectsOfType<ElecTrap>().OrderBy(t => Side(t) == null).FirstOrDefault();
		if (MeleeJob.Found(trap, "electric trap"))
		{
			Vector3 trapPos = trap.transform.position;
			BombsJob.Put(p, Spot(mapo.tileMap, trapPos, 20f));
			Scene.Out.WriteLine(At() + "player " + Vector3.Distance(p.transform.position, trapPos).ToString("0.0") + " away chose the tool " + Tool(p, "RemoteDet") + ": labels " + RemoteDetLabels() + ", trap marked " + trap.remoteDetShowing);
			Before(p, trap);
			Scene.Out.WriteLine(At() + "player came within " + Vector3.Distance(p.transform.position, trapPos).ToString("0.0") + " of the electric trap: labels " + RemoteDetLabels() + ", trap marked " + trap.remoteDetShowing);
			BombsJob.Put(p, Spot(mapo.tileMap, trapPos, 20f));
			PlayerLoop.Seconds(1f);
			Scene.Out.WriteLine(At() + "player " + Vector3.Distance(p.transform.position, trapPos).ToString("0.0") + " away again: labels " + RemoteDetLabels() + ", trap marked " + trap.remoteDetShowing);
			Put(p, trap.transform.position + new Vector3(0f, 1f, 0f));
			Scene.RunUntil(() => p.playerHealth.isDead, 1f);
			Scene.Out.WriteLine(At() + "player onto the electric trap at " + trap.transform.position + ": " + Dead(p));
		}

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
		Alone();
		SecurityShutter shutter = Shutter(mapo.tileMap);
		SecurityStation station = Object.FindObjectOfType<SecurityStation>();
		if (MeleeJob.Found(shutter, "shutter") && MeleeJob.Found(station, "security station"))
		{
			Vector3 top = shutter.transform.position;
			Health under = Body(top + new Vector3(0f, -4f, 0f));
			Scene.Out.WriteLine(At() + "player beside the security station at " + station.transform.position + " lets go of Action 0.3s into its hack: " + Interrupt(p, station) + "; shutter at " + top);
			Put(p, Inside(shutter));
			Put(shutter, top);
			Scene.RunUntil(() => shutter.gameObject.layer == LayerMask.NameToLayer("InteractiveObject"), 30f);
			PlayerLoop.Seconds(3f);
			Health late = Body(shutter.transform.position + new Vector3(0f, -2f, 0f));
			PlayerLoop.Frames(3);
			Scene.Out.WriteLine(At() + "shutter dropped to " + shutter.transform.position + ", covers " + shutter.ourCovers.Count + "; guard under it crushed " + under.isDead + (under.ourAttacker == null ? "" : " by " + under.ourAttacker.name) + ", one put under it after it stopped crushed " + late.isDead);
			Before(p, shutter);
			Scene.Out.WriteLine(At() + "player beside the shutter holding Action: " + HackJob.Hack(p, shutter.hackComponent, 10f) + "; " + Dead(p));
			Camera.main.transform.position = new Vector3(-400f, 0f, -40f);
			PlayerLoop.Seconds(2f * shutter.ourCovers.Count + 3f);
			Scene.Out.WriteLine(At() + "after its hack the shutter rose to " + shutter.transform.position + ", covers left " + shutter.ourCovers.Count);
		}
		Scene.Out.WriteLine("exceptions: " + PlayerLoop.exceptions.Count);
	}
}
