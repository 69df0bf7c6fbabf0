/*
 * Plays the bombs level through the toolkit: time slowing while choosing, a bomb blowing up walls
 * and a guard, a remote-detonated mine, and running out of bombs. Start gives each test a fresh
 * scene on level 0 of "bombs" with the player landed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BombsTests
{
	static SolviLiaCharacterController Start(out MapObjectSpawner mapo)
	{
		Scene.Begin(TestData.Folder());
		mapo = BombsJob.Setup(0, "bombs");
		return BombsJob.Land(mapo);
	}

	[Fact]
	public void TheToolkitEasesTimeDownPicksBombsAndALaidBombBlowsTheWallsAndAGuardBesideIt()
	{
		SolviLiaCharacterController player = Start(out MapObjectSpawner mapo);
		BombsJob.Hold(KeyCode.N, true);
		PlayerLoop.Frames(2);
		Assert.Equal(new[] { "Cancel", "Bombs", "RemoteDet" }, player.playerToolkit.toolkitMenu.toolkitItems.Select(i => i.command));
		// Time eases down while N is held. It lies between 0.05 and 0.95 after two frames, is 0.04
		// to three places 0.2 seconds later, and is back to 1 once N is released.
		Assert.InRange(Time.timeScale, 0.05f, 0.95f);
		PlayerLoop.Seconds(0.2f);
		Assert.Equal(0.04f, Time.timeScale, 3);
		Scene.Press(KeyCode.A);
		BombsJob.Hold(KeyCode.N, false);
		PlayerLoop.Frames(2);
		Assert.Equal(ToolkitTools.Bombs, player.playerToolkit.GetCurrentToolkitTool());
		Assert.Equal(1f, Time.timeScale);
		Vector3 at = BombsJob.Floors(mapo.tileMap, true)[0];
		string[] tiles = BombsJob.Types(mapo.tileMap);
		Bomb bomb = BombsJob.LayBomb(player, at);
		Assert.Equal(2, player.playerProjectiles.GetbombCount());
		BombsJob.Put(player, BombsJob.Away(mapo.tileMap, at));
		GoombaBaddy guard = MeleeJob.Guard(mapo, bomb.transform.position + Vector3.right);
		Scene.RunUntil(() => bomb == null, 3f);
		Scene.RunUntil(() => guard.health.isDead, 1f);
		Assert.True(guard.health.isDead);
		// Compares the tile type names from before laying with those after the blast; at least one
		// type that disappeared must end in Wall.
		Assert.Contains(tiles.Except(BombsJob.Types(mapo.tileMap)), t => t.EndsWith("Wall"));
		Assert.False(player.playerHealth.isDead);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void RemoteDetonationKeepsItsLineToAMineBesideAHackedElectricTrapAndSetsTheMineOff()
	{
		SolviLiaCharacterController player = Start(out MapObjectSpawner mapo);
		Vector3 at = BombsJob.Floors(mapo.tileMap, false)[0];
		BombsJob.Put(player, at);
		// Turns the world position into tile indices at 4 units per tile, one row above. For
		// example, at (12, 8) gives x 3 and y 3, so the trap, placed 4 units left, sets up at
		// column 2 with TileUnder taken from row 2.
		int x = (int)(at.x / 4f), y = (int)(at.y / 4f) + 1;
		ElecTrap trap = Object.Instantiate(mapo.ElecTrap, at + Vector3.left * 4f, Quaternion.identity) as ElecTrap;
		trap.Setup(mapo.tileMap, x - 1, y, mapo.levelStarter);
		trap.TileUnder = mapo.tileMap.map_data[x - 1, y - 1];
		trap.OnHackComplete();
		Mine mine = BombsJob.PlaceMine(mapo, at + new Vector3(4f, 0.5f, 0f));
		BombsJob.Choose(2);
		Assert.Equal(ToolkitTools.RemoteDet, player.playerToolkit.GetCurrentToolkitTool());
		PlayerLoop.Frames(2);
		// Single fails unless choosing RemoteDet made exactly one DataLine. The line must survive
		// two more frames, end at the mine, and disappear with the mine when V is pressed.
		DataLine line = Object.FindObjectsOfType<DataLine>().Single();
		PlayerLoop.Frames(2);
		Assert.True(line != null);
		Assert.Equal(mine.gameObject, line.GetEndObject());
		Scene.Press(KeyCode.V);
		Assert.True(mine == null);
		Assert.Empty(Object.FindObjectsOfType<DataLine>());
	}

	[Fact]
	public void WithNoBombsLeftTheToolRigsNothingAndTheToolkitNoLongerOffersBombs()
	{
		SolviLiaCharacterController player = Start(out MapObjectSpawner mapo);
		BombsJob.Choose(1);
		var laid = new List<Vector3>();
		for (int i = 0; i < 3; i++)
		{
			// Picks the first floor spot more than 16 units from every bomb laid so far, checking
			// the false list before the true one.
			Vector3 at = BombsJob.Floors(mapo.tileMap, false).Concat(BombsJob.Floors(mapo.tileMap, true)).First(v => laid.All(l => Vector3.Distance(l, v) > 16f));
			BombsJob.LayBomb(player, at);
			laid.Add(at);
		}
		BombsJob.Put(player, BombsJob.Away(mapo.tileMap, laid.ToArray()));
		PlayerLoop.Seconds(3f);
		Assert.Equal(0, player.playerProjectiles.GetbombCount());
		Scene.Press(KeyCode.V);
		PlayerLoop.Seconds(2f);
		Assert.NotEqual(CharacterState.RiggingBomb, player.CharacterState);
		Assert.Empty(Object.FindObjectsOfType<Bomb>());
		Assert.False(player.playerToolkit.ToolkitThinksItHasBombs());
		BombsJob.Hold(KeyCode.N, true);
		Assert.DoesNotContain(player.playerToolkit.toolkitMenu.toolkitItems, i => i.command == "Bombs");
		Assert.False(player.playerHealth.isDead);
	}
}
