/*
 * Builds heist levels from a level number and a seed through SpawnJob, then checks what the
 * spawner placed: the landed player and start point, loot worth, music, and how the seed and level
 * zero shape the layout. Each test starts a fresh scene in its own temporary data folder, and most
 * end by asserting that the player loop recorded no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpawnTests
{
	/// <summary>
	/// Waits at most one second of loop time for the spawner to finish. It then joins every
	/// computer and gold position into one string, so two layouts compare by placement alone.
	/// </summary>
	static string Layout(int level, string seed)
	{
		Scene.Begin(TestData.Folder());
		MapObjectSpawner mapo = SpawnJob.Setup(level, seed, 20);
		Scene.RunUntil(() => mapo.isFinished, 1f);
		return string.Join(" ", Object.FindObjectsOfType<Computer>().Select(c => c.transform.position).Concat(Object.FindObjectsOfType<Gold>().Select(g => g.transform.position)));
	}

	[Fact]
	public void ThePodOpensAndThePlayerIsActiveAtTheStartLevelStarterChose()
	{
		Scene.Begin(TestData.Folder());
		MapObjectSpawner mapo = SpawnJob.Setup(2, "heist", 20);
		SolviLiaCharacterController player = SpawnJob.Land(mapo);
		Assert.True(player.gameObject.activeInHierarchy);
		Assert.True(player.ShouldProcessCharacterMovement);
		Assert.Equal(SpawnJob.StartPoint(), player.transform.position);
		Assert.Single(Object.FindObjectsOfType<Transform>().Where(t => t.name == "LevelStart(Clone)"));
		Assert.True(Object.FindObjectOfType<Teleporter>().Dirt.renderer.enabled);
		// The spawner's total must equal the summed worth of the computers and gold actually in
		// the scene, so loot that is counted and loot that is placed stay in step.
		Assert.Equal(Object.FindObjectsOfType<Computer>().Sum(c => c.GetWorth()) + Object.FindObjectsOfType<Gold>().Sum(g => g.GetWorth()), mapo.TotalLevelWorth);
		Assert.NotEmpty(Object.FindObjectsOfType<Computer>());
		Assert.True(mapo.levelStarter.musicManager.musicPlayer.isPlaying);
		Assert.True(mapo.scoresheetManager.LevelTimer > 0f);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void DifferentSeedsPlaceDifferently()
	{
		Assert.NotEqual(Layout(2, "one"), Layout(2, "two"));
	}

	[Fact]
	public void AFirstHeistOnLevelZeroHasOnlyInteriorDoorsNoHazardsSmallGoldAndTheLeftStart()
	{
		Scene.Begin(TestData.Folder());
		MapObjectSpawner mapo = SpawnJob.Setup(0, "heist", 0);
		SolviLiaCharacterController player = SpawnJob.Land(mapo);
		Assert.Empty(Object.FindObjectsOfType<ExteriorDoor>());
		Assert.NotEmpty(Object.FindObjectsOfType<InteriorDoor>());
		Assert.Empty(Object.FindObjectsOfType<Mine>());
		Assert.Empty(Object.FindObjectsOfType<Laser>());
		Assert.Empty(Object.FindObjectsOfType<SecurityShutter>());
		Gold[] gold = Object.FindObjectsOfType<Gold>();
		Assert.All(gold, g => Assert.Equal(22, g.GetWorth()));
		Assert.Equal(22 * gold.Length, mapo.goldLabelSystem.GetInitialWorth());
		// With each piece worth 22, at least five pieces are needed: four give 88, five give 110.
		Assert.True(22 * gold.Length >= 100);
		// Position zero in the starter's list is the left start, which the negative player x below
		// confirms.
		Assert.Equal(0, mapo.levelStarter.positionInList);
		Assert.True(player.transform.position.x < 0f);
		Assert.Empty(PlayerLoop.exceptions);
	}
}
