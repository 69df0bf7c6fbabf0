using System.Linq;
using UnityEngine;
using Xunit;

public class BugsTests
{
	static SolviLiaCharacterController Start(out MapObjectSpawner mapo)
	{
		Scene.Begin(TestData.Folder());
		mapo = BugsJob.Setup(0, "bugs");
		SolviLiaCharacterController player = BombsJob.Land(mapo);
		BombsJob.Choose(3);
		return player;
	}

	[Fact]
	public void ABugNearAComputerFillsTheBankAndIsLoadedBackAsALegacyBugThatEarnsInTheNextScene()
	{
		SolviLiaCharacterController player = Start(out MapObjectSpawner mapo);
		PlayerData data = mapo.playerData;
		Bug bug = BugsJob.Place(player, true);
		int bank = data.GetBankCount();
		PlayerLoop.Seconds(3f);
		Assert.Equal(BugStatus.Earning, bug.bugStatus);
		Assert.True(bug.GetCashPerSec() > 0);
		Assert.True(data.GetBankCount() - bank >= 2 * bug.GetCashPerSec());
		Assert.Contains("is earning £" + bug.GetCashPerSec() + "/second", data.activePrograms.bugInfo.text);
		BugsJob.EndHeist(mapo);
		Assert.Empty(PlayerLoop.exceptions);
		Scene.Begin(Application.persistentDataPath);
		PlayerData next = BugsJob.NextScene();
		LegacyBug legacy = next.activePrograms.allLegacyBugs.Single();
		Assert.Equal((bug.Address, bug.GetCashPerSec(), bug.chanceOfDiscovery), (legacy.Address, legacy.cashFlow, legacy.ChanceOfDiscovery));
		bank = next.GetBankCount();
		PlayerLoop.Seconds(2.5f);
		Assert.Equal(bank + 2 * legacy.cashFlow, next.GetBankCount());
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ABugFarFromComputersEarnsNothingAndIsNotSavedAndAFoundLegacyBugStopsEarning()
	{
		SolviLiaCharacterController player = Start(out MapObjectSpawner mapo);
		Bug bug = BugsJob.Place(player, false);
		Assert.True(BugsJob.Nearest(player.transform.position) > 18f);
		PlayerLoop.Seconds(1f);
		Assert.Equal(BugStatus.EarningNothing, bug.bugStatus);
		Assert.Contains("is too far from a computer", mapo.playerData.activePrograms.bugInfo.text);
		BugsJob.EndHeist(mapo);
		Assert.Equal(0, ES2.Load<int>("SwindleData.txt?tag=" + mapo.playerData.SlotName + "LegacyBugCount"));
		Scene.Begin(TestData.Folder());
		ES2.Save(1, "SwindleData.txt?tag=LegacyBugCount");
		ES2.Save(10, "SwindleData.txt?tag=_Bug_0_CashFlow");
		ES2.Save("1, High Street", "SwindleData.txt?tag=_Bug_0_Address");
		ES2.Save(120f, "SwindleData.txt?tag=_Bug_0_Chance");
		PlayerData next = BugsJob.NextScene();
		PlayerLoop.Seconds(41f);
		Assert.Equal(BugStatus.Discovered, next.activePrograms.allLegacyBugs.Single().bugStatus);
		int bank = next.GetBankCount();
		PlayerLoop.Seconds(2f);
		Assert.Equal(bank, next.GetBankCount());
	}
}
