/*
 * Runs flying bots in a carved test room and checks what they visibly do: the target they pick,
 * the drones they launch, the path they plan, the gold or bank they take, the kills they make and
 * the animations they play. Every test starts from Room, which begins a scene from the test data
 * folder, sets up the map and carves the given rows into its tile map. Room hands back the spawner
 * and the column x where the rows start. Tests then stand the player and place a bot relative to
 * x, advance the player loop by time or until a condition holds, and most end by asserting that no
 * exception was recorded during those frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlyingbotsTests
{
	/// <summary>
	/// x is half the map width less three, which puts the carved rows near the middle. With a map
	/// 40 tiles wide, x is 17, and the rows start at that column and at row 2.
	/// </summary>
	static MapObjectSpawner Room(out int x, params string[] rows)
	{
		Scene.Begin(TestData.Folder());
		MapObjectSpawner mapo = FlyingbotsJob.Setup("flyingbots");
		x = mapo.tileMap.size_x / 2 - 3;
		FlyingbotsJob.Carve(mapo.tileMap, x, 2, rows);
		return mapo;
	}

	[Fact]
	public void AFloaterSeesThePlayerFindsItsWayOverAWallAndLaunchesDronesOnItsShotAnimation()
	{
		MapObjectSpawner mapo = Room(out int x, FlyingbotsJob.Room);
		SolviLiaCharacterController p = mapo.thePlayer;
		FlyingbotsJob.Stand(p, mapo.tileMap, x + 4, 3);
		FloatingBaddy f = FlyingbotsJob.Place(mapo, FlyingbotsJob.Floater, x + 2, 4);
		LaunchAttack launch = (LaunchAttack)f.attack;
		// The floater must first choose the player as its launch target within 30 seconds. It then
		// has 20 more to launch a drone, and the failure message prints both positions so a miss
		// shows how far apart they ended.
		Assert.True(Scene.RunUntil(() => launch.GetTarget() == p.gameObject, 30f));
		Assert.True(Scene.RunUntil(() => launch.launchedBaddies.Count > 0, 20f), f.transform.position + " " + p.transform.position);
		// The launch only counts if it happened within ProximityBeforeFiring of the player and
		// while the shot animation is on track 0.
		Assert.InRange(Vector3.Distance(f.transform.position, p.transform.position), 0f, f.ProximityBeforeFiring);
		Assert.Equal("Shoot_01", f.ourAnim.state.GetCurrent(0).animation.Name);
		// The first drone's velocity must fall inside the attack's minimum and maximum launch
		// vectors, checked one axis at a time.
		Vector3 v = launch.launchedBaddies[0].rigidbody.velocity;
		Assert.InRange(v.x, launch.minInitialLaunchVelocity.x, launch.maxInitialLaunchVelocity.x);
		Assert.InRange(v.y, launch.minInitialLaunchVelocity.y, launch.maxInitialLaunchVelocity.y);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ThePathGoesOverTheWallByTheShortestWayAndTheSearchHeadsForTheTarget()
	{
		// Read with the first string as the top row, start (x+7, 3) and goal (x+9, 3) lie on
		// either side of wall column x+8, which is open only at y 9 and 10. Diagonal steps are
		// allowed, so the shortest route climbs six steps to (x+8, 9) at index 6 and then drops
		// six to the goal, 13 points in all.
		string wall = new string('#', 17), open = "#" + new string('.', 15) + "#", half = "#.......#.......#";
		MapObjectSpawner mapo = Room(out int x, wall, open, open, half, half, half, half, half, half, wall);
		var path = PathFinder.Instance.GetPath(new Point(x + 7, 3), new Point(x + 9, 3));
		Assert.Equal(13, path.Count);
		Assert.Equal(new Point(x + 8, 9), path[6]);
		// Zip pairs each point with the one before it, so every point after the start must be
		// passable and at most one tile from its predecessor on each axis.
		Assert.All(path.Skip(1).Zip(path), s => Assert.True(mapo.tileMap.map_data[s.First.X, s.First.Y].IsPassable() && Mathf.Abs(s.First.X - s.Second.X) <= 1 && Mathf.Abs(s.First.Y - s.Second.Y) <= 1));
		// The search must expand at least the 13 path tiles but no more than 80 of the room's 114
		// open tiles, so it cannot have flooded the whole room.
		Assert.InRange(PathFinder.Instance.costSoFar.Count, 13, 80);
		// In this smaller room, row 3 is solid at x+3 and x+4. A six-point path is only possible
		// through the diagonal step from (x+2, 3) to (x+3, 4), which passes between two solid
		// tiles. A route that goes around them through row 5 takes seven points.
		FlyingbotsJob.Carve(mapo.tileMap, x, 2, "#######", "#.....#", "#.....#", "#.#.#.#", "#..##.#", "#######");
		Assert.Equal(6, PathFinder.Instance.GetPath(new Point(x + 1, 3), new Point(x + 5, 3)).Count);
	}

	[Fact]
	public void TheThiefBesideThePlayerStealsATenthToAFifthOfTheHaulButNotWhenDead()
	{
		MapObjectSpawner mapo = Room(out int x, FlyingbotsJob.Hall);
		SolviLiaCharacterController p = mapo.thePlayer;
		FlyingbotsJob.Stand(p, mapo.tileMap, x + 4, 3);
		PlayerData data = mapo.tileMap.playerData;
		data.AddGold(1000);
		int gold = data.GetGoldCount();
		FlyingbotsJob.Thief(mapo, p, 3f);
		Scene.RunUntil(() => data.GetGoldCount() < gold, 3f);
		// With 1000 gold, integer division puts the stolen amount between 100 and 200.
		Assert.InRange(gold - data.GetGoldCount(), gold / 10, gold / 5);
		ThiefBot dead = FlyingbotsJob.Thief(mapo, p, -3f);
		// The second thief is marked dead by hand. A second later nothing may be playing on its
		// animation track 2.
		dead.ourHealth.isDead = true;
		PlayerLoop.Seconds(1f);
		Assert.Null(dead.ourAnim.state.GetCurrent(2));
	}

	[Fact]
	public void TheLeechDrainsTheBankShieldedFromTheAttackUntilItsShieldGeneratorsFallToItAndThenItDies()
	{
		MapObjectSpawner mapo = Room(out int x, FlyingbotsJob.Hall);
		SolviLiaCharacterController p = mapo.thePlayer;
		FlyingbotsJob.Stand(p, mapo.tileMap, x + 3, 3);
		PlayerData data = mapo.tileMap.playerData;
		data.AddToBank(1000);
		int bank = data.GetBankCount();
		Leech leech = FlyingbotsJob.Leech(mapo);
		PlayerLoop.Seconds(5f);
		Assert.True(data.GetBankCount() < bank);
		// Two strikes must leave the leech at 100 health while its shield generators still stand.
		FlyingbotsJob.Strike(p, leech.ourHealth, 2);
		Assert.Equal(100f, leech.ourHealth.GetHealth());
		ShieldGenerator[] shields = Object.FindObjectsOfType<ShieldGenerator>();
		Assert.NotEmpty(shields);
		foreach (ShieldGenerator g in shields) FlyingbotsJob.Strike(p, g.ourHealth);
		Assert.All(shields, g => Assert.True(g.ourHealth.isDead));
		FlyingbotsJob.Strike(p, leech.ourHealth);
		// The bank is read again after the killing strike, so the final check shows that nothing
		// more is drained while the leech dies over the next three seconds.
		bank = data.GetBankCount();
		PlayerLoop.Seconds(3f);
		Assert.True(leech.ourHealth.isDead);
		Assert.Equal(bank, data.GetBankCount());
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TheCubebotSquishesThePlayerInItsWayAndClimbsAShaftFacingItsWall()
	{
		MapObjectSpawner mapo = Room(out int x, FlyingbotsJob.Tunnel);
		SolviLiaCharacterController p = mapo.thePlayer;
		FlyingbotsJob.Stand(p, mapo.tileMap, x + 2, 3);
		CubebotBaddy cube = FlyingbotsJob.Place(mapo, mapo.baddyPlacementManager.CubeBot, x + 1, 3);
		Assert.True(Scene.RunUntil(() => p.playerHealth.isDead, 5f));
		// The player must die within five seconds, with this cube recorded as the attacker.
		Assert.Equal(cube.transform, p.playerHealth.ourAttacker);
		// A new cube is placed in a shaft carved over the same spot.
		FlyingbotsJob.Carve(mapo.tileMap, x, 2, FlyingbotsJob.Shaft);
		cube = FlyingbotsJob.Place(mapo, mapo.baddyPlacementManager.CubeBot, x + 1, 3);
		PlayerLoop.Seconds(1f);
		Assert.Equal(16f, cube.transform.position.y);
		// The expected animation suffix follows the side its land particles are on: Right when
		// they lie at a larger x than the cube, otherwise Left.
		Assert.Equal("Move_sticky" + (cube.landParticles.transform.position.x > cube.transform.position.x ? "Right" : "Left"), cube.ourAnim.state.GetCurrent(0).animation.Name);
	}

	[Fact]
	public void TheStarBotFiresFiveWaysOnFireActualFallsToTheAttackAndHackedExplodesAfterItsHits()
	{
		MapObjectSpawner mapo = Room(out int x, FlyingbotsJob.Room);
		FlyingbotsJob.Stand(mapo.thePlayer, mapo.tileMap, x + 5, 3);
		FloatingBaddy star = FlyingbotsJob.Place(mapo, FlyingbotsJob.Star, x + 1, 6);
		Assert.True(Scene.RunUntil(() => Object.FindObjectsOfType<Bullet>().Length > 0, 6f));
		// All bullets in flight share five distinct velocities, one for each direction of the
		// star's burst.
		Assert.Equal(5, Object.FindObjectsOfType<Bullet>().Select(b => b.rigidbody.velocity).Distinct().Count());
		FlyingbotsJob.Strike(mapo.thePlayer, star.health);
		Assert.True(star.health.isDead);
		PlayerLoop.Seconds(3f);
		FlyingbotsJob.Beside(mapo.thePlayer, star);
		// Once dead, the star is hacked from beside it and must then turn friendly and use up its
		// friendly attacks within 12 seconds. After that it must be destroyed within 6 more.
		Assert.EndsWith("hacked True", HackJob.Hack(mapo.thePlayer, star.hackComponent, 10f));
		Assert.True(Scene.RunUntil(() => star.attack.friendlyAttacksRemaining <= 0, 12f) && star.friendly);
		Assert.True(Scene.RunUntil(() => star == null, 6f));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TheGasFlyBotsVialLetsOutGasOnlyWhenItBreaksAndForSixSeconds()
	{
		MapObjectSpawner mapo = Room(out int x, FlyingbotsJob.Hall);
		FlyingbotsJob.Stand(mapo.thePlayer, mapo.tileMap, x + 3, 3);
		FlyingbotsJob.Place(mapo, FlyingbotsJob.GasFly, x + 3, 4);
		Assert.True(Scene.RunUntil(() => Object.FindObjectOfType<GasVial>() != null, 3f));
		GasVial vial = Object.FindObjectOfType<GasVial>();
		// The vial exists before its danger collider is on. The collider must then switch on
		// within three seconds.
		Assert.False(vial.dangerCollider.enabled);
		Assert.True(Scene.RunUntil(() => vial.dangerCollider.enabled, 3f));
		PlayerLoop.Seconds(0.5f);
		// Half a second after the gas starts, the main camera's hue effect must read 64.
		Assert.Equal(64f, Camera.main.GetComponent<CC_HueSaturationValue>().hue);
		PlayerLoop.Seconds(6f);
		// Six seconds later the danger collider must be off again.
		Assert.False(vial.dangerCollider.enabled);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TheBombBotExplodesOnlyAfterHearingThePlayerRun()
	{
		MapObjectSpawner mapo = Room(out int x, FlyingbotsJob.Hall);
		SolviLiaCharacterController p = mapo.thePlayer;
		FlyingbotsJob.Stand(p, mapo.tileMap, x + 5, 3);
		FloatingBaddy b = FlyingbotsJob.Place(mapo, FlyingbotsJob.BombFly, x + 3, 4);
		PlayerLoop.Seconds(1f);
		Ear ear = b.GetComponentInChildren<Ear>();
		// After one second the bot must still exist and must not have heard anything while the
		// player stood still.
		Assert.False(b == null || ear.HeardNoise);
		// The player runs left until the ear reports a noise, and the bomb must then destroy
		// itself within six seconds.
		FlyingbotsJob.RunUntilHeard(p, "Left", ear);
		Assert.True(ear.HeardNoise);
		Assert.True(Scene.RunUntil(() => b == null, 6f));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TheElectroBotStrikesThePlayerBelowWithABlackout()
	{
		MapObjectSpawner mapo = Room(out int x, FlyingbotsJob.Room);
		SolviLiaCharacterController p = mapo.thePlayer;
		FlyingbotsJob.Stand(p, mapo.tileMap, x + 5, 3);
		// The electro bot hangs two rows straight above the player's column.
		FloatingBaddy e = FlyingbotsJob.Place(mapo, FlyingbotsJob.ElectroFly, x + 5, 5);
		Assert.True(Scene.RunUntil(() => p.playerHealth.isDead, 6f));
		Assert.Equal(e.transform, p.playerHealth.ourAttacker);
		Assert.True(Object.FindObjectOfType<LightningBlackoutManager>().Blackout);
		Assert.Empty(PlayerLoop.exceptions);
	}
}
