/*
 * Checks the tutorial scene and the hints the landing pod places during a heist. TutorialJob sets
 * up heists, moves the player onto hint triggers and reads the shown hint text. Seen counts live
 * in the player profile, so tests that reload a folder check how a saved profile changes later
 * hints.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// Starts a scene on the folder and returns the profile loaded from it, so seen counts and
	/// upgrades can be set and saved before a heist.
	/// </summary>
	static PlayerData Profile(string folder)
	{
		Scene.Begin(folder);
		PlayerData data = NewCharacterJob.Profile();
		data.Load();
		return data;
	}

	[Fact]
	public void TheTutorialSceneSpawnsThePlayerFacingRight()
	{
		Scene.Begin(TestData.Folder());
		TutorialJob.Setup();
		Assert.True(Scene.RunUntil(() => GameObject.Find("Player") != null, 1f));
		Assert.NotNull(GameObject.Find("_AudioController"));
		SolviLiaCharacterController player = GameObject.Find("Player").GetComponent<SolviLiaCharacterController>();
		Assert.Equal(-8f, player.transform.position.x);
		Assert.Equal(CharacterDirection.Right, player.CurrentFacingDirection);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ThePodPlacesAHintAsItLandsOnlyWithShowTutorialAndThePlayerInsideCountsIt()
	{
		Scene.Begin(TestData.Folder());
		// With 0 as the last argument no hint is placed; with null, below, one is.
		MapObjectSpawner mapo = TutorialJob.Heist(0, "tutorial", 0);
		Assert.True(mapo.levelStarter.spawnedPlayer);
		Assert.Null(TutorialJob.Hint());
		Scene.Begin(TestData.Folder());
		mapo = TutorialJob.Heist(0, "tutorial", null);
		SolviLiaCharacterController player = mapo.thePlayer;
		Vector3 start = player.transform.position;
		TutorialTrigger trigger = TutorialJob.Hint();
		Assert.Equal("no hint", TutorialJob.Shown(mapo));
		TutorialJob.Stand(player, trigger.transform.position);
		Assert.StartsWith("\"> It is your decision when to end a HEIST.", TutorialJob.Shown(mapo));
		Assert.Equal(1, mapo.playerData.GetTutorialSeenAmount("LeaveWhenever"));
		// Stepping back to the landing spot hides the hint again, while the seen count stays at 1.
		TutorialJob.Stand(player, start);
		Assert.Equal("no hint", TutorialJob.Shown(mapo));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ThePodChoosesItsHintByWhatWasSeenTheLevelAndTheUpgrades()
	{
		string folder = TestData.Folder();
		PlayerData data = Profile(folder);
		// Marking LeaveWhenever as seen twice makes the pod pick the slow-movement hint instead.
		data.SetTutorialSeenAmount("LeaveWhenever", 2);
		data.Save();
		Scene.Begin(folder);
		MapObjectSpawner mapo = TutorialJob.Heist(0, "tutorial", null);
		TutorialJob.Stand(mapo.thePlayer, TutorialJob.Hint().transform.position);
		Assert.StartsWith("\"> Move slowly by holding", TutorialJob.Shown(mapo));
		mapo.playerData.SetUpgradeLevel("DoubleJumping", 1);
		mapo.playerData.Save();
		Scene.Begin(folder);
		// On level 2, with DoubleJumping at upgrade level 1, two triggers appear, and standing on
		// each must leave exactly the seen list asserted below.
		mapo = TutorialJob.Heist(2, "tutorial", null);
		Assert.Equal(2, Object.FindObjectsOfType<TutorialTrigger>().Length);
		foreach (TutorialTrigger t in Object.FindObjectsOfType<TutorialTrigger>()) TutorialJob.Stand(mapo.thePlayer, t.transform.position);
		Assert.Equal("DoubleJumping 1, LearnSneak 1, LeaveWhenever 2, Sneak 1", TutorialJob.Seen(mapo.playerData));
	}

	[Fact]
	public void AHintHidesAfterTwentySecondsAndTheCountsAreSaved()
	{
		string folder = TestData.Folder();
		Scene.Begin(folder);
		MapObjectSpawner mapo = TutorialJob.Heist(1, "tutorial", 1);
		TutorialTrigger trigger = TutorialJob.Hint();
		TutorialJob.Stand(mapo.thePlayer, trigger.transform.position);
		// After 20.1 seconds the trigger object has been destroyed, which Unity's overloaded ==
		// reports as null, and no hint is shown.
		PlayerLoop.Seconds(20.1f);
		Assert.True(trigger == null);
		Assert.Equal("no hint", TutorialJob.Shown(mapo));
		// Ending the heist saves the counts, so a profile loaded fresh from the folder shows one
		// LeaveWhenever.
		BugsJob.EndHeist(mapo.thePlayer);
		Assert.Equal("LeaveWhenever 1", TutorialJob.Seen(Profile(folder)));
	}
}
