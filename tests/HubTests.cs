/*
 * Tests the hub scene, the hack station, level select and the pause menu through key presses,
 * saved profiles and the level names the scene records as asked for. Saved edits the stored
 * profile and then restarts the scene from the persistent data folder, so the hub loads those
 * changes. Press and Hold feed keys into the loop, and asserts read UI text, effect flags, time
 * scale and the player's input state. Several tests reload the profile after acting, to check what
 * was written to disk.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HubTests
{
	/// <summary>
	/// Loads the stored profile, applies the change, saves it, and begins the scene again from the
	/// persistent data path.
	/// </summary>
	static PlayerData Saved(System.Action<PlayerData> change)
	{
		PlayerData p = NewCharacterJob.Profile();
		p.Load();
		change(p);
		p.Save();
		Scene.Begin(Application.persistentDataPath);
		return p;
	}

	[Fact]
	public void HubSpawnsThePlayerFacingLeftWithTheDaysLeft()
	{
		Scene.Begin(TestData.Folder());
		HubManager hub = HubJob.Setup();
		SolviLiaCharacterController player = HubJob.Loaded(hub);
		Assert.Equal(CharacterDirection.Left, player.CurrentFacingDirection);
		Assert.Equal(hub.playerData, player.playerData);
		// A fresh profile starts with 100 days.
		Assert.Equal("100 DAYS REMAIN", hub.DaysRemainingObject.GetComponent<Text>().text);
		Assert.Equal(hub.hubAmbient, RenderSettings.ambientLight);
		Assert.True(hub.playerData.ShowContinueGameOnTitle);
		Assert.False(Object.FindObjectOfType<HackStation>().graphicRenderer.gameObject.activeSelf);
		// The credits fade in for up to five seconds, then the first job line must read CODE.
		Scene.RunUntil(() => hub.credits.canvasGroup.alpha > 0.99f, 5f);
		Assert.Equal("CODE", hub.credits.Jobs_text.text);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AHubScreenTurnsOnItsEffectsAndClosingGivesControlBack()
	{
		Scene.Begin(TestData.Folder());
		HubManager hub = HubJob.Setup();
		LevelSelectJob.Open(hub);
		SolviLiaCharacterController player = Object.FindObjectOfType<SolviLiaCharacterController>();
		// Opening a hub screen turns on the glitch and TV effects, pauses the credits and takes
		// input from the player.
		Assert.True(hub.GetIsUIOpen() && hub.MainCamGlitch.enabled && hub.tvEffect.enabled && hub.credits.pause);
		Assert.False(player.ShouldProcessCharacterInput);
		// Joystick button 7 must not open the pause menu while the screen is up. Escape closes the
		// screen instead.
		Scene.Press(KeyCode.Joystick1Button7);
		Assert.Null(Object.FindObjectOfType<MainMenu>());
		Scene.Press(KeyCode.Escape);
		Assert.False(hub.GetIsUIOpen() || hub.MainCamGlitch.enabled || hub.tvEffect.enabled || hub.credits.pause);
		Assert.True(player.ShouldProcessCharacterInput && player.ShouldProcessCharacterMovement);
		// With nothing else open, Escape brings up the pause menu with its return-to-title prompt.
		Scene.Press(KeyCode.Escape);
		Assert.Equal("> RETURN TO TITLE SCREEN?", Object.FindObjectOfType<MainMenu>().ReturnToTitleText.text);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void OnTheLastDayTheLabelSaysOneDayAndTheAmbientLightPulses()
	{
		Scene.Begin(TestData.Folder());
		// 100 days minus 99 leaves one, which must read in the singular.
		Saved(p => p.AddToDaysRemaining(-99));
		HubManager hub = HubJob.Setup();
		HubJob.Loaded(hub);
		Assert.Equal("1 DAY REMAINS", hub.DaysRemainingObject.GetComponent<Text>().text);
		float before = RenderSettings.ambientLight.r;
		PlayerLoop.Seconds(0.5f);
		// Over half a second the ambient light's red channel must change.
		Assert.NotEqual(before, RenderSettings.ambientLight.r);
	}

	[Fact]
	public void HackStationBuysTwoDaysThenRefusesWhenTheBankIsShort()
	{
		Scene.Begin(TestData.Folder());
		Saved(p => p.AddToBank(1000));
		HubManager hub = HubJob.Setup();
		// With 1000 in the bank, the first purchase costs 500: the bank falls to 500, days rise
		// from 100 to 102, and the next cost becomes 750. The second press is refused because 500
		// is less than 750.
		HackStationDisplay display = HackStationJob.Open(hub, null);
		Scene.Press(KeyCode.B);
		Assert.Equal("102 DAYS REMAIN | HACK.COST :: £750 | BANK: £ 500", HackStationJob.Shown(display));
		Scene.Press(KeyCode.B);
		Assert.Equal(1f, display.NotEnoughFunds.alpha);
		Assert.Equal(500, hub.playerData.GetBankCount());
		Scene.Press(KeyCode.Escape);
		Assert.False(display.gameObject.activeSelf);
		Assert.Single(Object.FindObjectsOfType<AudioObject>(), a => a.audioID == "UIBack");

		// The scene restarts from saved data, so the checks below read what the hack station
		// wrote.
		Scene.Begin(Application.persistentDataPath);
		PlayerData loaded = NewCharacterJob.Profile();
		loaded.Load();
		Assert.Equal((102, 500, 750), (loaded.GetDaysRemaining(), loaded.GetBankCount(), loaded.GetNextHackCost()));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void HackStationBuysADayWithABankOfExactlyItsCost()
	{
		Scene.Begin(TestData.Folder());
		Saved(p => p.AddToBank(500));
		HackStationDisplay display = HackStationJob.Open(HubJob.Setup(), null);
		Scene.Press(KeyCode.B);
		// A bank of exactly 500 still buys the days and leaves it at 0.
		Assert.Equal("102 DAYS REMAIN | HACK.COST :: £750 | BANK: £ 0", HackStationJob.Shown(display));
	}

	[Fact]
	public void ThePlayerSneaksAlongTheHubFloorWhichHasNoTileMap()
	{
		Scene.Begin(TestData.Folder());
		SolviLiaCharacterController player = HubJob.Loaded(HubJob.Setup());
		float x = player.transform.position.x;
		// Sneak is held while the player moves left for a second, and the x position must drop
		// even without a tile map.
		Input.SetKey(Scene.Key("Sneak"), true);
		HubJob.Hold(Scene.Key("Left"), 1f);
		Input.SetKey(Scene.Key("Sneak"), false);
		Assert.True(player.transform.position.x < x);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void LevelSelectStartsTheTeleporterCutsceneFirstAndSaves()
	{
		Scene.Begin(TestData.Folder());
		LevelSelectDisplay display = LevelSelectJob.Open(HubJob.Setup());
		Scene.Press(KeyCode.B);
		// Only the teleporter cutscene is asked for on the first selection, and the reloaded
		// profile shows 99 days, one heist and one viewing of that cutscene.
		Assert.Equal(new[] { "TeleporterCU" }, Scene.LevelsAsked);
		Scene.Begin(Application.persistentDataPath);
		PlayerData loaded = NewCharacterJob.Profile();
		loaded.Load();
		Assert.Equal((99, 1, 1), (loaded.GetDaysRemaining(), loaded.GetTotalHeists(), loaded.GetTutorialSeenAmount("TeleporterCU")));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Theory]
	[InlineData(5, 0, "Map_01")]
	[InlineData(0, -100, "FAIL_aiSwitchedOn")]
	public void LevelSelectGoesToTheHeistAfterFiveCutscenesAndFailsWithNoDaysLeft(int seen, int days, string level)
	{
		Scene.Begin(TestData.Folder());
		// After five viewings and no change in days, selection goes to the heist. Subtracting 100
		// days leaves zero, and selection goes to the failure level.
		Saved(p => { p.SetTutorialSeenAmount("TeleporterCU", seen); p.AddToDaysRemaining(days); });
		LevelSelectJob.Open(HubJob.Setup());
		Scene.Press(KeyCode.B);
		Assert.Equal(new[] { level }, Scene.LevelsAsked);
	}

	[Fact]
	public void PauseStopsTimeDucksMusicResumeGivesThemBackAndReturnToTitleAsksForTheTitle()
	{
		Scene.Begin(TestData.Folder());
		InstantiateMainMenu opener = PauseJob.Setup();
		SolviLiaCharacterController player = Object.FindObjectOfType<SolviLiaCharacterController>();
		Scene.Press(KeyCode.Escape);
		Assert.Equal(new[] { "Resume", "Terminate Employee", "Options", "Return To Title" }, Object.FindObjectOfType<MainMenu>().TopLevelMenu.buttons.Select(b => b.name));
		// While paused, time stops, the music volume drops to 0.2 and player input is off. Resume
		// restores 1, 1 and input.
		Assert.Equal((0f, 0.2f, false), (Time.timeScale, opener.pauseManager.musicPlayer.volume, player.ShouldProcessCharacterInput));
		PauseJob.Choose("Resume");
		Assert.Null(Object.FindObjectOfType<MainMenu>());
		Assert.Equal((1f, 1f, true), (Time.timeScale, opener.pauseManager.musicPlayer.volume, player.ShouldProcessCharacterInput));
		Scene.Press(KeyCode.Escape);
		PauseJob.Choose("Return To Title");
		// Confirming return to title must ask for the TitleScreen level.
		TitleJob.Choose(Object.FindObjectOfType<MainMenu>(), "Yes");
		Assert.Equal(new[] { "TitleScreen" }, Scene.LevelsAsked);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TerminateEmployeeClosesTheMenuAndKillsThePlayer()
	{
		Scene.Begin(TestData.Folder());
		PauseJob.Setup();
		PlayerHealth health = Object.FindObjectOfType<PlayerHealth>();
		Scene.Press(KeyCode.Escape);
		PauseJob.Choose("Terminate Employee");
		Assert.Null(Object.FindObjectOfType<MainMenu>());
		// The menu closes at once, the player dies within three seconds, and one frame later the
		// character state is Dead.
		Assert.True(Scene.RunUntil(() => health.isDead, 3f));
		PlayerLoop.Frame();
		Assert.Equal(CharacterState.Dead, health.characterController.CharacterState);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void PauseIsBlockedByTheScoresheetAndAMenuThatCannotCloseStays()
	{
		Scene.Begin(TestData.Folder());
		InstantiateMainMenu opener = PauseJob.Setup();
		// While the scoresheet shows, Escape opens no menu. Once it is hidden, Escape opens one,
		// and a menu whose CanToggleOff is false survives another Escape.
		opener.scoresheetManager.scoresheetShowing = true;
		Scene.Press(KeyCode.Escape);
		Assert.Null(Object.FindObjectOfType<MainMenu>());
		opener.scoresheetManager.scoresheetShowing = false;
		Scene.Press(KeyCode.Escape);
		Object.FindObjectOfType<MainMenu>().CanToggleOff = false;
		Scene.Press(KeyCode.Escape);
		Assert.NotNull(Object.FindObjectOfType<MainMenu>());
	}
}
