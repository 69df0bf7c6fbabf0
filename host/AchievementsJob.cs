// Job achievements: in a heist the player hacks a mine with Action held and a Cubebot moving onto it sets it off; MineFurore goes through AchievementManager to the Steam stand-in, once.
using System.Linq;
using Steamworks;
using UnityEngine;
using Object = UnityEngine.Object;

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

	// The heist scene with Steam running; the player lands.
	public static MapObjectSpawner Heist(string seed, int level)
	{
		MapObjectSpawner mapo = HazardsJob.Setup(seed, level);
		mapo.playerData.achievementManager.gameObject.AddComponent<SteamManager>();
		HazardsJob.Alone();
		return mapo;
	}

	// The building's mine, one the player can stand beside; a building with none gets one on a floor, where the hazard placement puts them.
	public static Mine MineIn(MapObjectSpawner mapo)
	{
		return Object.FindObjectsOfType<Mine>().OrderBy(m => HazardsJob.Side(m) == null).FirstOrDefault()
			?? BombsJob.PlaceMine(mapo, HazardsJob.Spot(mapo.tileMap, SpawnJob.StartPoint(), 8f) + new Vector3(0f, 2f, 0.1f));
	}

	public static GameObject Cubebot(Vector3 at)
	{
		GameObject bot = new GameObject("Cubebot");
		bot.transform.position = at;
		bot.AddComponent<Rigidbody>().isKinematic = true;
		bot.AddComponent<BoxCollider>();
		return bot;
	}

	// A Cubebot moves in from the side onto the spot.
	public static void Roll(Vector3 onto)
	{
		GameObject bot = Cubebot(onto + new Vector3(6f, 0f, 0f));
		PlayerLoop.Frame();
		bot.transform.position = onto;
		PlayerLoop.Frames(2);
	}

	public static void Run(Options o)
	{
		MapObjectSpawner mapo = Heist(o.Seed, o.LevelOr(4));
		SolviLiaCharacterController p = mapo.thePlayer;
		Mine mine = MineIn(mapo);
		PlayerLoop.Frames(2);
		Vector3 at = mine.transform.position;
		HazardsJob.Before(p, mine);
		Scene.Out.WriteLine("player beside the mine at " + at + " holding Action: " + HackJob.Hack(p, mine.GetComponent<HackableObject>(), 10f) + "; mine friendly " + mine.isFriendly);
		Roll(at);
		Scene.Out.WriteLine("a Cubebot moved onto the hacked mine: " + mine.ourAnim.state.GetCurrent(0).animation.Name);
		Scene.Out.WriteLine("MineFurore achieved: " + SteamManager.StatsAndAchievements.Achievements.First(a => a.m_strAchievementID == "MineFurore").m_bAchieved);
		Scene.Out.WriteLine("stored by Steam: " + string.Join(", ", SteamUserStats.stored));
		Roll(at);
		Scene.Out.WriteLine("after a second Cubebot, stored by Steam: " + string.Join(", ", SteamUserStats.stored));
		Scene.Out.WriteLine("exceptions: " + PlayerLoop.exceptions.Count);
	}
}
