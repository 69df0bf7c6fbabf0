// Jobs splash, title, options and controls: the splash and logo screens, then the title screen and its MainMenu prefab; controls moves the move job's heist player on the bound keys.
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SplashJob
{
	public static void Setup()
	{
		Scene.Add<InputManager>("0 InputManager");
		SplashScreen splash = Scene.Add<SplashScreen>("SplashScreen");
		splash.sfgLogo = Scene.Add<SkeletonAnimation>("StudioLogo");
		splash.sfgLogo.skeletonName = "StudioLogo";
		splash.sfgLogo.renderer.enabled = false;
		// The clip lengths set only how long each source can report playing: SwitchOn gets 10 s,
		// which is 441000 samples at 44100 Hz, and SwitchOff gets 1 s.
		splash.SwitchOn = Sound("SwitchOn", 10f);
		splash.SwitchOff = Sound("SwitchOff", 1f);

		SplashLogo logos = Scene.Add<SplashLogo>("Logos");
		// SplashLogo's sprite and position lerp are added on its own object rather than found, so
		// the "logo sprite" watch in Run reads the same tk2dSprite that SplashLogo changes.
		logos.theSprite = logos.gameObject.AddComponent<tk2dSprite>();
		logos.LogoSpriteNames.AddRange(new[] { "Logo_Studio", "Logo_Publisher", "Logo_Engine" });
		logos.lerpPos = logos.gameObject.AddComponent<LerpLocalPosition>();
		// The logo starts half a unit above its resting place and lerps down at speed 1 after a 1
		// s delay.
		logos.lerpPos.offsetFromStart = new Vector3(0f, 0.5f, 0f);
		logos.lerpPos.delay = 1f;
		logos.lerpPos.speed = 1f;
		logos.delay = 1f;

		LogoScreen screen = Scene.Add<LogoScreen>("LogoScreen");
		screen.bg_sprite = Scene.Add<tk2dSprite>("Background");
		screen.bg_sprite.color = Color.black;
		screen.stars = Scene.Add<tk2dSprite>("Stars");
		// Stars start at alpha 0 on a black background; Run prints the background colour once the
		// watch ends.
		screen.stars.color = new Color(1f, 1f, 1f, 0f);
		screen.glitch = Scene.Add<GlitchEffect>("Main Camera");
		// The glitch effect starts disabled, and SolviLiaScreen is handed this same instance, so
		// whatever it toggles is what the "glitch" watch reads.
		screen.glitch.enabled = false;
		screen.glitch.gameObject.AddComponent<SolviLiaScreen>().glitch = screen.glitch;
		screen.TheLogo = Scene.Add<CanvasGroup>("TheLogo");
		FadeCanvasAlpha fade = screen.TheLogo.gameObject.AddComponent<FadeCanvasAlpha>();
		fade.DelayTime = 1f;
		fade.AlphaTime = 1f;
		screen.twitterCanvas = Scene.Add<CanvasGroup>("SecondPanel");
		// The second panel starts at alpha 0 with its slide disabled; the watch reports "shown,
		// sliding" only once alpha reaches exactly 1.
		screen.twitterCanvas.alpha = 0f;
		LerpLocalPosition slide = screen.twitterCanvas.gameObject.AddComponent<LerpLocalPosition>();
		slide.offsetFromStart = new Vector3(0f, 1f, 0f);
		slide.enabled = false;

		// Two loaders both ask for the title level after 20 s, and the async one also loads on
		// Escape; Run stops watching as soon as either asks.
		LoadLevelAfterTime after = Scene.Add<LoadLevelAfterTime>("LoadLevelAfterTime");
		after.timeToWait = 20f;
		after.LevelToLoad = "TitleScreen";
		LoadLevelAsync async = Scene.Add<LoadLevelAsync>("LoadLevelAsync");
		async.WaitFor = 20f;
		async.levelName = "TitleScreen";
		async.EscToLoad = true;
	}

	/// <summary>
	/// Makes a scene object with an AudioSource holding a generated mono 44100 Hz clip named after
	/// it; the sample count is seconds × 44100 truncated, so 8 s gives 352800.
	/// </summary>
	public static AudioSource Sound(string name, float seconds)
	{
		AudioSource source = Scene.Add<AudioSource>(name);
		source.clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
		return source;
	}

	/// <summary>
	/// Time prefix for log lines: Time.time 3.456 formats to "3.46", pads to "  3.46" and ends as "
	/// 3.46s  ".
	/// </summary>
	public static string At() { return Time.time.ToString("0.00").PadLeft(6) + "s  "; }

	/// <summary>
	/// Logs only changes: each time Scene.RunUntil evaluates the condition, every watch value is
	/// compared with the one from the previous pass. Because last starts as all nulls, the first
	/// pass prints every non-null value.
	/// </summary>
	public static void Watch(Func<bool> done, float seconds, params (string name, Func<string> value)[] watches)
	{
		var last = new string[watches.Length];
		Scene.RunUntil(() =>
		{
			// done is checked before the watches are read, so the pass on which it turns true
			// prints nothing.
			if (done()) return true;
			for (int i = 0; i < watches.Length; i++)
			{
				string v = watches[i].value();
				if (v != last[i]) Scene.Out.WriteLine(At() + watches[i].name + ": " + v);
				last[i] = v;
			}
			return false;
		}, seconds);
	}

	/// <summary>
	/// Builds the splash scene, finds its three controllers back, runs one frame, then logs changes
	/// until some level is requested or 30 s pass.
	/// </summary>
	public static void Run(Options o)
	{
		Setup();
		SplashScreen splash = Object.FindObjectOfType<SplashScreen>();
		SplashLogo logos = Object.FindObjectOfType<SplashLogo>();
		LogoScreen screen = Object.FindObjectOfType<LogoScreen>();
		PlayerLoop.Frame();
		Watch(() => Scene.LevelsAsked.Count > 0, 30f,
			("studio logo", () => splash.sfgLogo.renderer.enabled ? splash.sfgLogo.state.GetCurrent(0).animation.Name : "hidden"),
			("switch-on hum", () => splash.SwitchOn.isPlaying ? "playing" : "off"),
			("switch-off sound", () => splash.SwitchOff.isPlaying ? "playing" : "off"),
			("logo sprite", () => logos.theSprite.CurrentSprite.name + (logos.theSprite.color.a > 0.5f ? " shown" : " hidden")),
			("logo panel", () => screen.TheLogo.alpha >= 0.99f ? "shown" : screen.TheLogo.alpha > 0f ? "fading in" : "hidden"),
			("glitch", () => screen.glitch.enabled ? "on" : "off"),
			("second panel", () => screen.twitterCanvas.alpha >= 1f ? "shown, sliding" : "hidden"));
		Scene.Out.WriteLine(At() + "level asked: " + string.Join(", ", Scene.LevelsAsked) + "; background colour " + screen.bg_sprite.color);
		// The title job runs in the same session only if the loaded level is now the title screen.
		if (Application.loadedLevelName == "TitleScreen") TitleJob.Start();
	}
}

/// <summary>
/// Builds the title scene and its main menu entirely in code, then drives the menu with simulated
/// key presses and reads back what it shows.
/// </summary>
public static class TitleJob
{
	public static SystemData Store(SystemDataSettings settings)
	{
		GameObject store = new GameObject("_SystemData");
		// Unity defers a component's Awake and OnEnable while its object is inactive, so settings
		// is assigned before SystemData first runs on SetActive(true).
		store.SetActive(false);
		SystemData systemData = store.AddComponent<SystemData>();
		systemData.systemDataSettings = settings;
		store.SetActive(true);
		return systemData;
	}

	public static InstantiateMainMenu Setup()
	{
		Application.LoadLevel("TitleScreen");
		// Clearing right after the load drops whatever that load recorded, so later reports list
		// only requests made from the menu.
		Scene.LevelsAsked.Clear();
		Scene.Add<InputManager>("0 InputManager");
		Camera cam = Scene.Add<Camera>("Main Camera");
		// The MainCamera tag is what lets Camera.main find this camera.
		cam.tag = "MainCamera";
		SystemDataSettings settings = cam.gameObject.AddComponent<SystemDataSettings>();
		settings.bloomFX = cam.gameObject.AddComponent<Bloom>();
		settings.lensEffects = cam.gameObject.AddComponent<SENaturalBloomAndDirtyLens>();
		settings.BGBlur = cam.gameObject.AddComponent<Blur>();
		settings.BGSat = cam.gameObject.AddComponent<CC_HueSaturationValue>();
		settings.BGSat.shader = Shader.Find("Colorful/Hue Saturation Value");
		settings.SunShafts = cam.gameObject.AddComponent<SunShafts>();
		// The 8 s intro clip is renamed TitleIntro and the looper holds a separate 30 s TitleLoop
		// clip; the music watch in Run prints the clip name, so it shows which of the two is
		// playing.
		settings.MusicPlayer = SplashJob.Sound("Music", 8f);
		settings.MusicPlayer.clip.name = "TitleIntro";
		settings.MusicPlayer.gameObject.AddComponent<TitleScreenMusicLooper>().loopingAudio = AudioClip.Create("TitleLoop", 30 * 44100, 1, 44100, false);
		SystemData systemData = Store(settings);

		PlayerData playerData = Scene.Add<PlayerData>("_PlayerData");
		playerData.systemData = systemData;
		Canvas canvas = Scene.Add<Canvas>("Canvas");
		playerData.TitleScreenStatText = Scene.Add<Text>("Stats", canvas.transform);
		playerData.TitleScreenTextTyper = playerData.TitleScreenStatText.gameObject.AddComponent<TextTyper>();
		playerData.TitleScreenTextTyper.ourText = playerData.TitleScreenStatText;

		// With OpenMenuOnStart set, the opener shows the menu by itself; Open then waits for its
		// top-level menu to be in use.
		InstantiateMainMenu opener = Scene.Add<InstantiateMainMenu>("_MainMenu");
		opener.mainMenuPrefab = MenuPrefab();
		opener.systemData = systemData;
		opener.eventSystem = Scene.Add<EventSystem>("EventSystem");
		opener.playerData = playerData;
		opener.parentCanvas = canvas;
		opener.OpenMenuOnStart = true;
		return opener;
	}

	/// <summary>
	/// Builds the MainMenu prefab as a tree of BasicMenus made of buttons. Each confirm menu's Yes
	/// loads a level and its No returns to the top level.
	/// </summary>
	public static MainMenu MenuPrefab()
	{
		MainMenu menu = PlayerLoop.Prefab("MainMenu", typeof(MainMenu), typeof(CanvasGroup)).GetComponent<MainMenu>();
		menu.ourCanvasGroup = menu.GetComponent<CanvasGroup>();
		menu.normalColour = Color.white;
		menu.highlightedColour = Color.yellow;
		menu.pressedColour = Color.red;
		// Menu registers each submenu in allMenus in creation order: TopLevel, ConfirmNewGame,
		// Options, Controls, then ConfirmReturnToTitle from the next line. Active returns the
		// first one in use in that order.
		BasicMenu top = Menu(menu, "TopLevel"), confirm = Confirm(menu, top, "ConfirmNewGame", "NewGameEstablisher"), options = Menu(menu, "Options"), controls = Menu(menu, "Controls");
		BasicMenu toTitle = Confirm(menu, top, "ConfirmReturnToTitle", "TitleScreen");
		// The question text is placed under the return-to-title confirm, and Shown relies on that
		// parent to quote it only for that menu.
		menu.ReturnToTitleText = Scene.Add<Text>("Question", toTitle.transform);
		menu.TopLevelMenu = top;

		// Buttons are indexed in the order they are added, and Select navigates by that index:
		// Continue 0, New Game 1, Resume 2, Terminate Employee 3, Options 4, Quit 5, Return To
		// Title 6.
		Item<btn_LoadLevel>(top, "Continue", "OnClick").LevelToLoad = "Hub_01";
		btn_NewGame newGame = Item<btn_NewGame>(top, "New Game", "ClickButton");
		newGame.mainMenu = menu;
		newGame.menuToOpen = confirm;
		newGame.menuToClose = top;
		Item<btn_CloseMainMenu>(top, "Resume", "OnClick").mainMenu = menu;
		Item<btn_TerminateEmployee>(top, "Terminate Employee", "OnClick").mainMenu = menu;
		Opens(top, "Options", options);
		Item<btn_QuitGame>(top, "Quit", "OnClick");
		Opens(top, "Return To Title", toTitle);

		foreach (string key in new[] { "SoundVolume", "MusicVolume", "Bloom", "CameraDirt", "Deadzone" })
		{
			btn_setSlider slider = Item<btn_setSlider>(options, key, null);
			slider.ourMenu = options;
			slider.increments = 0.1f;
			// The Deadzone slider's floor is 0.1 and every other slider's is 0; all of them step
			// by 0.1.
			slider.clampMin = key == "Deadzone" ? 0.1f : 0f;
			slider.ourSlider = Scene.Add<Slider>("Slider", slider.transform);
		}
		foreach (string key in new[] { "BGBlur", "BGSat", "SunShafts", "vSync" }) Option(options, key, key, "OFF", "ON");
		btn_setResolution resolution = Item<btn_setResolution>(options, "Resolution", "OnClick");
		resolution.ourMenu = options;
		// The FullScreen toggle is stored under the key WindowMode and is also handed to the
		// resolution button.
		resolution.FullScreenOption = Option(options, "FullScreen", "WindowMode", "FULLSCREEN", "WINDOWED");
		resolution.ourText = Scene.Add<Text>("Value", resolution.transform);
		Opens(options, "Controls", controls);
		Button back = Opens(options, "Back", top).GetComponent<Button>();
		// The Options Back button gets a second persistent listener, btn_saveOnClick.OnClick, so
		// leaving Options through Back triggers it as well as the menu switch.
		back.onClick.AddPersistentListener(back.gameObject.AddComponent<btn_saveOnClick>(), "OnClick");

		foreach (string action in new[] { "Left", "Right", "Up", "Down", "Jump", "Action", "Attack", "Sneak", "Tools", "ToolsAlt", "UseTool" })
		{
			Transform row = Item<btn_setInput>(controls, action, "SetTheInput").transform;
			foreach (string label in new[] { "Key", "Pad" })
			{
				btn_changeInput shown = Scene.Add<btn_changeInput>(label, row);
				shown.ourText = shown.gameObject.AddComponent<Text>();
				shown.isGamepad = label == "Pad";
			}
		}
		Item<btn_resetInput>(controls, "Reset", "DoClick");
		Opens(controls, "Back", options);
		return menu;
	}

	static BasicMenu Menu(MainMenu menu, string name)
	{
		// Every submenu starts at alpha 0 and is registered with the main menu.
		BasicMenu m = Scene.Add<BasicMenu>(name, menu.transform);
		m.mainMenu = menu;
		m.ourCanvasGroup = m.gameObject.AddComponent<CanvasGroup>();
		m.ourCanvasGroup.alpha = 0f;
		menu.allMenus.Add(m);
		return m;
	}

	static BasicMenu Confirm(MainMenu menu, BasicMenu top, string name, string level)
	{
		BasicMenu m = Menu(menu, name);
		Item<btn_LoadLevel>(m, "Yes", "OnClick").LevelToLoad = level;
		Opens(m, "No", top);
		return m;
	}

	/// <summary>
	/// Adds a named button to the menu's list, reuses a T already on it or adds one, and wires
	/// onClick to the named method. A null name leaves the button without a click listener, which
	/// is how sliders and toggles are built.
	/// </summary>
	static T Item<T>(BasicMenu m, string name, string onClick) where T : Component
	{
		Button b = Scene.Add<Button>(name, m.transform);
		m.buttons.Add(b);
		T c = b.GetComponent<T>() ?? b.gameObject.AddComponent<T>();
		if (onClick != null) b.onClick.AddPersistentListener(c, onClick);
		return c;
	}

	static btn_OpenMenu Opens(BasicMenu m, string name, BasicMenu to)
	{
		// Clicking closes the menu holding the button and opens the target.
		btn_OpenMenu open = Item<btn_OpenMenu>(m, name, "ClickButton");
		open.menuToOpen = to;
		open.menuToClose = m;
		return open;
	}

	static btn_setOption Option(BasicMenu m, string name, string key, params string[] values)
	{
		btn_setOption option = Item<btn_setOption>(m, name, null);
		option.ourMenu = m;
		option.identifier = key;
		option.options.AddRange(values);
		option.ourText = Scene.Add<Text>("Value", option.transform);
		return option;
	}

	public static MainMenu Open(InstantiateMainMenu opener)
	{
		// Waits up to 10 s for a MainMenu whose top-level menu is in use, then runs one more frame
		// before looking it up again.
		Scene.RunUntil(() => Object.FindObjectOfType<MainMenu>() != null && Object.FindObjectOfType<MainMenu>().TopLevelMenu.inUse, 10f);
		PlayerLoop.Frame();
		return Object.FindObjectOfType<MainMenu>();
	}

	public static BasicMenu Active(MainMenu menu) { return menu.allMenus.FirstOrDefault(m => m.inUse); }
	/// <summary>
	/// First throws when no menu has that name.
	/// </summary>
	public static BasicMenu Find(MainMenu menu, string name) { return menu.allMenus.First(m => m.name == name); }

	public static void Select(MainMenu menu, string button)
	{
		BasicMenu m = Active(menu);
		int target = m.buttons.FindIndex(b => b.name == button);
		// Presses Down or Up until the cursor reaches the named button's index, capped at 20
		// presses; for example, moving from Continue (0) to Options (4) takes four Down presses.
		for (int i = 0; i < 20 && m.GetPosInList() != target; i++) Scene.Press(m.GetPosInList() < target ? KeyCode.DownArrow : KeyCode.UpArrow);
	}

	public static void Choose(MainMenu menu, string button)
	{
		Select(menu, button);
		Scene.Press(KeyCode.Return);
	}

	public static string Shown(MainMenu menu)
	{
		// Gives "menu none" when there is no menu or none is in use; otherwise lists the buttons
		// with the selected one in brackets, for example "menu TopLevel: Continue | [New Game] |
		// …".
		BasicMenu m = menu == null ? null : Active(menu);
		GameObject selected = m == null ? null : menu.GetEventSystem().currentSelectedGameObject;
		return "menu " + (m == null ? "none" : m.name + ": " + (m.transform == menu.ReturnToTitleText.transform.parent ? "\"" + menu.ReturnToTitleText.text + "\" " : "") + string.Join(" | ", m.buttons.Select(b => b.gameObject == selected ? "[" + b.name + "]" : b.name)));
	}

	public static void Show(MainMenu menu) { Scene.Out.WriteLine(SplashJob.At() + Shown(menu)); }

	public static string Saved()
	{
		string file = "SwindleData.txt?tag=";
		// ES2 keys take the form file?tag=name; a profile counts as saved only if the
		// DaysRemaining tag exists.
		return !ES2.Exists(file + "DaysRemaining") ? "no profile saved" : "profile saved in " + System.IO.Path.Combine(Application.persistentDataPath, "SwindleData.txt") + ": \"" + ES2.Load<string>(file + "CharacterName")
			+ "\", " + ES2.Load<int>(file + "DaysRemaining") + " days, bank " + ES2.Load<int>(file + "Bank") + ", heists " + ES2.Load<int>(file + "TotalHeists");
	}

	public static MainMenu Start()
	{
		MainMenu menu = Open(Setup());
		Scene.Out.WriteLine("title screen, menu open; save file: " + (ES2.Exists("SwindleData.txt") ? "yes (" + menu.playerData.GetCharacterName() + ")" : "none") + "; Continue " + (menu.playerData.ShowContinueGameOnTitle ? "shown" : "not shown"));
		Show(menu);
		return menu;
	}

	/// <summary>
	/// Given keys, presses them and describes the menu after each one, noting level requests and
	/// any quit request. Without keys, it runs a fixed path: Down and Up, wait for the stats and
	/// the looping music, then New Game.
	/// </summary>
	public static void Run(Options o)
	{
		List<string> keys = Scene.Keys(o);
		MainMenu menu = Start();
		if (keys != null)
		{
			bool quit = false;
			Action heard = () => quit = true;
			// The quit handler is attached only while the keys are pressed and removed straight
			// after.
			Application.quitRequested += heard;
			Scene.Press(keys, () => Shown(menu) + (Scene.LevelsAsked.Count > 0 ? "; level asked: " + string.Join(", ", Scene.LevelsAsked) : "") + (quit ? "; quit asked, " + Saved() : ""));
			Application.quitRequested -= heard;
			return;
		}
		Scene.Press(KeyCode.DownArrow);
		Show(menu);
		Scene.Press(KeyCode.UpArrow);
		Show(menu);
		AudioSource music = menu.GetSystemData().systemDataSettings.MusicPlayer;
		// Waits until the stats finish typing and the music is looping with a positive time,
		// logging changes for up to 30 s.
		SplashJob.Watch(() => menu.playerData.TitleScreenTextTyper.isComplete && music.loop && music.time > 0f, 30f, ("music", () => music.isPlaying ? music.clip.name + (music.loop ? " looping" : "") : "silent"),
			("stats", () => menu.playerData.TitleScreenTextTyper.isComplete ? "typed" : menu.playerData.TitleScreenStatText.text.Length > 0 ? "typing" : "waiting"));
		Scene.Out.WriteLine("stats: " + (menu.playerData.TitleScreenStatText.text == "" ? "none" : menu.playerData.TitleScreenStatText.text.Replace("\t", "")));
		Choose(menu, "New Game");
		// If no level was requested, New Game opened its confirm menu, so the path backs out with
		// No and tries Continue.
		if (Scene.LevelsAsked.Count == 0)
		{
			Show(menu);
			Choose(menu, "No");
			Show(menu);
			Choose(menu, "Continue");
		}
		Scene.Out.WriteLine(SplashJob.At() + "level asked: " + string.Join(", ", Scene.LevelsAsked));
	}
}

public static class OptionsJob
{
	/// <summary>
	/// One line of the settings in effect, read from the live effects and audio; for example, a
	/// bloom intensity of 0.5 prints as "0.50".
	/// </summary>
	public static string Applied(SystemData d)
	{
		SystemDataSettings s = d.systemDataSettings;
		return "bloom " + s.bloomFX.bloomIntensity.ToString("0.00") + (s.bloomFX.enabled ? "" : " (off)") + ", lens dirt " + s.lensEffects.lensDirtIntensity.ToString("0.000")
			+ ", blur " + s.BGBlur.enabled + ", saturation " + s.BGSat.enabled + ", sun shafts " + s.SunShafts.enabled + ", sound " + AudioListener.volume.ToString("0.0")
			+ ", music " + s.MusicPlayer.volume.ToString("0.0") + ", dead zone " + s.Deadzone.ToString("0.0") + ", vSync " + QualitySettings.vSyncCount;
	}

	/// <summary>
	/// Moves the cursor to the named row, then presses the key that many times.
	/// </summary>
	public static void Step(MainMenu menu, string button, KeyCode key, int times)
	{
		TitleJob.Select(menu, button);
		for (int i = 0; i < times; i++) Scene.Press(key);
	}

	public static void Run(Options o)
	{
		List<string> keys = Scene.Keys(o);
		MainMenu menu = TitleJob.Open(TitleJob.Setup());
		Scene.Out.WriteLine("settings loaded: " + Applied(menu.GetSystemData()));
		TitleJob.Choose(menu, "Options");
		TitleJob.Show(menu);
		if (keys != null) Scene.Press(keys, () => TitleJob.Shown(menu) + Value(menu.GetEventSystem().currentSelectedGameObject) + "; " + Applied(menu.GetSystemData()));
		else Steps(menu);
		// Scene.Begin with the run's data starts over, so the title rebuilt after it shows only
		// what the settings reload.
		Scene.Out.WriteLine("saved in " + System.IO.Path.Combine(Application.persistentDataPath, "SwindleSystemData.txt"));
		Scene.Begin(o.Data);
		menu = TitleJob.Open(TitleJob.Setup());
		Scene.Out.WriteLine("after restart: " + Applied(menu.GetSystemData()) + "; saved resolution " + menu.GetSystemData().GetInt("ResolutionWidth") + "x" + menu.GetSystemData().GetInt("ResolutionHeight") + ", fullscreen " + menu.GetSystemData().GetInt("Fullscreen"));
	}

	/// <summary>
	/// For a slider, gives its value to one decimal; otherwise gives the first child Text; with
	/// nothing selected, gives an empty string.
	/// </summary>
	static string Value(GameObject selected)
	{
		btn_setSlider slider = selected == null ? null : selected.GetComponent<btn_setSlider>();
		Text text = selected == null || slider != null ? null : selected.GetComponentInChildren<Text>();
		return slider != null ? " = " + slider.ourSlider.value.ToString("0.0") : text != null ? " = " + text.text : "";
	}

	static void Steps(MainMenu menu)
	{
		// Lowers three sliders and turns sun shafts down and vSync up, then steps the resolution
		// and confirms it with Return before Escape leaves the menu.
		Step(menu, "Bloom", KeyCode.LeftArrow, 3);
		Step(menu, "MusicVolume", KeyCode.LeftArrow, 2);
		Step(menu, "Deadzone", KeyCode.LeftArrow, 3);
		Step(menu, "SunShafts", KeyCode.LeftArrow, 1);
		Step(menu, "vSync", KeyCode.RightArrow, 1);
		Step(menu, "Resolution", KeyCode.LeftArrow, 1);
		Scene.Press(KeyCode.Return);
		Scene.Out.WriteLine("changed: " + Applied(menu.GetSystemData()) + "; screen " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " fullscreen" : " windowed"));
		Scene.Press(KeyCode.Escape);
		TitleJob.Show(menu);
	}
}

public static class ControlsJob
{
	/// <summary>
	/// Lists only rows carrying btn_setInput, which leaves out Reset and Back, as "action key/pad",
	/// for example "Jump Space/…".
	/// </summary>
	public static string Bindings(MainMenu menu)
	{
		return string.Join(", ", TitleJob.Find(menu, "Controls").buttons.Where(b => b.GetComponent<btn_setInput>() != null)
			.Select(b => b.name + " " + b.transform.Find("Key").GetComponent<btn_changeInput>().ourText.text + "/" + b.transform.Find("Pad").GetComponent<btn_changeInput>().ourText.text));
	}

	// The title screen's controls menu, through Options.
	public static MainMenu Menu()
	{
		MainMenu menu = TitleJob.Open(TitleJob.Setup());
		TitleJob.Choose(menu, "Options");
		TitleJob.Choose(menu, "Controls");
		return menu;
	}

	// What the player of the move job's heist does on a key held for 20 frames, run by his character controller.
	public static string Acts(SolviLiaCharacterController p, KeyCode key)
	{
		// States are kept in first-seen order. A jump outranks any sideways move, and a move
		// counts only past 0.1 units; for example, a move of -2.3 gives "moves left".
		Vector3 from = p.transform.position;
		var states = new List<CharacterState>();
		Input.SetKey(key, true);
		for (int f = 0; f < 20; f++)
		{
			PlayerLoop.Frame();
			if (!states.Contains(p.CharacterState)) states.Add(p.CharacterState);
		}
		Input.SetKey(key, false);
		Vector3 by = p.transform.position - from;
		// Waits up to 3 s for the player to land and go idle, so the next key starts from rest.
		Scene.RunUntil(() => p.IsOnGround && p.CharacterState == CharacterState.Idle, 3f);
		return (states.Contains(CharacterState.Jumping) ? "jumps" : by.x < -0.1f ? "moves left" : by.x > 0.1f ? "moves right" : "does nothing") + " (" + string.Join("/", states) + ", by " + by.x.ToString("0.0") + ", " + by.y.ToString("0.0") + ")";
	}

	public static bool Jumps(SolviLiaCharacterController p, KeyCode key) { return Acts(p, key).StartsWith("jumps"); }

	public static string Acts(SolviLiaCharacterController p)
	{
		// Tries each action on the key Scene.Key reports for it, in the order Right, Left, Up,
		// Down, Jump.
		return string.Join("; ", new[] { "Right", "Left", "Up", "Down", "Jump" }.Select(a => Scene.Key(a) + " " + Acts(p, Scene.Key(a))));
	}

	static SolviLiaCharacterController Player(Options o)
	{
		// Starts over from the run's data before building a fresh heist player, so each check sees
		// bindings as they were saved.
		Scene.Begin(o.Data);
		return MoveJob.Setup(o.Level, o.Seed);
	}

	/// <summary>
	/// Records how the heist player moves on the bound keys, then opens Controls. Given keys, it
	/// presses them and reports each result. Otherwise it rebinds Jump to J, checks J against Space
	/// on a fresh player, then resets the bindings and checks Space again.
	/// </summary>
	public static void Run(Options o)
	{
		List<string> keys = Scene.Keys(o);
		SolviLiaCharacterController player = MoveJob.Setup(o.Level, o.Seed);
		Scene.Out.WriteLine("the heist's player on the bound keys, before the menu takes keys: " + Acts(player));
		Scene.Begin(o.Data);
		MainMenu menu = Menu();
		TitleJob.Show(menu);
		Scene.Out.WriteLine("bindings: " + Bindings(menu));
		if (keys != null)
		{
			Scene.Press(keys, () => TitleJob.Shown(menu) + (cInput.scanning ? "; waiting for a key" : "") + "; " + Bindings(menu));
			return;
		}
		TitleJob.Choose(menu, "Jump");
		// Choosing a row starts a key scan, and the next press (J) becomes the binding.
		Scene.Out.WriteLine("rebinding Jump, waiting for a key: " + cInput.scanning);
		Scene.Press(KeyCode.J);
		Scene.Out.WriteLine("Jump bound to " + cInput.GetText("Jump") + "; label: " + Bindings(menu).Split(", ").First(b => b.StartsWith("Jump")));
		player = Player(o);
		Scene.Out.WriteLine("the heist's player jumps on J: " + Jumps(player, KeyCode.J) + ", on Space: " + Jumps(player, KeyCode.Space));
		Scene.Begin(o.Data);
		menu = Menu();
		TitleJob.Choose(menu, "Reset");
		Scene.Out.WriteLine("after reset: " + Bindings(menu));
		player = Player(o);
		Scene.Out.WriteLine("the heist's player jumps on Space: " + Jumps(player, KeyCode.Space));
	}
}
