/*
 * Logs each achievement unlock and, when SteamManager reports it is initialized, forwards the same
 * name to Steam stats and achievements.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour {

    public void UnlockAchievement(string achievement)
    {
        Debug.Log("Unlocked achievement: " + achievement);
        if (SteamManager.Initialized)
        {
            UnlockSteamAchievement(achievement);
            return;
        }
    }

    private void UnlockSteamAchievement(string achievement)
    {
        SteamManager.StatsAndAchievements.UnlockAchievement(achievement);
    }
}
