/*
 * Tests of the score sheet shown after a heist succeeds, fails or ends with the basilisk, and
 * which scene and save values follow the choice made on it. Setup writes CurrentRun and
 * DaysRemaining to the save file before building level 0, so the expected numbers follow from
 * those seeds. Land makes the player invincible so the building cannot end the heist early.
 */
using Steamworks;
using UnityEngine;
using Xunit;

public class ScoresheetTests
{
	static MapObjectSpawner Setup(string seed, int run)
	{
		Scene.Begin(TestData.Folder());
		// These saved values drive the asserts: run 9 shows 10 heists completed, and 10 days
		// become 9 after choosing next.
		ES2.Save(run, "SwindleData.txt?tag=CurrentRun");
		ES2.Save(10, "SwindleData.txt?tag=DaysRemaining");
		return ScoresheetJob.Setup(0, seed);
	}

	// No guard, trap or police of this building (it differs per process) may end the heist before the pod leaves.
	static SolviLiaCharacterController Land(MapObjectSpawner mapo)
	{
		SolviLiaCharacterController p = HackJob.Land(mapo);
		p.playerHealth.isInvincible = true;
		return p;
	}

	[Fact]
	public void LeavingInThePodPaysOutTheHaulAndNextStartsAnotherHeist()
	{
		MapObjectSpawner mapo = Setup("exit", 9);
		SolviLiaCharacterController p = Land(mapo);
		ScoresheetJob.Loot(p);
		int haul = mapo.playerData.GetGoldCount();
		ScoresheetJob.Leave(p);
		Assert.False(p.ShouldProcessCharacterInput);
		ScoreSheet sheet = ScoresheetJob.Sheet();
		Assert.Equal("HEIST SUCCESSFUL", sheet.HeistComplete.text);
		Assert.Equal("£" + haul, sheet.Haul.text);
		Assert.Equal("10", sheet.HeistsCompleteNumber.text);
		// Completing run 9 stores exactly the LuckyStreak stat.
		Assert.Equal(new[] { "LuckyStreak" }, SteamUserStats.stored);
		ScoresheetJob.Choose(false);
		// Choosing next asks for Map_01 only, and the bank shown on the sheet must equal the saved
		// Bank.
		Assert.Equal(new[] { "Map_01" }, Scene.LevelsAsked);
		Assert.Equal(9, ScoresheetJob.Saved("DaysRemaining"));
		Assert.Equal("£" + ScoresheetJob.Saved("Bank"), sheet.BankAmount.text);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void DeathGeneratesANewEmployeeAndBackGivesTheDayBack()
	{
		MapObjectSpawner mapo = Setup("death", 3);
		PlayerData data = mapo.playerData;
		HackJob.Land(mapo);
		ScoreSheet sheet = ScoresheetJob.Die();
		Assert.Equal("HEIST FAILED", sheet.HeistComplete.text);
		// The sheet names the old employee as deceased while player data already holds a new name.
		Assert.Equal("Henry Beresford is deceased.", sheet.CharacterName.text);
		Assert.NotEqual("Henry Beresford", data.GetCharacterName());
		// Best run keeps 3 and current run drops to 0.
		Assert.Equal(3, data.GetBestRun());
		Assert.Equal(0, data.GetCurrentRun());
		ScoresheetJob.Choose(true);
		// Choosing back asks for Hub_01 and leaves saved days at 10 and TotalHeists at 0.
		Assert.Equal(new[] { "Hub_01" }, Scene.LevelsAsked);
		Assert.Equal(10, ScoresheetJob.Saved("DaysRemaining"));
		Assert.Equal(0, ScoresheetJob.Saved("TotalHeists"));
		Assert.Equal(data.GetCharacterName(), ES2.Load<string>("SwindleData.txt?tag=CharacterName"));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void LeavingWithTheBasiliskOnlyGoesToItsEnding()
	{
		MapObjectSpawner mapo = Setup("basilisk", 9);
		SolviLiaCharacterController p = Land(mapo);
		ScoresheetJob.Loot(p);
		// The basilisk flag is set directly rather than by stealing it.
		mapo.alarmManager.HasBasiliskInPosession = true;
		ScoresheetJob.Leave(p);
		ScoreSheet sheet = ScoresheetJob.Sheet();
		// Unity's overloaded equality makes a destroyed NextButton compare equal to null.
		Assert.True(sheet.NextButton == null);
		ScoresheetJob.Choose(false);
		// The only scene asked for is StolenBasilisk, and HasStolenBasilisk is saved as true.
		Assert.Equal(new[] { "StolenBasilisk" }, Scene.LevelsAsked);
		Assert.True(ES2.Load<bool>("SwindleData.txt?tag=HasStolenBasilisk"));
		Assert.Empty(PlayerLoop.exceptions);
	}
}
