/*
 * Drives the splash screen, title menu, options and control bindings through scene jobs and
 * simulated key presses. It checks which levels were asked for, what was saved into each test's
 * data folder and what came back afterwards. Calling Scene.Begin again on the same folder stands
 * for relaunching the game, so settings and bindings written in one scene must be read back in the
 * next. One test runs the host as a separate dotnet process to show that a binding persists across
 * real runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Starts a scene on the given folder and opens the title menu. A second call on the same
	/// folder acts as a restart that reloads what the first saved.
	/// </summary>
	static MainMenu Title(string folder)
	{
		Scene.Begin(folder);
		return TitleJob.Open(TitleJob.Setup());
	}

	static string[] Buttons(BasicMenu m) { return m.buttons.Select(b => b.name).ToArray(); }

	[Fact]
	public void SplashPlaysItsLogosInTimeThenAsksForTheTitleScreen()
	{
		Scene.Begin(TestData.Folder());
		SplashJob.Setup();
		LogoScreen screen = Object.FindObjectOfType<LogoScreen>();
		// RunUntil returns whether the condition held within 30 seconds of loop time; the splash
		// is expected to ask for the title at about 13 seconds, as checked below.
		Assert.True(Scene.RunUntil(() => Scene.LevelsAsked.Count > 0, 30f));
		Assert.Equal(new[] { "TitleScreen" }, Scene.LevelsAsked);
		Assert.InRange(Time.time, 12.5f, 13.5f);
		Assert.Equal(1f, screen.twitterCanvas.alpha);
		// At the end of the splash the background's green and blue channels must match to four
		// decimal places.
		Assert.Equal(screen.bg_sprite.color.g, screen.bg_sprite.color.b, 4);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AnOptionTheJobDoesNotTakeIsRefusedBeforeAnyScene()
	{
		string data = TestData.Folder();
		// An unknown option makes Main return 2 and must leave the data folder empty, so the
		// refusal happens before any scene writes there.
		Assert.Equal(2, Program.Main(new[] { "achievements", "--bogus", "--data", data }));
		Assert.Empty(System.IO.Directory.GetFileSystemEntries(data));
	}

	[Fact]
	public void LoadersWaitTheirDelayOrLoadAtOnceOnTheirSkipKey()
	{
		// Runs the async loader twice. With EscToLoad, the Escape press at one second loads at
		// once; without it, the load waits for the full three-second WaitFor.
		foreach (bool escToLoad in new[] { true, false })
		{
			Scene.Begin(TestData.Folder());
			SplashJob.Setup();
			// The logo sequence and the timed loader are switched off, so only the async loader
			// can ask for a level.
			Object.FindObjectOfType<SplashLogo>().enabled = false;
			Object.FindObjectOfType<LoadLevelAfterTime>().enabled = false;
			LoadLevelAsync async = Object.FindObjectOfType<LoadLevelAsync>();
			async.EscToLoad = escToLoad;
			async.WaitFor = 3f;
			PlayerLoop.Seconds(1f);
			Scene.Press(KeyCode.Escape);
			Assert.Equal(escToLoad ? 1 : 0, Scene.LevelsAsked.Count);
			Scene.RunUntil(() => Scene.LevelsAsked.Count > 0, 5f);
			// With escape loading, the request lands at 1 s, the moment of the press; otherwise it
			// lands at the 3 s delay, within a tenth of a second either way.
			Assert.InRange(Time.time, escToLoad ? 1f : 3f, escToLoad ? 1.1f : 3.1f);
		}
		Scene.Begin(TestData.Folder());
		SplashJob.Setup();
		// This second part disables the async loader instead, leaving the timed loader, which
		// Space is expected to skip straight to the title.
		Object.FindObjectOfType<SplashLogo>().enabled = false;
		Object.FindObjectOfType<LoadLevelAsync>().enabled = false;
		PlayerLoop.Seconds(1f);
		Scene.Press(KeyCode.Space);
		Assert.Equal(new[] { "TitleScreen" }, Scene.LevelsAsked);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TitleWithoutSaveHidesContinueAndNewGameStartsAtOnce()
	{
		MainMenu menu = Title(TestData.Folder());
		Assert.True(Time.time >= 5f);
		Assert.Equal(new[] { "New Game", "Options", "Quit" }, Buttons(menu.TopLevelMenu));
		// One press down moves the selection from New Game to Options.
		Scene.Press(KeyCode.DownArrow);
		Assert.Equal("Options", menu.GetEventSystem().currentSelectedGameObject.name);
		TitleJob.Choose(menu, "New Game");
		Assert.Equal(new[] { "NewGameEstablisher" }, Scene.LevelsAsked);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TitleWithSaveShowsContinueStatsAndConfirmsNewGame()
	{
		string folder = TestData.Folder();
		Scene.Begin(folder);
		// A hub and profile are built by hand so the profile can load, take a name and one
		// attempt, and save; the title later reads that save to offer Continue and show stats.
		PlayerData profile = new GameObject("_PlayerData").AddComponent<PlayerData>();
		HubManager hub = Scene.Add<HubManager>("HubManager");
		hub.playerData = profile;
		hub.MainCamBloom = hub.gameObject.AddComponent<Bloom>();
		hub.DaysRemainingObject = hub.transform;
		profile.ToTellPostLoad.Add(hub.gameObject);
		profile.Load();
		profile.SetCharacterName("Ada Byron");
		profile.SwindleAttempt++;
		profile.Save();

		MainMenu menu = Title(folder);
		Assert.Equal(new[] { "Continue", "New Game", "Options", "Quit" }, Buttons(menu.TopLevelMenu));
		// The stats are typed out over time, so the text is checked only once the typer reports it
		// is complete.
		Assert.True(Scene.RunUntil(() => menu.playerData.TitleScreenTextTyper.isComplete, 30f));
		Assert.Contains("> Attempts on the Basilisk\t\t: 1\n", menu.playerData.TitleScreenStatText.text);
		TitleJob.Choose(menu, "New Game");
		// With a save present, New Game asks for confirmation instead of loading. Answering No
		// lets Continue be chosen next, and Continue asks for the hub level.
		Assert.Empty(Scene.LevelsAsked);
		Assert.Equal("ConfirmNewGame", TitleJob.Active(menu).name);
		TitleJob.Choose(menu, "No");
		TitleJob.Choose(menu, "Continue");
		Assert.Equal(new[] { "Hub_01" }, Scene.LevelsAsked);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void QuitSavesTheProfileAndQuits()
	{
		bool quit = false;
		System.Action heard = () => quit = true;
		MainMenu menu = Title(TestData.Folder());
		// The handler is attached only around the Quit choice and removed before the asserts, so
		// later tests do not see it.
		Application.quitRequested += heard;
		TitleJob.Choose(menu, "Quit");
		Application.quitRequested -= heard;
		Assert.True(quit);
		// Quitting must have saved the ShowContinueGameOnTitle tag into the profile file.
		Assert.True(ES2.Exists("SwindleData.txt?tag=ShowContinueGameOnTitle"));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ChangedOptionsAreAppliedSavedAndAppliedAgainAfterARestart()
	{
		string folder = TestData.Folder();
		MainMenu menu = Title(folder);
		TitleJob.Choose(menu, "Options");
		// Three left steps on Bloom bring its intensity to 0.35. One left step on SunShafts turns
		// it off, and one right step on vSync sets it to 1.
		OptionsJob.Step(menu, "Bloom", KeyCode.LeftArrow, 3);
		OptionsJob.Step(menu, "SunShafts", KeyCode.LeftArrow, 1);
		OptionsJob.Step(menu, "vSync", KeyCode.RightArrow, 1);
		Assert.Equal(0.35f, menu.GetSystemData().systemDataSettings.bloomFX.bloomIntensity, 4);
		Scene.Press(KeyCode.Escape);
		Assert.Equal("TopLevel", TitleJob.Active(menu).name);
		// vSync is cleared by hand here, so reading 1 after the restart proves the saved setting
		// was applied again rather than left over.
		QualitySettings.vSyncCount = 0;

		// Opening the title again on the same folder is the restart.
		SystemDataSettings applied = Title(folder).GetSystemData().systemDataSettings;
		Assert.Equal(0.35f, applied.bloomFX.bloomIntensity, 4);
		Assert.False(applied.SunShafts.enabled);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void OptionRulesFallbacksClampsKeysAndFullscreen()
	{
		MainMenu menu = Title(TestData.Folder());
		SystemData data = menu.GetSystemData();
		int width = Screen.width;
		// The extra SystemData is added to an inactive object and given its settings before
		// activation, so its startup sees SetResolution already set; the screen width must still
		// be unchanged afterwards.
		GameObject store = new GameObject("_SystemData");
		store.SetActive(false);
		SystemData resolutionFlagged = store.AddComponent<SystemData>();
		resolutionFlagged.systemDataSettings = data.systemDataSettings;
		resolutionFlagged.SetResolution = true;
		store.SetActive(true);
		Assert.Equal(width, Screen.width);
		TitleJob.Choose(menu, "Options");
		BasicMenu options = TitleJob.Active(menu);
		Assert.Equal(1f, options.buttons.First(b => b.name == "Deadzone").GetComponent<btn_setSlider>().ourSlider.value);
		// Two right steps on music volume must not take it past 1.
		OptionsJob.Step(menu, "MusicVolume", KeyCode.RightArrow, 2);
		Assert.Equal(1f, data.GetFloat("MusicVolume"));
		OptionsJob.Step(menu, "FullScreen", KeyCode.RightArrow, 1);
		// One step on FullScreen sets WindowMode to 1 and leaves FullScreen at -1. Choosing
		// Resolution then applies windowed mode and stores the separate Fullscreen key, with a
		// lower-case s, as 0.
		Assert.Equal(1, data.GetInt("WindowMode"));
		Assert.Equal(-1, data.GetInt("FullScreen"));
		TitleJob.Choose(menu, "Resolution");
		Assert.False(Screen.fullScreen);
		Assert.Equal(0, data.GetInt("Fullscreen"));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ControlsRebindJumpForThePlayerAndResetToDefaults()
	{
		string folder = TestData.Folder();
		Scene.Begin(folder);
		MainMenu menu = ControlsJob.Menu();
		// Bindings read as key/pad pairs, so rebinding Jump to J changes only the key half.
		Assert.Contains("Jump Space/A", ControlsJob.Bindings(menu));
		TitleJob.Choose(menu, "Jump");
		Scene.Press(KeyCode.J);
		Assert.Contains("Jump J/A", ControlsJob.Bindings(menu));
		// A fresh scene on the same folder loads the new binding into a player, who then jumps on
		// J and not on Space. Reset in a later scene restores Space.
		Scene.Begin(folder);
		SolviLiaCharacterController player = MoveJob.Setup(0, "heist");
		Assert.True(ControlsJob.Jumps(player, KeyCode.J));
		Assert.False(ControlsJob.Jumps(player, KeyCode.Space));
		Scene.Begin(folder);
		TitleJob.Choose(ControlsJob.Menu(), "Reset");
		Scene.Begin(folder);
		Assert.True(ControlsJob.Jumps(MoveJob.Setup(0, "heist"), KeyCode.Space));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ARebindingSurvivesARestart()
	{
		string folder = TestData.Folder();
		// Runs the host's controls job in its own dotnet process against the shared folder, with
		// an optional key script, and fails unless the process exits with 0.
		string Run(params string[] args)
		{
			var start = new System.Diagnostics.ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
			foreach (string a in new[] { System.IO.Path.Combine(System.AppContext.BaseDirectory, "Host.dll"), "controls", "--data", folder }.Concat(args)) start.ArgumentList.Add(a);
			using var host = System.Diagnostics.Process.Start(start);
			string output = host.StandardOutput.ReadToEnd();
			host.WaitForExit();
			Assert.Equal(0, host.ExitCode);
			return output;
		}
		// Four downs select Jump, Return starts the rebind and J becomes the new key. The second
		// run, with no keys, must read J back from the folder.
		Assert.Contains("J: menu Controls: Left | Right | Up | Down | [Jump]", Run("--keys", "Down Down Down Down Return J"));
		string next = Run();
		Assert.Contains("Jump J/A", next);
		Assert.Contains("J jumps", next);
	}

	[Fact]
	public void PadBindingsShowTheirPadNames()
	{
		Scene.Begin(TestData.Folder());
		// The button sits under an object named PadNamesTest, the input name SetKey uses below,
		// and is marked as a gamepad button, so each binding should show its pad name on the next
		// frame.
		btn_changeInput shown = Scene.Add<btn_changeInput>("Pad", new GameObject("PadNamesTest").transform);
		shown.ourText = shown.gameObject.AddComponent<UnityEngine.UI.Text>();
		shown.isGamepad = true;
		// Both spellings of axis 3 negative read Right Trigger, and the positive form reads Left
		// Trigger.
		foreach (var pair in new[] { ("Joystick1Button7", "Start"), ("Joy1 Axis 3-", "Right Trigger"), ("Joy1 Axis3Negative", "Right Trigger"), ("Joy1 Axis3Positive", "Left Trigger") })
		{
			cInput.SetKey("PadNamesTest", "None", pair.Item1);
			PlayerLoop.Frame();
			Assert.Equal(pair.Item2, shown.ourText.text);
		}
	}
}
