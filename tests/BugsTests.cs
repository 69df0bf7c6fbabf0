/*
 * Follows bugs across two heists on one data folder. A bug near a computer earns into the bank and
 * comes back as a legacy bug with the same address, rate and chance. A bug far away earns nothing
 * and is not saved. Start begins the given folder on level 0 of "bugs", lands the player and
 * chooses toolkit item 3.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BugsTests
{
	static SolviLiaCharacterController Start(string folder, out MapObjectSpawner mapo)
	{
		Scene.Begin(folder);
		mapo = BugsJob.Setup(0, "bugs");
		SolviLiaCharacterController player = BombsJob.Land(mapo);
		BombsJob.Choose(3);
		return player;
	}

	[Fact]
	public void ABugNearAComputerFillsTheBankAndComesBackInTheNextHeistAsALegacyBugThatEarns()
	{
		string folder = TestData.Folder();
		SolviLiaCharacterController player = Start(folder, out MapObjectSpawner mapo);
		PlayerData data = mapo.playerData;
		Bug bug = BugsJob.Place(player, true);
		int bank = data.GetBankCount();
		PlayerLoop.Seconds(3f);
		Assert.Equal(BugStatus.Earning, bug.bugStatus);
		Assert.True(bug.GetCashPerSec() > 0);
		// Three seconds must add at least two seconds' worth of the bug's rate; for example, at 5
		// per second the bank must gain 10 or more.
		Assert.True(data.GetBankCount() - bank >= 2 * bug.GetCashPerSec());
		Assert.Contains("is earning £" + bug.GetCashPerSec() + "/second", data.activePrograms.bugInfo.text);
		BugsJob.EndHeist(player);
		var placed = (bug.Address, bug.GetCashPerSec(), bug.chanceOfDiscovery);
		Assert.Empty(PlayerLoop.exceptions);
		// Starting again on the same folder plays the next heist from what the first one saved.
		Start(folder, out mapo);
		Assert.Equal(21, mapo.playerData.TotalCompletedHeists);
		ActivePrograms ap = mapo.playerData.activePrograms;
		LegacyBug legacy = ap.allLegacyBugs.Single();
		Assert.Equal(placed, (legacy.Address, legacy.cashFlow, legacy.ChanceOfDiscovery));
		bank = mapo.playerData.GetBankCount();
		PlayerLoop.Seconds(2.5f);
		Assert.Equal(bank + 2 * legacy.cashFlow, mapo.playerData.GetBankCount());
		Assert.Contains("BUG at [" + legacy.Address + "] is earning", ap.bugInfo.text);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ABugFarFromComputersEarnsNothingAndIsNotSavedAndAFoundLegacyBugStopsEarning()
	{
		string folder = TestData.Folder();
		SolviLiaCharacterController player = Start(folder, out MapObjectSpawner mapo);
		Bug bug = BugsJob.Place(player, false);
		Assert.True(BugsJob.Nearest(player.transform.position) > 18f);
		PlayerLoop.Seconds(1f);
		Assert.Equal(BugStatus.EarningNothing, bug.bugStatus);
		Assert.Contains("is too far from a computer", mapo.playerData.activePrograms.bugInfo.text);
		BugsJob.EndHeist(player);
		Assert.Equal(0, ScoresheetJob.Saved("LegacyBugCount"));
		// These saves give the next heist one legacy bug earning 10 with chance 120. After 41
		// seconds it must be Discovered and add nothing more to the bank.
		ES2.Save(1, "SwindleData.txt?tag=LegacyBugCount");
		ES2.Save(10, "SwindleData.txt?tag=_Bug_0_CashFlow");
		ES2.Save("1, High Street", "SwindleData.txt?tag=_Bug_0_Address");
		ES2.Save(120f, "SwindleData.txt?tag=_Bug_0_Chance");
		Start(folder, out mapo);
		PlayerData next = mapo.playerData;
		PlayerLoop.Seconds(41f);
		Assert.Equal(BugStatus.Discovered, next.activePrograms.allLegacyBugs.Single().bugStatus);
		int bank = next.GetBankCount();
		PlayerLoop.Seconds(2f);
		Assert.Equal(bank, next.GetBankCount());
	}
}
