/*
 * Starts Steam, sets up the achievement tracker and delivers Steam's callbacks every frame.
 */
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized { get; private set; }
	public static SteamStatsAndAchievements StatsAndAchievements { get; private set; }

	void Awake()
	{
		Initialized = SteamAPI.Init();
		if (!Initialized)
			return;
		StatsAndAchievements = gameObject.AddComponent<SteamStatsAndAchievements>();
		StatsAndAchievements.Init();
	}

	void Update()
	{
		if (Initialized)
			SteamAPI.RunCallbacks();
	}
}
