// Job level: DTileMap and the managers it drives build the building for a level and a seed; the finished map is printed as text.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Scene;

public static class LevelJob
{
	/// <summary>
	/// Indexed by a tile type's integer value (in Mark and in Run's key line), so its characters
	/// must follow the TileType values in order. A value at or past its length would throw in Mark.
	/// </summary>
	public const string TileChars = ".%#=|^/_-EDX CWVS!B\\`TO";
	/// <summary>
	/// Rooms are marked by their index in GetRooms() modulo 36, so room 0 is 'a', room 27 is '1'
	/// and room 37 wraps round to 'b'.
	/// </summary>
	const string RoomChars = "abcdefghijklmnopqrstuvwxyz0123456789";
	/// <summary>
	/// For each of the six security levels, Setup registers every folder here as one lookup entry
	/// with three resources.
	/// </summary>
	static readonly string[] PropFolders = { "Generic", "Cellar", "Attic", "Entrance", "Corridor" };

	/// <summary>
	/// Loads a sprite prefab and sets its sprite from the collection prefab named with "Data"
	/// appended. For example, Sprite("TopperSprite", "Topper_1") takes its collection from
	/// "TopperSpriteData".
	/// </summary>
	static tk2dSprite Sprite(string name, string sprite)
	{
		tk2dSprite s = Prefab<tk2dSprite>(name);
		s.SetSprite(Prefab<tk2dSpriteCollectionData>(name + "Data"), sprite);
		return s;
	}

	/// <summary>
	/// Calls make with 0 to 5 in order, so entry n belongs to level n. For example, PerLevel(l
	/// =&gt; Color.Lerp(Color.white, Color.gray, l / 5f)) gives white at level 0, 40% grey at level
	/// 2 and grey at level 5.
	/// </summary>
	static List<T> PerLevel<T>(Func<int, T> make) { return Enumerable.Range(0, 6).Select(make).ToList(); }

	// programs: the heist scene's ActivePrograms, held by the profile before it loads (null for the level alone);
	// heists: the completed heists the building is made for, in memory (null keeps the profile's);
	// scene: what else the job's scene and prefabs hold, built before the building is (null for none).
	public static DTileMap Setup(int level, string seed, ActivePrograms programs = null, int? heists = null, Action<DTileMap> scene = null)
	{
		Camera cam = Scene.Add<Camera>("Main Camera");
		cam.tag = "MainCamera";
		// A single detector transform is handed to the tile manager, the background manager and
		// the decorator alike.
		Transform detector = new GameObject("RoomDetector").transform;
		SystemDataSettings settings = cam.gameObject.AddComponent<SystemDataSettings>();
		settings.bloomFX = cam.gameObject.AddComponent<Bloom>();
		settings.lensEffects = cam.gameObject.AddComponent<SENaturalBloomAndDirtyLens>();
		// The object stays inactive while SystemData is added, so Unity defers its Awake until
		// SetActive(true). By then systemDataSettings is already assigned.
		GameObject store = new GameObject("_SystemData");
		store.SetActive(false);
		SystemData system = store.AddComponent<SystemData>();
		system.systemDataSettings = settings;
		store.SetActive(true);
		PlayerData player = Scene.Add<PlayerData>("_PlayerData");
		player.systemData = system;
		// This is assigned before Load, so the load already sees the programs (or null).
		player.activePrograms = programs;
		player.Load();
		// The level is set after Load, so the loaded profile cannot replace it; Save then writes
		// it back.
		player.SetLevel(level);
		player.Save();
		// The programs are linked back to the player and added to ToTellPostLoad, so they hear
		// PostLoad whenever the profile loads again.
		if (programs != null)
		{
			programs.playerData = player;
			player.ToTellPostLoad.Add(programs.gameObject);
		}
		// With heists given, a HeistsPremise on the player object writes the count on every
		// PostLoad. With null, nothing is added and the profile's count stands.
		if (heists != null)
		{
			player.gameObject.AddComponent<HeistsPremise>().heists = heists.Value;
			player.ToTellPostLoad.Add(player.gameObject);
		}
		// This one Default-layer mask is what the map, the decorator (for ground and support size)
		// and the roof manager all test against.
		LayerMask ground = LayerMask.GetMask("Default");

		// The generator object stays inactive until every component below is added and wired. This
		// way none of their Awake or OnEnable runs against unset fields.
		GameObject go = new GameObject("_LevelGenerator");
		go.SetActive(false);
		DTileMap map = go.AddComponent<DTileMap>();
		MapObjectSpawner spawner = go.AddComponent<MapObjectSpawner>();
		TileManager tiles = go.AddComponent<TileManager>();
		BackgroundTileManager backgrounds = go.AddComponent<BackgroundTileManager>();
		RoomDecorator decorator = go.AddComponent<RoomDecorator>();
		RooftopManager roof = go.AddComponent<RooftopManager>();
		TODManager tod = go.AddComponent<TODManager>();
		WeatherManager weather = go.AddComponent<WeatherManager>();
		// Because the spawner is disabled, Unity calls neither its Start nor its Update once the
		// object activates. The map and tile manager still hold it by reference.
		spawner.enabled = false;
		spawner.tileMap = map;
		spawner.playerData = player;

		map.useOverride = true;
		map.seed = seed;
		map.playerData = player;
		map.systemData = system;
		map.weatherManager = weather;
		map.mapObjectSpawner = spawner;
		map.tileManager = tiles;
		map.backgroundTileManager = backgrounds;
		map.roomDecorator = decorator;
		map.roofTopManager = roof;
		map.todManager = tod;
		map.groundCheckMask = ground;
		map.TileBatcher = Scene.Add<tk2dStaticSpriteBatcher>("TileBatcher");
		map.TilePrefab = Prefab<Tile>("Tile", typeof(BoxCollider));
		map.TilePrefab.myTransform = map.TilePrefab.transform;
		// Each tile's collider becomes a cube whose sides all equal map.GetColliderSize().
		map.TilePrefab.GetComponent<BoxCollider>().size = Vector3.one * map.GetColliderSize();
		map.ExteriorBottom = PlayerLoop.Prefab("ExteriorBottom");
		map.CeilingArch = Prefab<SetSpritePerTileSet>("CeilingArch");
		map.CeilingArch.theSprite = Sprite("CeilingArchSprite", "CeilingArch");
		// Passing false keeps the sprite's local position, rotation and scale, so it sits at the
		// arch prefab's origin. The topper sprite is parented the same way, keeping its 8 x 4
		// scale.
		map.CeilingArch.theSprite.transform.SetParent(map.CeilingArch.transform, false);

		tiles.tileMap = map;
		tiles.playerData = player;
		tiles.systemData = system;
		tiles.weatherManager = weather;
		tiles.MapObjectSpawner = spawner;
		tiles.mainCamera = cam;
		tiles.roomDetector = detector;
		tiles.DetailsBatcher = Scene.Add<tk2dStaticSpriteBatcher>("DetailsBatcher");
		tiles.DestroyedTileBatcher = Scene.Add<tk2dStaticSpriteBatcher>("DestroyedTileBatcher");
		tiles.DestroyedTileSet = Prefab<tk2dSpriteCollectionData>("DestroyedTilesData");
		tiles.roofMaterial = new PhysicMaterial("Roof");
		tiles.stoneMaterial = new PhysicMaterial("Stone");
		tiles.SnowMaterial = new PhysicMaterial("Snow");
		tiles.WoodMaterial = new PhysicMaterial("Wood");
		tiles.MetalMaterial = new PhysicMaterial("Metal");
		tiles.MarbleMaterial = new PhysicMaterial("Marble");
		tiles.BrickDecal = Prefab<SetSpriteColourBasedOnLevel>("BrickDecal", typeof(tk2dSprite));
		tiles.BrickDecal.theSprite = tiles.BrickDecal.GetComponent<tk2dSprite>();
		// Brick decals fade from white at level 0 to grey at level 5; for example, level 3 is Lerp
		// at 0.6.
		tiles.BrickDecal.levelColours = PerLevel(l => Color.Lerp(Color.white, Color.gray, l / 5f));
		tiles.wallSideOverlay = Prefab<WallSideOverlay>("WallSideOverlay", typeof(tk2dSprite));
		tiles.wallSideOverlay.theSprite = tiles.wallSideOverlay.GetComponent<tk2dSprite>();
		tiles.SnowTile = PlayerLoop.Prefab("SnowTile");
		tiles.FloorTileDeco = PlayerLoop.Prefab("FloorTileDeco");
		tiles.InvinciblePlate = Prefab<InvinciblePlate>("InvinciblePlate");
		tiles.spriteBatchPrefab = Prefab<SpriteBatch>("SpriteBatch", typeof(tk2dStaticSpriteBatcher));
		tiles.spriteBatchPrefab.ourSpriteBatcher = tiles.spriteBatchPrefab.GetComponent<tk2dStaticSpriteBatcher>();

		backgrounds.tileMap = map;
		backgrounds.tileManager = tiles;
		backgrounds.playerData = player;
		backgrounds.mainCamera = cam;
		backgrounds.roomDetector = detector;
		backgrounds.BackgroundPrefab = Prefab<tk2dClippedSprite>("BackgroundTile");
		// Every level gets the same set of name prefixes.
		backgrounds.BackgroundTileNames = PerLevel(l => new BackgroundNames { Brick = "Brick_", Generic1 = "Generic1_", Generic2 = "Generic2_", Cellar1 = "Cellar1_", Cellar2 = "Cellar2_", Attic1 = "Attic1_", Attic2 = "Attic2_" }).ToArray();
		// The tint runs from white at level 0 to (0.6, 0.7, 0.9) at level 5.
		backgrounds.levelTileColourTint = PerLevel(l => Color.Lerp(Color.white, new Color(0.6f, 0.7f, 0.9f), l / 5f));

		// One 4 x 4 prop object stands for every ground and hanging object path that is registered
		// below.
		GameObject prop = PlayerLoop.Prefab("Prop", typeof(MeshRenderer));
		prop.transform.localScale = new Vector3(4f, 4f, 1f);
		RoomLight lamp = Prefab<RoomLight>("RoomLight", typeof(Light));
		lamp.theLight = lamp.GetComponent<Light>();
		decorator.playerData = player;
		decorator.tileMap = map;
		decorator.todManager = tod;
		decorator.systemData = system;
		decorator.groundCheckMask = ground;
		decorator.SupportSizeMask = ground;
		decorator.mainCamera = cam;
		decorator.roomDetector = detector;
		decorator.RoomObjectBatcher = Scene.Add<tk2dStaticSpriteBatcher>("RoomObjectBatcher");
		decorator.supportBatcher = Scene.Add<tk2dStaticSpriteBatcher>("SupportBatcher");
		decorator.supportBatcherFG = Scene.Add<tk2dStaticSpriteBatcher>("SupportBatcherFG");
		decorator.supportCollection = Prefab<tk2dSpriteCollectionData>("SupportsData");
		decorator.supportSettings = PerLevel(l => new SupportSettings { TopWallBoard = "TopBoard_", TopWallBoardCount = 3, BottomWallBoard = "BottomBoard_", BottomWallBoardCount = 3 });
		decorator.DrapePrefab_casino = Prefab<tk2dSlicedSprite>("Drape");
		decorator.VerticalCorridorLight_mansion = PlayerLoop.Prefab("CorridorLight_mansion").transform;
		decorator.VerticalCorridorLight_casino = PlayerLoop.Prefab("CorridorLight_casino").transform;
		decorator.VerticalCorridorLight_bank = PlayerLoop.Prefab("CorridorLight_bank").transform;
		decorator.VerticalCorridorLight_police = PlayerLoop.Prefab("CorridorLight_police").transform;
		decorator.RoomSteam = Prefab<RoomSteam>("RoomSteam", typeof(ParticleSystem));
		decorator.RoomSteam.ourParticles = decorator.RoomSteam.GetComponent<ParticleSystem>();
		// This registers 6 levels x 5 folders = 30 lookup entries, each with the single
		// subdirectory "Set1" and three resource paths. The lamp also goes under each level's
		// Corridor folder.
		for (int l = 0; l < 6; l++)
		{
			Resources.Add("BackgroundProps/SecurityLevel" + l + "/Corridor", lamp.gameObject);
			foreach (string folder in PropFolders)
			{
				string path = "BackgroundProps/SecurityLevel" + l + "/" + folder;
				// The lookup path carries the "Assets/Resources/" prefix, while the matching
				// Resources.Add paths are given without it.
				decorator.directoryNameLookUpTable.Add(new DirectoryNameLookUp { Path = "Assets/Resources/" + path, SubDirectories = new List<string> { "Set1" } });
				Resources.Add(path + "/Set1/GroundObjects", prop);
				Resources.Add(path + "/Set1/HangingObjects", prop);
				Resources.Add(path + "/Set1/LightObjects", lamp.gameObject);
			}
		}

		BuildingTopper topper = Prefab<BuildingTopper>("BuildingTopper");
		topper.theSprite = Sprite("TopperSprite", "Topper_1");
		topper.theSprite.transform.localScale = new Vector3(8f, 4f, 1f);
		topper.theSprite.transform.SetParent(topper.transform, false);
		roof.tileMap = map;
		roof.playerData = player;
		roof.tileManager = tiles;
		roof.weatherManager = weather;
		roof.mask = ground;
		roof.roofBatcher = Scene.Add<tk2dStaticSpriteBatcher>("RoofBatcher");
		// Each level asks for two 1x1 roof objects, two 2x1 and one 3x1.
		roof.objectsCount_1x1 = PerLevel(l => 2);
		roof.objectsCount_2x1 = PerLevel(l => 2);
		roof.objectsCount_3x1 = PerLevel(l => 1);
		roof.drainPipe = Prefab<Drainpipe>("Drainpipe");
		roof.drainPipe.DrainPipePart = Sprite("DrainpipePart", "drainpipe_top");
		roof.RooftopBoard = PlayerLoop.Prefab("RooftopBoard");
		roof.SnowSlope = PlayerLoop.Prefab("SnowSlope");
		// Every level's topper list holds the same single topper prefab.
		roof.buildingToppers = PerLevel(l => new LevelBuildingToppers { levelBuildingToppers = new List<BuildingTopper> { topper } });

		tod.mapObjectSpawner = spawner;
		tod.playerData = player;
		tod.backgroundSprite = Scene.Add<tk2dSprite>("Sky");
		tod.tileReadabilityGradient = Scene.Add<tk2dSprite>("TileReadabilityGradient");
		tod.tileReadabilityGradientUnder = Scene.Add<tk2dSprite>("TileReadabilityGradientUnder");
		tod.SkyThing = Scene.Add<tk2dSprite>("SkyThing");
		tod.Stars = Scene.Add<tk2dSprite>("Stars");
		tod.SkyLight = Scene.Add<Light>("SkyLight");
		tod.sunShafts = Scene.Add<SunShafts>("SunShafts");
		tod.backgroundCamera = Scene.Add<Camera>("BackgroundCamera");
		// Each level gets the same two time-of-day settings, with a core colour and per-channel
		// variance; only the second sets a sky sprite colour.
		tod.ourTODs = PerLevel(l => new TODpool { TODsettings = new List<TODsetting>
		{
			new TODsetting { coreColour = new Color(0.55f, 0.5f, 0.6f), rVariance = 0.05f, gVariance = 0.05f, bVariance = 0.05f },
			new TODsetting { coreColour = new Color(0.2f, 0.25f, 0.45f), rVariance = 0.05f, gVariance = 0.05f, bVariance = 0.1f, SkySpriteColour = new Color(0.1f, 0.1f, 0.3f) }
		} });

		weather.playerData = player;
		weather.systemData = system;
		weather.tileMap = map;
		weather.WeatherPools = PerLevel(l => new WeatherPool { PotentialWeathers = new List<WeatherSystem> { WeatherSystem.LightRain, WeatherSystem.Fog, WeatherSystem.LightSnow, WeatherSystem.SnowStorm, WeatherSystem.Wind } });
		weather.Fog = Prefab<ParticleSystem>("Fog");
		weather.LightSnow = PlayerLoop.Prefab("LightSnow");
		weather.SnowStorm = PlayerLoop.Prefab("SnowStorm");
		weather.Wind = PlayerLoop.Prefab("Wind", typeof(AudioSource));

		// The callback sees the map with all managers wired, while the generator object is still
		// inactive.
		scene?.Invoke(map);
		// Activating the object runs Awake and OnEnable on the map and every enabled manager,
		// which starts the build.
		go.SetActive(true);
		// The scene is stepped until the map reports isFinished or the limit passes. The map is
		// returned either way, and Run prints isFinished, so a build that did not finish shows in
		// the output.
		Scene.RunUntil(() => map.isFinished, 1f);
		return map;
	}

	public static char Mark(DTileMap map, int x, int y)
	{
		// A non-empty tile is marked by its type. Only empty tiles fall through to the room and
		// corridor checks.
		TileType t = map.map_data[x, y].GetTileType();
		if (t != TileType.Empty) return TileChars[(int)t];
		DRoom room = map.IsPointInRoom(x, y, false);
		// IndexOf scans the room list on every call, so a whole map print costs one scan per empty
		// in-room tile.
		if (room != null) return RoomChars[map.GetRooms().IndexOf(room) % RoomChars.Length];
		// An empty tile outside any room is marked ':' inside a corridor and '.' otherwise.
		return map.IsPointInCorridor(x, y) != null ? ':' : '.';
	}

	/// <summary>
	/// Formats a room as "(left,bottom)-(right,top)".
	/// </summary>
	static string Rect(DRoom r) { return "(" + r.left + "," + r.bottom + ")-(" + r.right + "," + r.top + ")"; }

	/// <summary>
	/// Scans column by column (x outer, y inner), so matches come out ordered by x, then by y. The
	/// sequence is lazy and is built again each time it is enumerated.
	/// </summary>
	static IEnumerable<string> Find(DTileMap map, TileType type)
	{
		for (int x = 0; x < map.size_x; x++)
			for (int y = 0; y < map.size_y; y++)
				if (map.map_data[x, y].GetTileType() == type) yield return "(" + x + "," + y + ")" + (type == TileType.SecurityStation ? " facing " + map.map_data[x, y].GetDirection() : "");
	}

	public static void Run(Options o)
	{
		// Without a level option, all six levels from 0 to 5 are built; with one, only o.Level is
		// built.
		int[] levels = o.Get("level", null) == null ? Enumerable.Range(0, 6).ToArray() : new[] { o.Level };
		foreach (int level in levels)
		{
			// Every level after the first starts a fresh scene from o.Data, because Setup adds its
			// camera, managers and batchers to whatever scene is current.
			if (level != levels[0]) Scene.Begin(o.Data);
			DTileMap map = Setup(level, o.Seed);
			Scene.Out.WriteLine("level " + level + ", seed " + o.Seed + ": " + map.size_x + " x " + map.size_y + " tiles, " + map.GetRooms().Count + " rooms, " + map.corridoors.Count + " corridors, built " + map.isFinished);
			// Rows are printed from the top row (size_y - 1) down to 0 so the picture stands
			// upright, with x running left to right.
			for (int y = map.size_y - 1; y >= 0; y--)
				Scene.Out.WriteLine(new string(Enumerable.Range(0, map.size_x).Select(x => Mark(map, x, y)).ToArray()));
			Scene.Out.WriteLine("entrances: left room " + Rect(map.Entrance_left) + " ground " + map.groundLevel_left + ", right room " + Rect(map.Entrance_right) + " ground " + map.groundLevel_right + ", doors " + string.Join(" ", Find(map, TileType.ExteriorDoor)));
			Scene.Out.WriteLine("security room: " + string.Join(", ", Find(map, TileType.SecurityStation).DefaultIfEmpty("none")));
			// The vault line is filled only when the level equals the map's maxSecurityLevel;
			// otherwise it reads "none".
			Scene.Out.WriteLine("vault: " + (level == map.maxSecurityLevel ? Rect(map.AIVault) + ", basilisk " + string.Join(" ", Find(map, TileType.DevilsBasilisk)) : "none"));
			// Each TileType name except Empty is paired with its TileChars character.
			Scene.Out.WriteLine("key: rooms a-z 0-9, corridors ':', other empty '.', " + string.Join(" ", Enum.GetNames(typeof(TileType)).Distinct().Where(n => Enum.Parse<TileType>(n) != TileType.Empty).Select(n => TileChars[(int)Enum.Parse<TileType>(n)] + "=" + n)));
			Scene.Out.WriteLine();
		}
	}
}

// A job's premise, kept in memory: the completed heists, set again each time the game loads the profile (as the map does before it builds)
// and tells this PostLoad.
public class HeistsPremise : MonoBehaviour
{
	/// <summary>
	/// The completed-heist count written into PlayerData on each PostLoad.
	/// </summary>
	public int heists;

	/// <summary>
	/// This needs a PlayerData on the same object, which is where Setup adds it.
	/// </summary>
	void PostLoad() { GetComponent<PlayerData>().TotalCompletedHeists = heists; }
}
