/*
 * Starts Steam, sets up the achievement tracker, delivers Steam's callbacks every frame and shuts Steam down when destroyed.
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

	void OnDestroy()
	{
		if (!Initialized)
			return;
		SteamAPI.Shutdown();
		Initialized = false;
	}
}
