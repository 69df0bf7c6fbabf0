/*
 * Tests of the tile map that LevelJob.Setup builds from a level number and a seed: the printed run
 * output, repeatability per seed, lookups at the map's edge, and whether rooms end up reachable
 * from each other. Text flattens a map into one mark per tile so two maps compare as strings, and
 * Joined floods open tiles from one room to see whether another is reached. The room test reaches
 * private members of DTileMap by reflection, so renaming them fails at run time, not at compile
 * time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Scene.Begin on the test data folder runs before every build, so each map a test compares is
	/// set up by the same call sequence.
	/// </summary>
	static DTileMap Build(int level, string seed)
	{
		Scene.Begin(TestData.Folder());
		return LevelJob.Setup(level, seed);
	}

	static string Text(DTileMap map)
	{
		// Rows go from y = 0 to size_y - 1 with one LevelJob.Mark character per x, joined by
		// newlines; a map 3 wide and 2 high gives two lines of three characters, row 0 first.
		return string.Join("\n", Enumerable.Range(0, map.size_y).Select(y => new string(Enumerable.Range(0, map.size_x).Select(x => LevelJob.Mark(map, x, y)).ToArray())));
	}

	static bool Open(DTileMap map, int x, int y)
	{
		TileType t = map.map_data[x, y].GetTileType();
		// Any tile type not in these nine counts as open for the flood in Joined.
		return !(t == TileType.Wall || t == TileType.Brick || t == TileType.Indestructible || t == TileType.Exterior || t == TileType.Danger
			|| t == TileType.ExteriorEmpty || t == TileType.Window || t == TileType.Skylight || t == TileType.ExteriorDoor);
	}

	static bool Joined(DTileMap map, DRoom a, DRoom b)
	{
		// Breadth-first flood seeded from every open tile strictly inside a's walls (left+1 to
		// right-1, bottom+1 to top-1); seen.Add both tests and marks a tile, so each is queued at
		// most once.
		var seen = new HashSet<(int, int)>();
		var todo = new Queue<(int x, int y)>();
		for (int x = a.left + 1; x < a.right; x++)
			for (int y = a.bottom + 1; y < a.top; y++)
				if (Open(map, x, y) && seen.Add((x, y))) todo.Enqueue((x, y));
		while (todo.Count > 0)
		{
			var (x, y) = todo.Dequeue();
			// Returns true at the first reached tile that b.isInsideRoom accepts, and false only
			// once the flood runs out.
			if (b.isInsideRoom(x, y)) return true;
			foreach (var (nx, ny) in new[] { (x + 1, y), (x - 1, y), (x, y + 1), (x, y - 1) })
				if (map.isWithinMapData(nx, ny) && Open(map, nx, ny) && seen.Add((nx, ny))) todo.Enqueue((nx, ny));
		}
		return false;
	}

	[Fact]
	public void LevelJobPrintsTheFinishedBuilding()
	{
		Scene.Begin(TestData.Folder());
		var text = new StringWriter();
		// The finally block puts Console.Out back even if Run throws, so later tests don't write
		// into this StringWriter.
		Scene.Out = text;
		try { LevelJob.Run(new Options("level", "--level", "5", "--seed", "vault")); }
		finally { Scene.Out = System.Console.Out; }
		Assert.Contains("built True", text.ToString());
		Assert.Contains("basilisk (", text.ToString());
		Assert.Contains("security room: (", text.ToString());
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void SameSeedGivesTheSameBuildingWithinARunAndAnotherSeedAnother()
	{
		string first = Text(Build(2, "alpha"));
		Assert.Equal(first, Text(Build(2, "alpha")));
		Assert.NotEqual(first, Text(Build(2, "beta")));
	}

	[Fact]
	public void NoLookupGoesPastTheMapEdgeOnAnyLevel()
	{
		for (int level = 0; level < 6; level++)
		{
			DTileMap map = Build(level, "edge" + level);
			Assert.True(map.isFinished);
			Assert.Empty(PlayerLoop.exceptions);
			// size_x and size_y are one past the last index; lookups there must return null, clamp
			// to the last tile, and report ExteriorEmpty.
			Vector3 corner = map.RealWorldPosition(map.size_x, map.size_y);
			Assert.Null(map.GetTileIncEdges(map.size_x, 0));
			Assert.Null(map.GetTileIncEdges(0, map.size_y));
			Assert.Equal(new Vector2(map.size_x - 1, map.size_y - 1), map.GetMapPosition(corner));
			Assert.Equal(TileType.ExteriorEmpty, map.GetMapTypeFromPosition(corner));
		}
	}

	static object Call(DTileMap map, string method, params object[] args)
	{
		// If the named method is not found, GetMethod returns null and the Invoke call throws,
		// failing the test.
		return typeof(DTileMap).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(map, args);
	}

	[Fact]
	public void RoomsThatConnectLowerOrTheHorizontalConnectionJoinAreJoined()
	{
		DTileMap map = Build(1, "join");
		// Every tile becomes Brick and the room list is emptied, so any open path between the
		// three rooms below can only come from MakeRoom, ConnectLower or connectRoomsHorizontally.
		foreach (Tile t in map.map_data) t.SetTileType(TileType.Brick);
		var rooms = (List<DRoom>)typeof(DTileMap).GetField("rooms", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map);
		rooms.Clear();
		// All three rooms are 7 wide and 5 high; high sits 10 tiles above low and right sits 12
		// tiles to its right.
		DRoom low = new DRoom { left = 4, bottom = 2, width = 7, height = 5 };
		DRoom high = new DRoom { left = 6, bottom = 12, width = 7, height = 5 };
		DRoom right = new DRoom { left = 16, bottom = 2, width = 7, height = 5 };
		foreach (DRoom r in new[] { low, high, right })
		{
			rooms.Add(r);
			Call(map, "MakeRoom", r);
		}
		Call(map, "ConnectLower", low);
		Assert.True(Joined(map, low, high));
		// Direction is a private nested enum, so its Right value is found by parsing its name.
		object toRight = System.Enum.Parse(typeof(DTileMap).GetNestedType("Direction", BindingFlags.NonPublic), "Right");
		// Assert.Same checks that the room connectRoomsHorizontally returns is the right room
		// object itself.
		Assert.Same(right, Call(map, "connectRoomsHorizontally", low, toRight, 1f));
		Assert.True(Joined(map, low, right));
	}
}
