// Job bombs: the toolkit menu, a bomb laid beside a wall and its explosion, remote detonation of a mine (the player is put in place directly).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Scene;

/// <summary>
/// Builds a heist for bomb and remote-detonation checks, then drives it. Setup raises the heist
/// count and a fixed set of upgrades, wires bullet time, pause, debris, bomb and mine pieces onto
/// the spawner's objects, and passes the player prefab through Remote for the toolkit menu and data
/// lines. Run calls Land to clear guards, hazards and lasers, works the toolkit with N and A, lays
/// a bomb on a wall-side floor, steps away, watches it hit a placed guard, then places a mine and
/// fires it remotely with V. Is, Stand and Floors read the tile grid at 4 world units a tile and
/// serve other jobs too.
/// </summary>
public static class BombsJob
{
	// The premise, in memory: 20 heists done and each upgrade at level 1, or what the profile holds where it holds more.
	public static MapObjectSpawner Setup(int level, string seed, params string[] upgrades)
	{
		// ES2 key for the saved completed-heist count; Max keeps at least 20, so a saved 35 gives
		// 35 while a saved 3 or no key gives 20.
		string heists = "SwindleData.txt?tag=TotalCompletedHeists";
		MapObjectSpawner mapo = HackJob.Setup(level, seed, System.Math.Max(20, ES2.Exists(heists) ? ES2.Load<int>(heists) : 0), null, null, null);
		// The five base upgrades plus any the caller adds, such as BugsJob's BugCount, each raised
		// to at least level 1.
		foreach (string u in new[] { "HackSkill", "BombCount", "BombStrength", "BombRigSpeed", "RemoteDetonate" }.Concat(upgrades)) AtLeast(mapo.playerData, u);
		DTileMap map = mapo.tileMap;
		map.bulletTime = Camera.main.gameObject.AddComponent<BulletTime>();
		// One PauseManager is shared by the map and its bullet time.
		map.pauseManager = map.bulletTime.pauseManager = Object.FindObjectOfType<PauseManager>();
		// All three tile-manager particle fields point at the same Debris prefab.
		map.tileManager.DebrisParticles = map.tileManager.TileDestroy = map.tileManager.CeilingDebris = PlayerLoop.Prefab("Debris", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		// Remote runs before the bomb is wired because the bomb is assigned onto the player prefab
		// it returns.
		SolviLiaCharacterController p = Remote(mapo);

		Bomb bomb = p.playerProjectiles.Bomb = PlayerLoop.Prefab("Bomb", typeof(Bomb), typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource)).GetComponent<Bomb>();
		bomb.myAudio = bomb.audio;
		bomb.theAnim = Part<SkeletonAnimation>(bomb, "Anim");
		bomb.theAnim.skeletonName = "Bomb";
		bomb.explodingObject = HazardsJob.Explosive(bomb);
		Mine mine = mapo.hazardPlacementManager.mine;
		mine.gameObject.AddComponent<AudioSource>();
		mine.ourExplodingObject = HazardsJob.Explosive(mine);
		// The mine and the ElecTrap share one label prefab.
		mine.labelPrefab = mapo.ElecTrap.labelPrefab = HazardsJob.Label();
		return mapo;
	}

	// The player holds the remote detonator: its upgrade, the toolkit menu to choose it from, its data lines.
	public static SolviLiaCharacterController Remote(MapObjectSpawner mapo)
	{
		// Repeats Setup's upgrade raise so that calling Remote alone still leaves the detonator
		// available.
		AtLeast(mapo.playerData, "RemoteDetonate");
		SolviLiaCharacterController p = mapo.PlayerPrefab;
		Menu(p);
		RemoteDetonation remote = p.remoteDetonation;
		remote.myTransform = p.transform;
		remote.ourSensor = p.sensor;
		remote.DataLinePrefab = PlayerLoop.Prefab("DataLine", typeof(DataLine)).GetComponent<DataLine>();
		return p;
	}

	/// <summary>
	/// Keeps a higher level and lifts anything lower to 1: a level of 0 becomes 1, a level of 3
	/// stays 3.
	/// </summary>
	public static void AtLeast(PlayerData data, string upgrade) { data.SetUpgradeLevel(upgrade, System.Math.Max(1, data.GetUpgradeLevel(upgrade))); }

	// The player prefab's toolkit menu and the item prefab it lays out.
	public static void Menu(SolviLiaCharacterController p)
	{
		PlayerToolkit toolkit = p.playerToolkit;
		ToolkitMenu menu = toolkit.toolkitMenu = Part<ToolkitMenu>(p, "ToolkitMenu");
		menu.playerToolkit = toolkit;
		ToolkitItem item = menu.ItemPrefab = PlayerLoop.Prefab("ToolkitItem", typeof(ToolkitItem), typeof(Image)).GetComponent<ToolkitItem>();
		item.theImage = item.GetComponent<Image>();
		item.FillSprite = Part<Image>(item, "Fill");
		item.IconSprite = Part<Image>(item, "Icon");
		item.theText = Part<Text>(item, "Text");
	}

	public static SolviLiaCharacterController Land(MapObjectSpawner mapo)
	{
		SolviLiaCharacterController player = HackJob.Land(mapo);
		mapo.baddyPlacementManager.DontPlaceBaddies = true;
		HazardsJob.Alone();
		// Object.Destroy only takes effect at the end of the frame, so the frame run before
		// returning lets these objects go before later FindObjectsOfType calls.
		foreach (Component c in new[] { typeof(Mine), typeof(ElecTrap), typeof(Spikes), typeof(SecCam) }.SelectMany(t => Object.FindObjectsOfType(t))) Object.Destroy(c.gameObject);
		// The alarm holds the lasers and turns them on when it sounds: they are sent away inactive, as the guards are.
		foreach (Laser l in Object.FindObjectsOfType<Laser>()) l.gameObject.SetActive(false);
		PlayerLoop.Frame();
		return player;
	}

	/// <summary>
	/// Sets the key state and runs one frame so the game reads it.
	/// </summary>
	public static void Hold(KeyCode key, bool down)
	{
		Input.SetKey(key, down);
		PlayerLoop.Frame();
	}

	/// <summary>
	/// N stays held to keep the toolkit open while A is pressed turns times, so the number of turns
	/// picks the tool; Run uses 2 and BugsJob uses 3.
	/// </summary>
	public static void Choose(int turns)
	{
		Hold(KeyCode.N, true);
		for (int i = 0; i < turns; i++) Scene.Press(KeyCode.A);
		Hold(KeyCode.N, false);
	}

	/// <summary>
	/// Coordinates outside the grid count as no match, so spots on the map's edge never pass.
	/// </summary>
	static bool Is(DTileMap map, int x, int y, params TileType[] types) { return x >= 0 && y >= 0 && x < map.size_x && y < map.size_y && types.Contains(map.map_data[x, y].GetTileType()); }

	/// <summary>
	/// A spot to stand on: this tile and the one above empty, and the one below a wall or
	/// indestructible.
	/// </summary>
	public static bool Stand(DTileMap map, int x, int y) { return Is(map, x, y, TileType.Empty) && Is(map, x, y + 1, TileType.Empty) && Is(map, x, y - 1, TileType.Wall, TileType.Indestructible); }

	// Spots to stand on inside the building: beside a wall, with room to stand on either side, or any (wall null).
	public static List<Vector3> Floors(DTileMap map, bool? wall)
	{
		var spots = new List<Vector3>();
		// The outer ring of tiles is skipped; a tile (5, 3) that qualifies yields the point (20,
		// 10, 0.4), at the foot of the tile.
		for (int x = 1; x < map.size_x - 1; x++)
			for (int y = 1; y < map.size_y - 1; y++)
				if (Stand(map, x, y) && (wall == null || (wall.Value ? Is(map, x - 1, y, TileType.Wall) || Is(map, x + 1, y, TileType.Wall) : Stand(map, x - 1, y) && Stand(map, x + 1, y))))
					spots.Add(new Vector3(x * 4f, y * 4f - 2f, 0.4f));
		return spots;
	}

	// A floor spot 20 away from each given point; in a building with none, the farthest.
	public static Vector3 Away(DTileMap map, params Vector3[] from)
	{
		// Open floors come before wall-side ones, so the first spot over 20 away is taken; if none
		// is that far, the fallback is the spot whose nearest given point is farthest.
		List<Vector3> spots = Floors(map, false).Concat(Floors(map, true)).ToList();
		return spots.FirstOrDefault(v => from.All(f => Vector3.Distance(v, f) > 20f), spots.OrderByDescending(v => from.Min(f => Vector3.Distance(v, f))).First());
	}

	/// <summary>
	/// One "x,y Type" string per tile; Run takes Except of a before and after list to name the
	/// tiles a blast destroyed.
	/// </summary>
	public static string[] Types(DTileMap map) { return map.map_data.Cast<Tile>().Select(t => t.mapX + "," + t.mapY + " " + t.GetTileType()).ToArray(); }

	public static void Put(SolviLiaCharacterController player, Vector3 at)
	{
		SpawnJob.Put(player, at);
		player.myRigidbody.velocity = Vector3.zero;
		PlayerLoop.Seconds(0.3f);
	}

	public static Bomb LayBomb(SolviLiaCharacterController player, Vector3 at)
	{
		// For a Floors point at tile (5, 3), at is (20, 10), so the check reads tile (4, 3), the
		// tile to the left; the player faces left when that is a wall and right otherwise.
		player.faceDirection(Is(player.tileMap, (int)(at.x / 4f) - 1, (int)(at.y / 4f) + 1, TileType.Wall) ? CharacterDirection.Left : CharacterDirection.Right);
		Put(player, at);
		// The count before rigging; at most two V presses follow, each waiting up to 3 s for the
		// count to drop.
		int count = player.playerProjectiles.GetbombCount();
		// A rig cut short (put beside a wall, he can slip and land as it starts) is begun again, as a player would.
		for (int i = 0; i < 2 && player.playerProjectiles.GetbombCount() == count; i++)
		{
			Scene.Press(KeyCode.V);
			Scene.RunUntil(() => player.playerProjectiles.GetbombCount() < count, 3f);
		}
		return Object.FindObjectsOfType<Bomb>().LastOrDefault();
	}

	public static Mine PlaceMine(MapObjectSpawner mapo, Vector3 at)
	{
		// A copy of the hazard manager's mine prefab, given the level starter and player data
		// through Setup.
		Mine mine = Object.Instantiate(mapo.hazardPlacementManager.mine, at, Quaternion.identity) as Mine;
		mine.Setup(mapo.levelStarter, mapo.playerData);
		return mine;
	}

	public static void Run(Options o)
	{
		MapObjectSpawner mapo = Setup(o.Level, o.Seed);
		SolviLiaCharacterController player = Land(mapo);
		PlayerToolkit toolkit = player.playerToolkit;
		DTileMap map = mapo.tileMap;
		Scene.Out.WriteLine("guards, cameras and hazards sent away; the player is put in place for each step");
		Hold(KeyCode.N, true);
		Scene.Out.WriteLine("toolkit open " + toolkit.toolkitOpen + ": " + string.Join(", ", toolkit.toolkitMenu.toolkitItems.Select(i => i.theText.text)) + "; time scale " + Time.timeScale.ToString("0.000") + " easing to " + map.bulletTime.timeSpeed);
		Scene.Press(KeyCode.A);
		Scene.Out.WriteLine("turned left: selected " + toolkit.toolkitMenu.toolkitItems[toolkit.toolkitMenu.selected].command + ", time scale " + Time.timeScale.ToString("0.000"));
		Hold(KeyCode.N, false);
		Scene.Out.WriteLine("closed: tool " + toolkit.GetCurrentToolDisplayName() + " shown over the player " + toolkit.toolkitUI.transform.position + ", bombs " + player.playerProjectiles.GetbombCount() + ", time scale " + Time.timeScale.ToString("0.000"));
		PlayerLoop.Seconds(0.5f);
		// The first wall-side floor in Floors' order, lowest x first.
		Vector3 at = Floors(map, true)[0];
		// Tile snapshot taken before the bomb so the blast's losses can be listed.
		string[] tiles = Types(map);
		Bomb bomb = LayBomb(player, at);
		Vector3 away = Away(map, at);
		Scene.Out.WriteLine("bomb laid at " + bomb.transform.position + " after rigging, bombs left " + player.playerProjectiles.GetbombCount() + "; the player steps away to " + away);
		Put(player, away);
		// Waits for the bomb's track 0 animation to start before placing a guard 2 units to its
		// right.
		Scene.RunUntil(() => bomb.theAnim.state.GetCurrent(0) != null, 3f);
		GoombaBaddy guard = MeleeJob.Guard(mapo, bomb.transform.position + new Vector3(2f, 0f, 0f));
		PlayerLoop.Frame();
		float health = guard.health.GetHealth();
		// Unity's null check turns true once the bomb has been destroyed.
		Scene.RunUntil(() => bomb == null, 3f);
		Scene.Out.WriteLine("bang: tiles destroyed " + string.Join(", ", tiles.Except(Types(map))) + "; time scale " + Time.timeScale.ToString("0.000") + ", camera tilt " + Camera.main.transform.localEulerAngles.z.ToString("0.0"));
		Scene.RunUntil(() => guard.health.isDead, 1f);
		Scene.Out.WriteLine("guard beside it: health " + health + " -> " + guard.health.GetHealth() + ", dead " + guard.health.isDead);
		// The mine goes 8 units right of and 0.5 above the player.
		Mine mine = PlaceMine(mapo, player.transform.position + new Vector3(8f, 0.5f, 0f));
		Choose(2);
		PlayerLoop.Seconds(0.5f);
		Scene.Out.WriteLine("tool " + toolkit.GetCurrentToolDisplayName() + ": data lines to " + string.Join(", ", Object.FindObjectsOfType<DataLine>().Select(d => d.GetEndObject().name + " at " + d.GetEndObject().transform.position)));
		// A fresh snapshot so only the remote blast's tile losses are listed.
		tiles = Types(map);
		Scene.Press(KeyCode.V);
		Scene.Out.WriteLine("remote detonation: mine gone " + (mine == null) + ", data lines " + Object.FindObjectsOfType<DataLine>().Length + ", tiles destroyed " + string.Join(", ", tiles.Except(Types(map))) + ", player health " + player.playerHealth.GetHealth());
		foreach (System.Exception e in PlayerLoop.exceptions) Scene.Out.WriteLine("exception: " + e);
	}
}
