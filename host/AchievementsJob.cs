// Job achievements: a Cubebot sets off a hacked mine, MineFurore goes through AchievementManager to the Steam stand-in, once.
using System.Linq;
using Steamworks;
using UnityEngine;

public static class AchievementsJob
{
	public static PlayerData Setup(bool steam)
	{
		GameObject data = new GameObject("_PlayerData");
		if (steam) data.AddComponent<SteamManager>();
		PlayerData playerData = data.AddComponent<PlayerData>();
		playerData.achievementManager = data.AddComponent<AchievementManager>();
		return playerData;
	}

	public static Mine Mine(PlayerData playerData)
	{
		GameObject starter = new GameObject("LevelStarter");
		starter.SetActive(false);
		LevelStarter levelStarter = starter.AddComponent<LevelStarter>();
		levelStarter.AudioControllerPrefab = PlayerLoop.Prefab("AudioController");
		levelStarter.FadeInCanvas = Scene.Add<CanvasGroup>("FadeIn");
		starter.SetActive(true);
		Mine mine = Scene.Add<Mine>("Mine");
		mine.gameObject.AddComponent<AudioSource>();
		mine.theLight = mine.gameObject.AddComponent<Light>();
		mine.ourAnim = Scene.Add<SkeletonAnimation>("Anim", mine.transform);
		mine.Body = mine.ourAnim.transform;
		mine.BeamSprite = Scene.Add<tk2dSlicedSprite>("Beam", mine.transform);
		MineSensor sensor = Scene.Add<MineSensor>("Sensor", mine.transform);
		sensor.theMine = mine;
		sensor.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		mine.Setup(levelStarter, playerData);
		return mine;
	}

	public static GameObject Cubebot(Vector3 at)
	{
		GameObject bot = new GameObject("Cubebot");
		bot.transform.position = at;
		bot.AddComponent<Rigidbody>().isKinematic = true;
		bot.AddComponent<BoxCollider>();
		return bot;
	}

	public static void Run(Options o)
	{
		PlayerData playerData = Setup(true);
		Mine mine = Mine(playerData);
		PlayerLoop.Frames(2);
		mine.OnHackComplete();
		Cubebot(Vector3.zero);
		PlayerLoop.Frames(2);
		Scene.Out.WriteLine("mine: " + mine.ourAnim.state.GetCurrent(0).animation.Name);
		Scene.Out.WriteLine("MineFurore achieved: " + SteamManager.StatsAndAchievements.Achievements.First(a => a.m_strAchievementID == "MineFurore").m_bAchieved);
		Scene.Out.WriteLine("stored by Steam: " + string.Join(", ", SteamUserStats.stored));
		Cubebot(Vector3.zero);
		PlayerLoop.Frames(2);
		Scene.Out.WriteLine("after a second Cubebot, stored by Steam: " + string.Join(", ", SteamUserStats.stored));
		Scene.Out.WriteLine("exceptions: " + PlayerLoop.exceptions.Count);
	}
}
