// Job world: the level's weather and time of day, rain, scenery, the camera following the player, ambient effects; in the heist scene, the music before and after a guard raises the alarm and bullet time while the toolkit is open.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class WorldJob
{
	/// <summary>
	/// Holds the references that Setup gathers for Run, Follow and In. Here sky is the instantiated
	/// sky clone, and hud is a copy of the HUD prefab.
	/// </summary>
	public class World
	{
		public DTileMap map;
		public WeatherManager weather;
		public RainManager rain;
		public SolviLiaCharacterController player;
		public PlayerCameraCommunicator communicator;
		public Camera cam;
		public SimpleRotate rotate;
		public PerlinLightIntensity perlin;
		public RawImageTextureScroll scroll;
		public SkyThing skyThing;
		public Transform sky, hud;
		public BigBen bigBen;
		public AudioSource titleMusic;
		public HubMusicPlayer radio;
	}

	/// <summary>
	/// Shader property names that Values may report. Only those the effect's material actually has
	/// are printed.
	/// </summary>
	static readonly string[] Props = { "_amount", "_displace", "_sharpness", "_darkness", "_scale", "_brightness", "_rgb", "_density", "_levels", "_rgbShiftAmount", "_rgbShiftAngleCos", "_hue", "_saturation", "_value" };

	/// <summary>
	/// Makes a prefab with the given component types and parents it with worldPositionStays false,
	/// so any position set afterwards is local to the parent.
	/// </summary>
	static GameObject Part(Transform parent, string name, params System.Type[] types)
	{
		GameObject go = PlayerLoop.Prefab(name, types);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Reuses an existing tk2dSprite or adds one, then gives it a collection named after the object
	/// plus "Data". That collection holds one name-only definition per name. For example, Sprite on
	/// "Beacon" makes "BeaconData" with the single definition "Beacon".
	/// </summary>
	static tk2dSprite Sprite(GameObject go, params string[] names)
	{
		tk2dSprite s = go.GetComponent<tk2dSprite>() ?? go.AddComponent<tk2dSprite>();
		s.Collection = PlayerLoop.Prefab(go.name + "Data", typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>();
		s.Collection.spriteDefinitions = names.Select(n => new tk2dSpriteDefinition { name = n }).ToArray();
		return s;
	}

	static AudioSource Sound(string name, string clip, float seconds)
	{
		AudioSource a = Scene.Add<AudioSource>(name);
		// Mono, non-streamed, at 100 samples per second, so the clip lasts the given seconds. For
		// example, 16 seconds gives 1600 samples.
		a.clip = AudioClip.Create(clip, (int)(seconds * 100), 1, 100, false);
		return a;
	}

	/// <summary>
	/// Registers one building prefab under twelve resource paths, six kinds each with suffix 1 and
	/// 2, such as "BGparts/BuildingBG_bank2". Registers the sky prefab under its level path as
	/// well, then fills the sky and HUD with the randomising and Perlin-driven parts whose values
	/// Run samples.
	/// </summary>
	static void Scenery(World w, int level)
	{
		GameObject building = PlayerLoop.Prefab("BuildingBG", typeof(BG_Building));
		BG_Building b = building.GetComponent<BG_Building>();
		b.ourSprite = Sprite(building, "Tower_1", "Tower_2", "Tower_turbine");
		b.SpriteCore = "Tower";
		b.Turbine = Sprite(PlayerLoop.Prefab("Turbine"), "Turbine");
		foreach (string kind in new[] { "", "_warehouse", "_mansion", "_casino", "_bank", "_police" })
			for (int n = 1; n < 3; n++) Resources.Add("BGparts/BuildingBG" + kind + n, building);

		// Setup later finds the sky by "SkyElements_<level>(Clone)", the name Unity gives an
		// instantiated copy of this prefab.
		Transform sky = PlayerLoop.Prefab("SkyElements_" + level).transform;
		Resources.Add("LevelItems/Skies/SkyElements_" + level, sky.gameObject);
		GameObject go = Part(sky, "Board", typeof(WarehouseBoard));
		WarehouseBoard board = go.GetComponent<WarehouseBoard>();
		board.theSprite = go.AddComponent<tk2dSlicedSprite>();
		board.theLabel = Part(go.transform, "Label", typeof(Text)).GetComponent<Text>();
		// Two neon colours and two fonts are offered to the board. Run prints the font, colour and
		// label text the board ends up with.
		board.neonSettings.Add(new NeonSetting { coreColour = new Color(1f, 0.2f, 0.6f) });
		board.neonSettings.Add(new NeonSetting { coreColour = new Color(0.2f, 0.9f, 1f) });
		board.theFonts.AddRange(new[] { new Font { name = "NeonScript" }, new Font { name = "NeonBlock" } });
		Sprite(Part(sky, "Windows", typeof(BG_Exterior)), "Window_1", "Window_2", "Window_3").GetComponent<BG_Exterior>().Core = "Window";
		go = Part(sky, "WaterTank", typeof(BG_RooftopObject));
		go.GetComponent<BG_RooftopObject>().ourSprite = Sprite(go, "WaterTank");
		go = Part(sky, "Airship", typeof(PerlinPosition));
		go.GetComponent<PerlinPosition>().axis = Vector3.up;
		go.GetComponent<PerlinPosition>().multiplier = 3f;
		go = Part(sky, "Searchlight", typeof(PerlinRotation));
		go.GetComponent<PerlinRotation>().randomer = 0.5f;
		go.GetComponent<PerlinRotation>().randomMultiplier = 40f;
		go = Part(sky, "Smoke", typeof(PerlinScale));
		go.GetComponent<PerlinScale>().axis = new Vector3(1f, 1f, 0f);
		go = Part(sky, "Beacon", typeof(PerlinTk2DAlpha));
		go.GetComponent<PerlinTk2DAlpha>().theSprite = Sprite(go, "Beacon");
		go.GetComponent<PerlinTk2DAlpha>().randomer = 0.5f;
		go = Part(sky, "Balloon", typeof(SineWaveMovement));
		go.GetComponent<SineWaveMovement>().stopped = false;
		go.GetComponent<SineWaveMovement>().rotateSpeed = 0.5f;
		go = Part(sky, "CityLights", typeof(RandomSpriteAlpha));
		go.GetComponent<RandomSpriteAlpha>().theSprite = Sprite(go, "CityLights");
		Part(sky, "Aerial", typeof(RandomDestroyOnStart)).GetComponent<RandomDestroyOnStart>().DestroyIfOver = 0.5f;
		Part(sky, "Vent", typeof(MeshRenderer), typeof(RandomTurnOffRenderer), typeof(SetRendererSortingOrder)).GetComponent<RandomTurnOffRenderer>().IfUnder = 0.5f;
		// The order -40 is set on the component. Run reads the MeshRenderer's own sortingOrder to
		// show what was applied.
		sky.Find("Vent").GetComponent<SetRendererSortingOrder>().sortingOrder = -40;
		go = Part(sky, "Poster", typeof(RandomiseSprite), typeof(RandomiseBaseSprite), typeof(RandomiseLocalPosition), typeof(RandomiseSpriteScale), typeof(RandomiseXFlip), typeof(SetSpriteSortOrderToZAxis));
		go.transform.localPosition = new Vector3(10f, 20f, 45.5f);
		tk2dSprite poster = Sprite(go, "Poster_A", "Poster_B", "Poster_C");
		// All four randomisers drive the one poster sprite. The two name lists overlap only on
		// Poster_B.
		go.GetComponent<RandomiseBaseSprite>().theSprite = go.GetComponent<RandomiseSprite>().theSprite = go.GetComponent<RandomiseSpriteScale>().theSprite = go.GetComponent<SetSpriteSortOrderToZAxis>().theSprite = poster;
		go.GetComponent<RandomiseSprite>().PotentialSpriteNames.AddRange(new[] { "Poster_A", "Poster_B" });
		go.GetComponent<RandomiseBaseSprite>().PotentialSpriteNames.AddRange(new[] { "Poster_B", "Poster_C" });
		go.GetComponent<RandomiseLocalPosition>().moveBy = new Vector3(2f, 1f, 0f);
		go.GetComponent<RandomiseSpriteScale>().theScaleMin = 1f;
		go.GetComponent<RandomiseSpriteScale>().theScaleMax = 2f;
		go = Part(sky, "Chimney", typeof(SetRandomSprite), typeof(SetAsChildOf));
		go.GetComponent<SetRandomSprite>().spriteinfo = Sprite(go, "Chimney_1", "Chimney_2", "Chimney_3");
		go.GetComponent<SetRandomSprite>().stem = "Chimney_";
		go.GetComponent<SetRandomSprite>().MaxCount = 3;
		// Asks for the chimney to move under WaterTank inside the sky. Run prints the chimney's
		// parent name to show where it landed.
		go.GetComponent<SetAsChildOf>().theRoot = sky;
		go.GetComponent<SetAsChildOf>().childName = "WaterTank";
		go = Part(sky, "Blimp", typeof(SkeletonAnimation), typeof(SetSlotTint), typeof(SetBodySkin));
		go.GetComponent<SetSlotTint>().anim = go.GetComponent<SetBodySkin>().ourAnimation = go.GetComponent<SkeletonAnimation>();
		go.GetComponent<SetSlotTint>().slotTints.Add(new SlotTint { slotName = "Hull", colour = new Color(0.3f, 0.3f, 0.4f, 1f) });
		go.GetComponent<SetBodySkin>().TheSkin = "Night";

		Transform hud = PlayerLoop.Prefab("HUD").transform;
		go = Part(hud, "Static", typeof(CanvasGroup), typeof(GlitchCanvasGroupAlpha));
		go.GetComponent<GlitchCanvasGroupAlpha>().canvasGroup = go.GetComponent<CanvasGroup>();
		go = Part(hud, "Signal", typeof(CanvasGroup), typeof(GlitchUI), typeof(GlitchSize));
		go.GetComponent<GlitchUI>().theCanvasGroup = go.GetComponent<CanvasGroup>();
		go.GetComponent<GlitchUI>().multiplier = 1f;
		go.GetComponent<GlitchUI>().randomer = 0.5f;
		go = Part(hud, "Noise", typeof(Image), typeof(PerlinUIImageAlpha));
		go.GetComponent<PerlinUIImageAlpha>().theSprite = go.GetComponent<Image>();
		go.GetComponent<PerlinUIImageAlpha>().randomer = 0.5f;
		// In searches this copy, not the prefab it was made from.
		w.hud = Object.Instantiate(hud);
	}

	/// <summary>
	/// Adds the component switched off, so it does nothing until some other code enables it. Setup
	/// uses it for the interior camera brightness.
	/// </summary>
	static T Off<T>(GameObject go) where T : Behaviour
	{
		T c = go.AddComponent<T>();
		c.enabled = false;
		return c;
	}

	/// <summary>
	/// Builds a level without guards and wires rain, camera effects, scenery and ambient objects
	/// into a World. The callback puts a Drips particle system under the drainpipe part, tied to
	/// that part's sprite. Scenery registers its resources before Land, and the sky clone is looked
	/// up only after Land.
	/// </summary>
	public static World Setup(int level, string seed)
	{
		World w = new World();
		MapObjectSpawner mapo = SpawnJob.Setup(level, seed, null, map => Part(map.roofTopManager.drainPipe.DrainPipePart.transform, "Drips", typeof(ParticleSystem), typeof(TieParticlesToRain)).GetComponent<TieParticlesToRain>().theSprite = (tk2dSprite)map.roofTopManager.drainPipe.DrainPipePart);
		mapo.baddyPlacementManager.DontPlaceBaddies = true;
		w.map = mapo.tileMap;
		w.weather = w.map.weatherManager;
		w.cam = Camera.main;
		// Follow reads the _saturation of this effect's material.
		w.weather.bgCamHueSat.shader = Shader.Find("Colorful/HueSaturationValue");

		w.rain = w.weather.rainMan;
		GameObject rainGo = w.rain.gameObject;
		w.rain.weatherManager = w.weather;
		// One AudioSource serves as both the rain manager's audio and the weather's Rain.
		w.rain.theAudio = w.weather.Rain = rainGo.AddComponent<AudioSource>();
		w.rain.interiorRain = w.weather.InteriorRain;
		// Parented to the camera, so the rainfall and UV rain move with it.
		w.rain.RainFallSystem = Scene.Add<ParticleSystem>("RainFall", w.cam.transform);
		w.rain.uvRain = Scene.Add<MeshRenderer>("UVRain", w.cam.transform).gameObject;
		w.rain.Lightning = PlayerLoop.Prefab("Lightning").transform;
		w.rain.mainCam = w.cam.transform;
		w.rain.InteriorCameraBrightness = Off<CC_BrightnessContrastGamma>(w.cam.gameObject);
		w.rain.enabled = true;
		foreach (System.Type t in new[] { typeof(CC_BleachBypass), typeof(CC_FastVignette), typeof(CC_Led), typeof(CC_PhotoFilter), typeof(CC_Pixelate), typeof(CC_Posterize), typeof(CC_RGBSplit) })
			w.cam.gameObject.AddComponent(t);
		// Every CC effect on the camera, the disabled brightness one included, gets the shader
		// named after its type minus the "CC_" prefix. For example, CC_RGBSplit gets
		// "Colorful/RGBSplit".
		foreach (CC_Base e in w.cam.GetComponents<CC_Base>()) e.shader = Shader.Find("Colorful/" + e.GetType().Name.Substring(3));
		w.cam.GetComponent<CC_RGBSplit>().amount = 5f;

		PlayerCameraCommunicator view = mapo.PlayerPrefab.GetComponent<PlayerCameraCommunicator>();
		// Set on the prefab's communicator before landing, so the landed player carries this
		// offset and zoom.
		view.cameraOffset = new Vector3(6f, 2f, 0f);
		view.zoomOnMove = 5f;
		Scenery(w, level);
		w.player = SpawnJob.Land(mapo);
		w.communicator = w.player.GetComponent<PlayerCameraCommunicator>();
		w.sky = GameObject.Find("SkyElements_" + level + "(Clone)").transform;

		w.rotate = Scene.Add<SimpleRotate>("Fan");
		w.rotate.speed = 3f;
		w.perlin = Scene.Add<PerlinLightIntensity>("FlickerLight");
		w.perlin.lightComponent = w.perlin.gameObject.AddComponent<Light>();
		w.perlin.lightComponent.intensity = 2f;
		w.perlin.randomer = 0.5f;
		GameObject scrollGo = new GameObject("Scanlines");
		// Kept inactive while the RawImage is attached and the scroll is configured, then
		// activated.
		scrollGo.SetActive(false);
		w.scroll = scrollGo.AddComponent<RawImageTextureScroll>();
		w.scroll.theRawImage = scrollGo.AddComponent<RawImage>();
		w.scroll.scrollSpeed = new Vector2(0f, 0.1f);
		// The scanlines scroll is set not to follow Time.timeScale, unlike the bullet time
		// measured in Heist.
		w.scroll.IgnoreTimeScale = true;
		scrollGo.SetActive(true);
		w.skyThing = w.map.todManager.SkyThing.gameObject.AddComponent<SkyThing>();
		w.skyThing.transform.localPosition = new Vector3(0f, 30f, 200f);
		w.skyThing.maxStartOffset = new Vector3(0f, 10f, 0f);
		w.rotate.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		// A 16-second bell clip tied to the level's player data. Run reports whether the bells
		// play.
		w.bigBen = Sound("BigBen", "BigBenBells", 16f).gameObject.AddComponent<BigBen>();
		w.bigBen.playerData = w.map.playerData;
		w.titleMusic = Sound("TitleMusic", "TitleIntro", 2f);
		// A 2-second intro clip with a separate looping clip of 3000 samples at 100 Hz, which
		// lasts 30 seconds.
		w.titleMusic.gameObject.AddComponent<TitleScreenMusicLooper>().loopingAudio = AudioClip.Create("TitleLoop", 3000, 1, 100, false);
		w.radio = Scene.Add<HubMusicPlayer>("Radio");
		w.radio.musicPlayer = w.radio.gameObject.AddComponent<AudioSource>();
		w.radio.radioStatic = Sound("RadioStatic", "RadioStatic", 2f);
		return w;
	}

	/// <summary>
	/// V keeps only x and y to one decimal, so (3.456, -2, 7) prints "(3.5, -2.0)". F gives two
	/// decimals.
	/// </summary>
	static string V(Vector3 v) { return "(" + v.x.ToString("0.0") + ", " + v.y.ToString("0.0") + ")"; }
	static string F(float f) { return f.ToString("0.00"); }

	static T In<T>(World w, string name) where T : Component
	{
		// Looks in the sky first, then the HUD. Returns null when neither has the name or the
		// component.
		Transform t = w.sky.FindInChildren(name) ?? w.hud.FindInChildren(name);
		return t == null ? null : t.GetComponent<T>();
	}

	/// <summary>
	/// Reads the private _material field of the effect by reflection. Values prints "no material"
	/// when it is null.
	/// </summary>
	static Material Mat(CC_Base e) { return (Material)typeof(CC_Base).GetField("_material", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(e); }

	static string Values(CC_Base e)
	{
		Material m = Mat(e);
		// _rgb prints as a colour and _displace as its x component to five decimals. Other floats
		// use "0.###", so 0.5 prints "0.5" and 1 prints "1".
		return e.GetType().Name + (m == null ? ": no material" : ": " + string.Join(", ", Props.Where(m.HasProperty).Select(p => p + " " + (p == "_rgb" ? m.GetColor(p).ToString() : p == "_displace" ? m.GetVector(p).x.ToString("0.00000") : m.GetFloat(p).ToString("0.###")))));
	}

	static void Music(MusicManager music, string when)
	{
		AudioSource s = music.musicPlayer;
		Scene.Out.WriteLine("music " + when + ": " + (s.clip != null ? s.clip.name : "none") + ", playing " + s.isPlaying + ", volume " + s.volume.ToString("0.00"));
	}

	static void Follow(World w, string what)
	{
		// Waits two seconds first, so the camera, rain volumes and saturation have time to react
		// to the last move.
		PlayerLoop.Seconds(2f);
		Scene.Out.WriteLine(what + ": player " + w.player.CharacterState + " at " + V(w.player.transform.position) + ", camera " + V(w.cam.transform.position) + ", field of view " + w.cam.fieldOfView.ToString("0.0") + ", inside " + w.player.insideOutside.Inside + ", rain volume " + w.rain.theAudio.volume.ToString("0.00") + ", interior rain " + w.rain.interiorRain.volume.ToString("0.00") + ", background saturation " + F(Mat(w.weather.bgCamHueSat).GetFloat("_saturation")));
	}

	public static void Run(Options o)
	{
		World w = Setup(o.Level, o.Seed);
		TODManager tod = w.map.todManager;
		// The weather pool is indexed by the level number itself.
		Scene.Out.WriteLine("level " + o.Level + ", seed " + o.Seed + ": weather " + w.weather.weatherSystem + " (pool " + string.Join(", ", w.weather.WeatherPools[o.Level].PotentialWeathers) + "), snowing " + w.weather.isSnowing + ", under the camera: " + string.Join(", ", System.Linq.Enumerable.Select(w.cam.GetComponentsInChildren<Transform>(), t => t.name)));
		Scene.Out.WriteLine("time of day: ambient " + RenderSettings.ambientLight + ", brightness " + tod.LevelBrightness.ToString("0.00") + ", sky " + tod.backgroundSprite.color + ", sun shafts " + tod.sunShafts.SunColor);
		// One frame passes before the rain state is printed.
		PlayerLoop.Frame();
		Scene.Out.WriteLine("rain: raining " + w.rain.isRaining + ", thunder " + w.rain.Thundering);
		BG_Building[] bs = w.map.mapObjectSpawner.backgroundGenerator.DistantBGBatcher.GetComponentsInChildren<BG_Building>();
		// A building with any child counts as having a turbine. Only the first three buildings are
		// detailed, with brightness taken from the sprite colour's HSB value.
		Scene.Out.WriteLine("distant buildings: " + bs.Length + ", turbines " + bs.Count(b => b.transform.childCount > 0) + ", skyline scale " + w.map.mapObjectSpawner.backgroundGenerator.LondonSkyline.localScale.x + "; " + string.Join("; ", bs.Take(3).Select(b => b.ourSprite.CurrentSprite.name + " at (" + b.transform.position.x + ", " + b.transform.position.y + ", " + b.transform.position.z + ") order " + b.ourSprite.SortingOrder + " brightness " + F(HSBColor.FromColor(b.ourSprite.color).b))));
		WarehouseBoard board = In<WarehouseBoard>(w, "Board");
		tk2dSprite poster = In<tk2dSprite>(w, "Poster");
		Scene.Out.WriteLine("sky: board \"" + board.theLabel.text + "\" in " + board.theLabel.font.name + " " + board.theLabel.color + ", width " + board.theSprite.dimensions.x + "; windows " + In<tk2dSprite>(w, "Windows").CurrentSprite.name + "; water tank " + In<tk2dSprite>(w, "WaterTank").color + "; chimney " + In<tk2dSprite>(w, "Chimney").CurrentSprite.name + " under " + In<Transform>(w, "Chimney").parent.name
			+ "; poster " + poster.CurrentSprite.name + " at " + V(poster.transform.localPosition) + " scale " + F(poster.scale.x) + " flipped " + (poster.transform.localScale.x < 0) + " order " + poster.SortingOrder + "; vent shown " + In<MeshRenderer>(w, "Vent").enabled + " order " + In<MeshRenderer>(w, "Vent").sortingOrder
			+ "; aerial kept " + (In<Transform>(w, "Aerial") != null) + "; blimp skin " + In<SkeletonAnimation>(w, "Blimp").skeleton.skin.Name + ", hull " + In<SkeletonAnimation>(w, "Blimp").skeleton.FindSlot("Hull").r);
		Follow(w, "at the entrance");
		TieParticlesToRain[] drips = Object.FindObjectsOfType<TieParticlesToRain>();
		Scene.Out.WriteLine("drainpipes: " + Object.FindObjectsOfType<Drainpipe>().Length + ", drips kept on " + string.Join(", ", drips.Select(d => d.theSprite.CurrentSprite.name).Distinct()) + " (" + drips.Length + "), emitting " + drips.Any(d => d.GetComponent<ParticleSystem>().enableEmission));
		// Picks the first room whose four columns from right-4 to right-1, one row below bottom,
		// all pass BombsJob.Stand, or else the first room. For right = 20 that checks x 16 to 19.
		// The player is put at column right-1, then runs left for half a second.
		DRoom room = w.map.GetRooms().FirstOrDefault(r => Enumerable.Range(r.right - 4, 4).All(x => BombsJob.Stand(w.map, x, r.bottom + 1))) ?? w.map.GetRooms()[0];
		SpawnJob.Put(w.player, new Vector3((room.right - 1) * w.map.GetColliderSize(), (room.bottom + 1) * w.map.GetColliderSize() - 2f, 0.4f));
		HubJob.Hold(Scene.Key("Left"), 0.5f);
		Follow(w, "ran left across a room");
		// Three samples, half a second apart, of the Perlin, sine and glitch-driven parts, the
		// fan, the flicker light, the scanlines and the sky thing.
		for (int i = 0; i < 3; i++)
		{
			Scene.Out.WriteLine("t " + Time.time.ToString("0.00") + ": airship y " + F(In<Transform>(w, "Airship").position.y) + ", searchlight " + F(In<Transform>(w, "Searchlight").eulerAngles.z) + ", smoke scale " + F(In<Transform>(w, "Smoke").localScale.x) + ", beacon alpha " + F(In<tk2dSprite>(w, "Beacon").color.a)
				+ ", balloon y " + F(In<Transform>(w, "Balloon").localPosition.y) + " spin " + F(In<Transform>(w, "Balloon").localEulerAngles.z) + ", city lights " + F(In<tk2dSprite>(w, "CityLights").color.a) + ", static " + F(In<CanvasGroup>(w, "Static").alpha) + ", signal " + F(In<CanvasGroup>(w, "Signal").alpha) + " size " + F(In<Transform>(w, "Signal").localScale.x) + ", noise " + F(In<Image>(w, "Noise").color.a));
			Scene.Out.WriteLine("  fan angle " + w.rotate.transform.localEulerAngles.z.ToString("0.0") + " facing " + w.rotate.transform.localEulerAngles.y.ToString("0") + ", flicker light " + w.perlin.lightComponent.intensity.ToString("0.00") + ", scanlines uv y " + w.scroll.theRawImage.uvRect.y.ToString("0.00") + ", sky thing y " + w.skyThing.transform.localPosition.y.ToString("0.0"));
			PlayerLoop.Seconds(0.5f);
		}
		// Only enabled camera effects are listed, plus the background hue and saturation effect,
		// which is appended whether enabled or not.
		foreach (CC_Base e in w.cam.GetComponents<CC_Base>().Where(e => e.enabled).Append(w.weather.bgCamHueSat)) Scene.Out.WriteLine("effect, as the camera's render step left it: " + Values(e));
		// Three more seconds pass before the title music, radio and bells are checked.
		PlayerLoop.Seconds(3f);
		Scene.Out.WriteLine("title music: " + w.titleMusic.clip.name + ", loop " + w.titleMusic.loop + ", playing " + w.titleMusic.isPlaying + "; hub radio: " + w.radio.musicPlayer.clip.name + ", static playing " + w.radio.radioStatic.isPlaying + "; Big Ben at " + System.DateTime.Now.ToString("HH:mm:ss") + " waits for xx:59:44, bells playing " + w.bigBen.audio.isPlaying);
		Heist(o.Level, o.Seed);
		foreach (System.Exception e in PlayerLoop.exceptions) Scene.Out.WriteLine("exception: " + e.Message);
	}

	// The heist scene of the same level: the music the landing starts, bullet time while the player holds the toolkit open, a guard seeing the player.
	public static SolviLiaCharacterController Landed(int level, string seed)
	{
		// Guards are kept out, so the only guard is the one Spotted places. The Siren carries
		// slowAudio, and Heist prints its pitch during bullet time.
		MapObjectSpawner mapo = BombsJob.Setup(level, seed);
		mapo.baddyPlacementManager.DontPlaceBaddies = true;
		Sound("Siren", "Siren", 3f).gameObject.AddComponent<slowAudio>();
		SolviLiaCharacterController p = SpawnJob.Land(mapo);
		// Waits up to five seconds for the player to be on the ground, then one more second.
		Scene.RunUntil(() => p.IsOnGround, 5f);
		PlayerLoop.Seconds(1f);
		return p;
	}

	// A guard 16 ahead, facing the player, who runs at it until the alarm is on.
	public static GoombaBaddy Spotted(SolviLiaCharacterController p)
	{
		bool right = p.CurrentFacingDirection == CharacterDirection.Right;
		// The guard stands 16 units ahead in the facing direction and faces back. A player at x =
		// 10 facing right gets a guard at x = 26 facing left, then holds D.
		GoombaBaddy guard = (GoombaBaddy)p.mapo.baddyPlacementManager.PlaceBaddyAt(SensesJob.Guard("Guard", false), p.transform.position + new Vector3(right ? 16f : -16f, 0f, 0f), right ? CharacterDirection.Left : CharacterDirection.Right);
		PlayerLoop.Seconds(0.5f);
		Input.SetKey(right ? KeyCode.D : KeyCode.A, true);
		// The run key is held until the alarm turns on or four seconds pass, then released.
		Scene.RunUntil(() => p.mapo.alarmManager.AlarmOn, 4f);
		Input.SetKey(right ? KeyCode.D : KeyCode.A, false);
		return guard;
	}

	static void Heist(int level, string seed)
	{
		SolviLiaCharacterController p = Landed(level, seed);
		MusicManager music = p.mapo.alarmManager.musicManager;
		AudioSource siren = GameObject.Find("Siren").audio;
		Scene.Out.WriteLine("the heist scene of this level: player landed at " + V(p.transform.position) + ", facing " + p.CurrentFacingDirection);
		Music(music, "calm, after the landing");
		// N stays held through the five samples. Each sample runs one frame, prints, then waits
		// 0.3 seconds, so the labels read 0.0 to 1.2 seconds.
		Input.SetKey(KeyCode.N, true);
		for (int i = 0; i < 5; i++)
		{
			PlayerLoop.Frame();
			Scene.Out.WriteLine("toolkit held open " + (i * 0.3f).ToString("0.0") + " s (open " + p.playerToolkit.toolkitOpen + "): bullet time " + Camera.main.GetComponent<BulletTime>().inBulletTime + ", time scale " + Time.timeScale.ToString("0.000") + ", fixed step " + Time.fixedDeltaTime.ToString("0.0000") + ", siren pitch " + siren.pitch.ToString("0.000"));
			PlayerLoop.Seconds(0.3f);
		}
		Input.SetKey(KeyCode.N, false);
		// Half a second after release, the bullet time, time scale and siren pitch are printed
		// again.
		PlayerLoop.Seconds(0.5f);
		Scene.Out.WriteLine("toolkit closed: bullet time " + Camera.main.GetComponent<BulletTime>().inBulletTime + ", time scale " + Time.timeScale.ToString("0.000") + ", siren pitch " + siren.pitch.ToString("0.000"));
		GoombaBaddy guard = Spotted(p);
		Scene.Out.WriteLine("a guard placed 16 ahead, the player runs at it: player at " + V(p.transform.position) + ", seen " + guard.seenPlayer + ", alarm " + p.mapo.alarmManager.AlarmOn);
		Music(music, "alarm raised");
		// The music is printed right after the alarm and again one second later, to show how it
		// moves on.
		PlayerLoop.Seconds(1f);
		Music(music, "after alarm");
	}
}
