/*
 * Checks what reaches SteamUserStats.stored. Setting off a mine the player has hacked stores
 * MineFurore exactly once, and an unlock asked for before stats arrive is stored one frame later.
 * An unknown name, or a scene without Steam, stores nothing.
 */
using Steamworks;
using UnityEngine;
using Xunit;

public class AchievementsTests
{
	[Fact]
	public void CubebotSettingOffAMineThePlayerHackedStoresMineFuroreOnce()
	{
		Scene.Begin(TestData.Folder());
		MapObjectSpawner mapo = AchievementsJob.Heist("achievements", 4);
		Mine mine = AchievementsJob.MineIn(mapo);
		HazardsJob.Before(mapo.thePlayer, mine);
		Assert.EndsWith("hacked True", HackJob.Hack(mapo.thePlayer, mine.GetComponent<HackableObject>(), 10f));
		// The hack alone must store nothing, so the single MineFurore seen after Roll comes from
		// the mine going off, with the player still alive.
		Assert.Empty(SteamUserStats.stored);
		AchievementsJob.Roll(mapo, mine);
		Assert.Equal("AboutToGoOff_01", HazardsJob.Track(mine.ourAnim, 0));
		Assert.False(mapo.thePlayer.playerHealth.isDead);
		Assert.Equal(new[] { "MineFurore" }, SteamUserStats.stored);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void UnlockBeforeStatsArriveIsStoredWhenTheyArrive()
	{
		Scene.Begin(TestData.Folder());
		AchievementsJob.Setup(true).achievementManager.UnlockAchievement("CawBlimey");
		// The first frame must store nothing and the second must store the earlier unlock, so the
		// unlock is kept until stats arrive rather than dropped.
		PlayerLoop.Frame();
		Assert.Empty(SteamUserStats.stored);
		PlayerLoop.Frame();
		Assert.Equal(new[] { "CawBlimey" }, SteamUserStats.stored);
	}

	[Fact]
	public void UnknownNameOrNoSteamSendsNothing()
	{
		Scene.Begin(TestData.Folder());
		AchievementManager achievements = AchievementsJob.Setup(true).achievementManager;
		PlayerLoop.Frames(2);
		achievements.UnlockAchievement("NoSuchAchievement");
		PlayerLoop.Frames(2);
		Assert.Empty(SteamUserStats.stored);
		// A second fresh scene with Setup(false) repeats the attempt with SteamManager left
		// uninitialized.
		Scene.Begin(TestData.Folder());
		AchievementsJob.Setup(false).achievementManager.UnlockAchievement("ByGeorge");
		PlayerLoop.Frames(2);
		Assert.False(SteamManager.Initialized);
		Assert.Empty(SteamUserStats.stored);
		Assert.Empty(PlayerLoop.exceptions);
	}
}
