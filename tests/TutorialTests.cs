using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void TheSpawnedPlayerStandsInThePodsHintAndCountsIt()
	{
		Scene.Begin(TestData.Folder());
		MapObjectSpawner mapo = TutorialJob.Setup();
		Teleporter pod = TutorialJob.Land(mapo);
		SolviLiaCharacterController player = mapo.thePlayer;
		Assert.NotNull(GameObject.Find("_AudioController"));
		Assert.Equal(-8f, player.transform.position.x);
		Assert.Equal(CharacterDirection.Right, player.CurrentFacingDirection);
		TutorialTrigger trigger = TutorialJob.Hint(pod);
		Assert.Equal("no hint", TutorialJob.Shown(mapo));
		TutorialJob.Stand(player, trigger.transform.position);
		Assert.StartsWith("\"> It is your decision when to end a HEIST.", TutorialJob.Shown(mapo));
		Assert.Equal(1, mapo.playerData.GetTutorialSeenAmount("LeaveWhenever"));
		TutorialJob.Stand(player, new Vector3(-8f, 0f, 0f));
		Assert.Equal("no hint", TutorialJob.Shown(mapo));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ThePodChoosesItsHintByWhatWasSeenAndTheUpgrades()
	{
		Scene.Begin(TestData.Folder());
		MapObjectSpawner mapo = TutorialJob.Setup();
		Teleporter pod = TutorialJob.Land(mapo);
		PlayerData data = mapo.playerData;
		data.SetTutorialSeenAmount("LeaveWhenever", 2);
		TutorialJob.Stand(mapo.thePlayer, TutorialJob.Hint(pod).transform.position);
		Assert.StartsWith("\"> Move slowly by holding", TutorialJob.Shown(mapo));
		PlayerLoop.Seconds(20.1f);
		data.SetUpgradeLevel("DoubleJumping", 1);
		data.SetLevel(2);
		TutorialJob.Stand(mapo.thePlayer, TutorialJob.Hint(pod).transform.position);
		Assert.Equal("DoubleJumping 1, LearnSneak 1, LeaveWhenever 2, Sneak 1", TutorialJob.Seen(data));
	}

	[Fact]
	public void AHintHidesAfterTwentySecondsAndTheCountsAreSaved()
	{
		string folder = TestData.Folder();
		Scene.Begin(folder);
		MapObjectSpawner mapo = TutorialJob.Setup();
		TutorialTrigger trigger = TutorialJob.Hint(TutorialJob.Land(mapo));
		TutorialJob.Stand(mapo.thePlayer, trigger.transform.position);
		PlayerLoop.Seconds(20.1f);
		Assert.True(trigger == null);
		Assert.Equal("no hint", TutorialJob.Shown(mapo));
		mapo.playerData.Save();
		Scene.Begin(folder);
		PlayerData data = NewCharacterJob.Profile();
		data.Load();
		Assert.Equal("LeaveWhenever 1", TutorialJob.Seen(data));
	}
}
