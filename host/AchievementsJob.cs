// Job achievements: in a heist the player hacks a mine with Action held, walks off, and the heist's CubeBot moving onto it by itself sets it off; MineFurore goes through AchievementManager to the Steam stand-in, once.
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

	// The building's mine, one with room to stand, floor for a CubeBot on the side away from where the player stands beside it and no other hazard within two tiles, where the player walks off;
	// a building with none gets one on such a floor, where the hazard placement puts them; null where it has no such floor either.
	public static Mine MineIn(MapObjectSpawner mapo)
	{
		DTileMap map = mapo.tileMap;
		Component[] hazards = HazardsJob.Hazards();
		return Object.FindObjectsOfType<Mine>().Where(m => HazardsJob.Room(m) && Clear(hazards, m.transform.position, m) && HazardsJob.Side(m) is Vector3 v && Lane(map, m.transform.position, v.x < m.transform.position.x ? 1 : -1)).FirstOrDefault()
			?? (BombsJob.Floors(map, null).Select(v => v + new Vector3(0f, 2f, 0.1f)).Where(v => (Lane(map, v, 1) || Lane(map, v, -1)) && Clear(hazards, v, null))
				.OrderBy(v => BombsJob.Stand(map, Mathf.RoundToInt(v.x / 4f) - 1, Mathf.RoundToInt(v.y / 4f)) && Lane(map, v, 1) ? 0 : 1).ThenBy(v => Vector3.Distance(v, SpawnJob.StartPoint())).Cast<Vector3?>().FirstOrDefault() is Vector3 at ? BombsJob.PlaceMine(mapo, at) : null);
	}

	// No hazard but the mine within two tiles of the spot.
	static bool Clear(Component[] hazards, Vector3 at, Mine mine)
	{
		return hazards.All(h => h == mine || Vector3.Distance(h.transform.position, at) > 8f);
	}

	// Two tiles of floor on that side of the spot for a CubeBot, inside the edges where it turns back.
	static bool Lane(DTileMap map, Vector3 at, int side)
	{
		int x = Mathf.RoundToInt(at.x / 4f), y = Mathf.RoundToInt(at.y / 4f);
		return y > 2 && Mathf.Min(x, x + 2 * side) > 2 && Mathf.Max(x, x + 2 * side) < map.size_x - 2 && BombsJob.Stand(map, x + side, y) && BombsJob.Stand(map, x + 2 * side, y);
	}

	// The player walks off from the mine with the keys; a CubeBot from the heist's prefab is put on the mine's floor two tiles off on the other side
	// (the player's if the other has none), heading for the mine (it picks its heading as it starts: one heading away is taken off and another put).
	public static CubebotBaddy Roll(MapObjectSpawner mapo, Mine mine)
	{
		DTileMap map = mapo.tileMap;
		SolviLiaCharacterController p = mapo.thePlayer;
		Vector3 at = mine.transform.position;
		int x = Mathf.RoundToInt(at.x / 4f), y = Mathf.RoundToInt(at.y / 4f), on = p.transform.position.x < at.x ? -1 : 1;
		int side = Lane(map, at, -on) ? -on : Lane(map, at, on) ? on : 0;
		if (side == 0) return null;
		if (!p.playerHealth.isDead)
		{
			KeyCode away = HackJob.Key(side > 0 ? "Left" : "Right");
			Input.SetKey(away, true);
			Scene.RunUntil(() => Mathf.Abs(p.transform.position.x - at.x) > 4f, 2f);
			Input.SetKey(away, false);
			PlayerLoop.Seconds(0.5f);
		}
		CubebotBaddy bot = null;
		for (int i = 0; i < 20 && bot == null; i++)
		{
			bot = FlyingbotsJob.Place(mapo, mapo.baddyPlacementManager.CubeBot, x + 2 * side, y);
			PlayerLoop.Frame();
			if (bot.ourAnim.state.GetCurrent(4)?.animation.Name != (side > 0 ? "FaceRight" : "FaceLeft"))
			{
				Object.Destroy(bot.gameObject);
				bot = null;
				PlayerLoop.Frame();
			}
		}
		Camera.main.transform.position = new Vector3(at.x, at.y, -40f);
		Scene.RunUntil(() => mine == null || HazardsJob.Track(mine.ourAnim, 0) == "AboutToGoOff_01", 8f);
		return bot;
	}

	public static void Run(Options o)
	{
		MapObjectSpawner mapo = Heist(o.Seed, o.LevelOr(4));
		SolviLiaCharacterController p = mapo.thePlayer;
		Mine mine = MineIn(mapo);
		if (!MeleeJob.Found(mine, "mine")) return;
		PlayerLoop.Frames(2);
		Vector3 at = mine.transform.position;
		HazardsJob.Before(p, mine);
		Scene.Out.WriteLine("player beside the mine at " + at + " holding Action: " + HackJob.Hack(p, mine.GetComponent<HackableObject>(), 10f) + "; mine friendly " + mine.isFriendly);
		CubebotBaddy bot = Roll(mapo, mine);
		Scene.Out.WriteLine("the player walked off; a CubeBot put on the mine's floor moved to " + bot?.transform.position + ": mine " + HazardsJob.Track(mine.ourAnim, 0) + "; player at " + p.transform.position + ", dead " + p.playerHealth.isDead);
		Scene.Out.WriteLine("MineFurore achieved: " + SteamManager.StatsAndAchievements.Achievements.First(a => a.m_strAchievementID == "MineFurore").m_bAchieved);
		Scene.Out.WriteLine("stored by Steam: " + string.Join(", ", SteamUserStats.stored));
		Scene.Out.WriteLine("exceptions: " + PlayerLoop.exceptions.Count);
	}
}
