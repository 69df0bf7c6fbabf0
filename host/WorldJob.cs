// Job world: the level's weather and time of day, rain, the music before and after an alarm, the camera following the player, ambient effects.
using UnityEngine;
using UnityEngine.UI;

public static class WorldJob
{
	public class World
	{
		public DTileMap map;
		public WeatherManager weather;
		public RainManager rain;
		public MusicManager music;
		public SolviLiaCharacterController player;
		public PlayerCameraCommunicator communicator;
		public Camera cam;
		public SimpleRotate rotate;
		public PerlinLightIntensity perlin;
		public RawImageTextureScroll scroll;
		public SkyThing skyThing;
	}

	static T Off<T>(GameObject go) where T : Behaviour
	{
		T c = go.AddComponent<T>();
		c.enabled = false;
		return c;
	}

	public static World Setup(int level, string seed)
	{
		Application.LoadLevel("Map_01");
		Scene.LevelsAsked.Clear();
		World w = new World();
		w.map = LevelJob.Setup(level, seed);
		w.weather = w.map.weatherManager;
		w.cam = Camera.main;
		w.cam.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		w.cam.gameObject.AddComponent<CameraManager>();
		Camera bg = w.map.todManager.backgroundCamera;
		w.weather.bgCamHueSat = bg.gameObject.AddComponent<CC_HueSaturationValue>();
		w.weather.theBGblur = bg.gameObject.AddComponent<Blur>();

		GameObject rainGo = new GameObject("RainManager");
		rainGo.SetActive(false);
		w.rain = rainGo.AddComponent<RainManager>();
		w.rain.weatherManager = w.weather;
		w.rain.theAudio = rainGo.AddComponent<AudioSource>();
		w.rain.interiorRain = Scene.Add<AudioSource>("InteriorRain", rainGo.transform);
		w.rain.RainFallSystem = Scene.Add<ParticleSystem>("RainFall", w.cam.transform);
		w.rain.uvRain = Scene.Add<MeshRenderer>("UVRain", w.cam.transform).gameObject;
		w.rain.Lightning = PlayerLoop.Prefab("Lightning").transform;
		w.rain.fadeInCanvasGroup = Scene.Add<CanvasGroup>("FadeIn");
		w.rain.fadeInCanvasGroup.alpha = 0f;
		w.rain.mainCam = w.cam.transform;
		w.rain.InteriorCameraBrightness = Off<CC_BrightnessContrastGamma>(w.cam.gameObject);
		w.weather.rainMan = w.rain;
		w.weather.Rain = w.rain.theAudio;
		w.weather.InteriorRain = w.rain.interiorRain;
		rainGo.SetActive(true);

		GameObject musicGo = new GameObject("_MusicManager");
		musicGo.SetActive(false);
		w.music = musicGo.AddComponent<MusicManager>();
		w.music.playerData = w.map.playerData;
		w.music.musicPlayer = musicGo.AddComponent<AudioSource>();
		w.music.musicPlayer.loop = true;
		musicGo.SetActive(true);

		GameObject go = new GameObject("Player");
		go.SetActive(false);
		go.tag = "Player";
		w.player = Off<SolviLiaCharacterController>(go);
		w.player.playerHealth = Off<PlayerHealth>(go);
		w.player.wallJumpControler = Off<PlayerWallJumpControler>(go);
		w.player.CurrentFacingDirection = CharacterDirection.Right;
		w.communicator = go.AddComponent<PlayerCameraCommunicator>();
		w.communicator.characterController = w.player;
		w.communicator.toolkit = Off<PlayerToolkit>(go);
		w.communicator.flashlight = Off<Flashlight>(go);
		w.communicator.cameraOffset = new Vector3(6f, 2f, 0f);
		w.communicator.zoomOnMove = 5f;
		w.player.insideOutside = go.AddComponent<InsideOutside>();
		w.player.insideOutside.characterController = w.player;
		w.player.insideOutside.mask = LayerMask.GetMask("Default");
		w.player.insideOutside.myTransform = go.transform;
		go.transform.position = new Vector3(w.map.GetColliderSize() * -8, w.map.groundLevel_left * w.map.GetColliderSize(), 0.4f);
		go.SetActive(true);
		w.player.insideOutside.Setup(w.weather);

		w.rotate = Scene.Add<SimpleRotate>("Fan");
		w.rotate.speed = 3f;
		w.perlin = Scene.Add<PerlinLightIntensity>("FlickerLight");
		w.perlin.lightComponent = w.perlin.gameObject.AddComponent<Light>();
		w.perlin.lightComponent.intensity = 2f;
		w.perlin.randomer = 0.5f;
		GameObject scrollGo = new GameObject("Scanlines");
		scrollGo.SetActive(false);
		w.scroll = scrollGo.AddComponent<RawImageTextureScroll>();
		w.scroll.theRawImage = scrollGo.AddComponent<RawImage>();
		w.scroll.scrollSpeed = new Vector2(0f, 0.1f);
		w.scroll.IgnoreTimeScale = true;
		scrollGo.SetActive(true);
		w.skyThing = w.map.todManager.SkyThing.gameObject.AddComponent<SkyThing>();
		w.skyThing.transform.localPosition = new Vector3(0f, 30f, 200f);
		w.skyThing.maxStartOffset = new Vector3(0f, 10f, 0f);
		return w;
	}

	static string V(Vector3 v) { return "(" + v.x.ToString("0.0") + ", " + v.y.ToString("0.0") + ")"; }

	static void Music(World w, string when)
	{
		AudioSource s = w.music.musicPlayer;
		Scene.Out.WriteLine("music " + when + ": " + (s.clip != null ? s.clip.name : "none") + ", playing " + s.isPlaying + ", volume " + s.volume.ToString("0.00"));
	}

	static void Follow(World w, string what)
	{
		PlayerLoop.Seconds(2f);
		Scene.Out.WriteLine(what + ": player " + V(w.player.transform.position) + ", camera " + V(w.cam.transform.position) + ", field of view " + w.cam.fieldOfView.ToString("0.0") + ", inside " + w.player.insideOutside.Inside + ", rain volume " + w.rain.theAudio.volume.ToString("0.00") + ", interior rain " + w.rain.interiorRain.volume.ToString("0.00"));
	}

	public static void Run(Options o)
	{
		World w = Setup(o.Level, o.Seed);
		TODManager tod = w.map.todManager;
		Scene.Out.WriteLine("level " + o.Level + ", seed " + o.Seed + ": weather " + w.weather.weatherSystem + " (pool " + string.Join(", ", w.weather.WeatherPools[o.Level].PotentialWeathers) + "), snowing " + w.weather.isSnowing + ", under the camera: " + string.Join(", ", System.Linq.Enumerable.Select(w.cam.GetComponentsInChildren<Transform>(), t => t.name)));
		Scene.Out.WriteLine("time of day: ambient " + RenderSettings.ambientLight + ", brightness " + tod.LevelBrightness.ToString("0.00") + ", sky " + tod.backgroundSprite.color + ", sun shafts " + tod.sunShafts.SunColor);
		PlayerLoop.Frame();
		Scene.Out.WriteLine("rain: raining " + w.rain.isRaining + ", thunder " + w.rain.Thundering);
		Music(w, "before start");
		w.music.PlayMusic();
		PlayerLoop.Seconds(1f);
		Music(w, "calm");
		w.music.SetAlarmedMusic();
		Music(w, "alarm raised");
		PlayerLoop.Seconds(1f);
		Music(w, "after alarm");
		Follow(w, "at the entrance");
		DRoom room = w.map.GetRooms()[0];
		w.player.transform.position = new Vector3((room.left + 2) * w.map.GetColliderSize(), (room.bottom + 1) * w.map.GetColliderSize(), 0.4f);
		w.player.CurrentFacingDirection = CharacterDirection.Left;
		w.player.CharacterState = CharacterState.Running;
		Follow(w, "running left in a room");
		for (int i = 0; i < 3; i++)
		{
			Scene.Out.WriteLine("t " + Time.time.ToString("0.00") + ": fan angle " + w.rotate.transform.localEulerAngles.z.ToString("0.0") + ", flicker light " + w.perlin.lightComponent.intensity.ToString("0.00") + ", scanlines uv y " + w.scroll.theRawImage.uvRect.y.ToString("0.00") + ", sky thing y " + w.skyThing.transform.localPosition.y.ToString("0.0"));
			PlayerLoop.Seconds(0.5f);
		}
		foreach (System.Exception e in PlayerLoop.exceptions) Scene.Out.WriteLine("exception: " + e.Message);
	}
}
