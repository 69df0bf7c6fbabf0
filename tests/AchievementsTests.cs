using Steamworks;
using UnityEngine;
using Xunit;

public class AchievementsTests
{
	[Fact]
	public void CubebotSettingOffAHackedMineStoresMineFuroreOnce()
	{
		Scene.Begin(TestData.Folder());
		Mine mine = AchievementsJob.Mine(AchievementsJob.Setup(true));
		PlayerLoop.Frames(2);
		mine.OnHackComplete();
		AchievementsJob.Cubebot(Vector3.zero);
		PlayerLoop.Frames(2);
		AchievementsJob.Cubebot(Vector3.zero);
		PlayerLoop.Frames(2);
		Assert.Equal(new[] { "MineFurore" }, SteamUserStats.stored);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void UnlockBeforeStatsArriveIsStoredWhenTheyArrive()
	{
		Scene.Begin(TestData.Folder());
		AchievementsJob.Setup(true).achievementManager.UnlockAchievement("CawBlimey");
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
		Scene.Begin(TestData.Folder());
		AchievementsJob.Setup(false).achievementManager.UnlockAchievement("ByGeorge");
		PlayerLoop.Frames(2);
		Assert.False(SteamManager.Initialized);
		Assert.Empty(SteamUserStats.stored);
		Assert.Empty(PlayerLoop.exceptions);
	}
}
