/*
 * Exercises the hazards of the hazards map: spikes, lasers, mines, electric traps, gas, buzz saws,
 * grenades and security shutters. Player begins a scene, sets it up and calls HazardsJob.Alone
 * before returning the player. Tests find hazards with FindObjectsOfType, move the player or
 * bodies onto them, step the loop, and read back deaths, attackers, animations and collider
 * states. Several picks sort on HazardsJob.Side(x) == null, which puts hazards with a non-null
 * side first because OrderBy sorts false before true.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HazardsTests
{
	static SolviLiaCharacterController Player()
	{
		Scene.Begin(TestData.Folder());
		SolviLiaCharacterController p = HazardsJob.Setup("hazards").thePlayer;
		HazardsJob.Alone();
		return p;
	}

	[Fact]
	public void SpikesKillAFallingPlayerAndAreDestroyedByTheBombHeLaidBesideThem()
	{
		Scene.Begin(TestData.Folder());
		// This map is set up through BombsJob at level 4, and the player is landed with
		// HackJob.Land.
		SolviLiaCharacterController p = HackJob.Land(BombsJob.Setup(4, "hazards"));
		HazardsJob.Alone();
		Spikes spikes = Object.FindObjectsOfType<Spikes>().First();
		Bomb bomb = HazardsJob.BombBeside(p, spikes);
		HazardsJob.Fall(p, spikes.transform.position);
		// The fall onto the spikes must kill the player with the spawned spikes recorded as the
		// attacker. The bomb laid beside them goes off within four seconds.
		Assert.Equal("Spikes(Clone)", p.playerHealth.ourAttacker.name);
		Assert.True(Scene.RunUntil(() => bomb == null, 4f));
		PlayerLoop.Frames(2);
		Assert.True(spikes.health.isDead);
		Assert.False(spikes.collider.enabled);
	}

	[Fact]
	public void ALaserKillsThePlayerWalkingIntoItWithABlackout()
	{
		SolviLiaCharacterController p = Player();
		Laser laser = Object.FindObjectsOfType<Laser>().First();
		// The player waits ten frames six units right of and two above the laser, then steps onto
		// it.
		HazardsJob.Put(p, laser.transform.position + new Vector3(6f, 2f, 0f));
		PlayerLoop.Frames(10);
		HazardsJob.Put(p, laser.transform.position + new Vector3(0f, 2f, 0f));
		Scene.RunUntil(() => p.playerHealth.isDead, 1f);
		Assert.True(p.playerHealth.isDead);
		Assert.True(Object.FindObjectOfType<LightningBlackoutManager>().Blackout);
	}

	[Fact]
	public void ALaserBlinkedOffShowsItsBoltsWhenItsHackIsLetGoAndOnceHackedStaysOff()
	{
		SolviLiaCharacterController p = Player();
		Laser laser = Object.FindObjectsOfType<Laser>().OrderBy(l => HazardsJob.Side(l) == null).First();
		HazardsJob.Before(p, laser);
		// Within 16 seconds the laser's bolts must disappear. Letting go of its hack shows them
		// again.
		Assert.True(Scene.RunUntil(() => !HazardsJob.BoltsShown(laser), 16f));
		Assert.True(HazardsJob.LetGo(laser.ourHack));
		Assert.True(HazardsJob.BoltsShown(laser));
		Assert.EndsWith("hacked True", HackJob.Hack(p, laser.ourHack, 10f));
		// After a completed hack the bolts stay hidden, and even letting go afterwards leaves the
		// laser off.
		Assert.False(HazardsJob.BoltsShown(laser));
		HazardsJob.LetGo(laser.ourHack);
		Assert.False(laser.isOn);
		Assert.False(p.playerHealth.isDead);
	}

	[Fact]
	public void AMineExplodesUnderThePlayerOnceHackedOnlyUnderEnemiesAndIsMarkedByTheRemoteDetonatorInReach()
	{
		SolviLiaCharacterController p = Player();
		MapObjectSpawner mapo = Object.FindObjectOfType<MapObjectSpawner>();
		Mine hacked = AchievementsJob.MineIn(mapo);
		Vector3 at = hacked.transform.position;
		HazardsJob.Before(p, hacked);
		Assert.EndsWith("hacked True", HackJob.Hack(p, hacked.GetComponent<HackableObject>(), 10f));
		Assert.True(hacked.isFriendly);
		Assert.False(hacked.remoteDetShowing);
		// The mine becomes marked for the remote detonator only once that tool is chosen.
		Assert.Equal("RemoteDet", HazardsJob.Tool(p, "RemoteDet"));
		Assert.True(hacked.remoteDetShowing);
		HazardsJob.Put(p, at + new Vector3(0f, 1f, 0f));
		PlayerLoop.Frames(2);
		// Standing on the hacked, friendly mine leaves it in Idle_01.
		Assert.Equal("Idle_01", hacked.ourAnim.state.GetCurrent(0).animation.Name);
		// Chooses another mine inside a room, first one that has a side and then the one farthest
		// from the hacked mine. If there is none, BombsJob places a new one at a spot found within
		// 20 units, two units up and 0.1 forward in z.
		Mine mine = Object.FindObjectsOfType<Mine>().Where(m => m != hacked && HazardsJob.Room(m)).OrderBy(m => HazardsJob.Side(m) == null).ThenByDescending(m => Vector3.Distance(m.transform.position, at)).FirstOrDefault()
			?? BombsJob.PlaceMine(mapo, HazardsJob.Spot(mapo.tileMap, at, 20f) + new Vector3(0f, 2f, 0.1f));
		HazardsJob.Put(p, mine.transform.position + new Vector3(0f, 1f, 0f));
		// Stepping on that mine destroys it and kills the player.
		Scene.RunUntil(() => mine == null, 2f);
		PlayerLoop.Frames(2);
		Assert.True(mine == null);
		Assert.True(p.playerHealth.isDead);
		// Rolling something into the hacked mine switches it to its about-to-go-off animation.
		AchievementsJob.Roll(mapo, hacked);
		Assert.Equal("AboutToGoOff_01", hacked.ourAnim.state.GetCurrent(0).animation.Name);
	}

	[Fact]
	public void AnElectricTrapKillsThePlayerAndIsMarkedByTheRemoteDetonatorOnlyInReach()
	{
		SolviLiaCharacterController p = Player();
		ElecTrap trap = Object.FindObjectsOfType<ElecTrap>().OrderBy(t => HazardsJob.Side(t) == null).First();
		HazardsJob.Tool(p, "RemoteDet");
		HazardsJob.Before(p, trap);
		Assert.True(trap.remoteDetShowing);
		// A bomb is placed at a spot within 20 units of the trap. One second later the trap must
		// no longer be marked for the remote detonator, so its marking depends on being in reach.
		BombsJob.Put(p, HazardsJob.Spot(p.tileMap, trap.transform.position, 20f));
		PlayerLoop.Seconds(1f);
		Assert.False(trap.remoteDetShowing);
		HazardsJob.Put(p, trap.transform.position + new Vector3(0f, 1f, 0f));
		Scene.RunUntil(() => p.playerHealth.isDead, 1f);
		Assert.True(p.playerHealth.isDead);
	}

	[Fact]
	public void GasBlursThePlayerTurnsOffAfterSixAndAHalfSecondsAndKillsAfterTwentyFive()
	{
		SolviLiaCharacterController p = Player();
		// One second into the gas the double vision effect is on. After seven seconds in all, the
		// gas collider is off and the player is still alive, and the player must then die within
		// 20 more seconds.
		GassedTile gas = HazardsJob.Gas(p.transform.position);
		PlayerLoop.Seconds(1f);
		Assert.True(Camera.main.GetComponent<CC_DoubleVision>().enabled);
		PlayerLoop.Seconds(6f);
		Assert.False(gas.collider.enabled);
		Assert.False(p.playerHealth.isDead);
		Assert.True(Scene.RunUntil(() => p.playerHealth.isDead, 20f));
	}

	[Fact]
	public void ABuzzSawSettlesOnTheFloorSpinsKillsThePlayerAndBreaksWithNoGroundUnderIt()
	{
		SolviLiaCharacterController p = Player();
		Vector3 at = HazardsJob.Floor(Object.FindObjectOfType<DTileMap>());
		HazardsJob.Put(p, at);
		BuzzSaw saw = HazardsJob.Saw(at);
		Scene.RunUntil(() => p.playerHealth.isDead, 1f);
		Assert.Equal("Blade", p.playerHealth.ourAttacker.name);
		// The saw must settle two units below where it was dropped, to two decimals, and its blade
		// bone must have a negative rotation.
		Assert.Equal(at.y - 2f, saw.transform.position.y, 2);
		Assert.True(saw.ourAnim.skeleton.FindBone("Buzzsaw").rotation < 0f);
		// A second saw dropped 40 units above the start point has no floor under it and must be
		// gone within three frames.
		saw = HazardsJob.Saw(SpawnJob.StartPoint() + new Vector3(0f, 40f, 0f));
		PlayerLoop.Frames(3);
		Assert.True(saw == null);
	}

	[Fact]
	public void AGrenadeLandsShakesFlashesAtThreeSecondsAndAtFiveExplodesBreakingTheStairsUnderIt()
	{
		Player();
		Slope slope = HazardsJob.Slope();
		// The grenade is dropped three units above the stairs with a downward velocity of 15.
		Grenade g = HazardsJob.Grenade(slope.transform.position + new Vector3(0f, 3f, 0f), new Vector3(0f, -15f, 0f));
		PlayerLoop.Seconds(1f);
		// One second after launch, the impact burst holds 20 particles, track 1 plays Collide and
		// track 2 plays Explode_01.
		Assert.Equal(20, g.impactFX.particleCount);
		Assert.Equal("Collide", HazardsJob.Track(g.ourAnim, 1));
		Assert.Equal("Explode_01", HazardsJob.Track(g.ourAnim, 2));
		PlayerLoop.Seconds(2.5f);
		// At 3.5 seconds track 2 shows Flash, smoke has stopped and the stairs still stand.
		Assert.Equal("Flash", HazardsJob.Track(g.ourAnim, 2));
		Assert.False(g.smokeFX.enableEmission);
		Assert.False(slope.ourHealth.isDead);
		Assert.True(Scene.RunUntil(() => g == null, 2f));
		PlayerLoop.Seconds(0.5f);
		// Half a second after the grenade is gone, the stairs lose their collider, renderer and
		// first child, and a slope effect has been spawned.
		Assert.False(slope.collider.enabled);
		Assert.False(slope.renderer.enabled);
		Assert.False(slope.transform.GetChild(0).gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("SlopeFX(Clone)"));
	}

	[Fact]
	public void AShutterDropsFloorByFloorOnTheAlarmCrushingWhatIsUnderItAndRisesAllTheWayAfterItsHack()
	{
		Scene.Begin(TestData.Folder());
		SolviLiaCharacterController p = HazardsJob.WithShutter("hazards").thePlayer;
		HazardsJob.Alone();
		SecurityShutter shutter = HazardsJob.Shutter(Object.FindObjectOfType<MapObjectSpawner>().tileMap);
		Vector3 top = shutter.transform.position;
		// A body is placed four units under the shutter's top position before the alarm goes on.
		Health under = HazardsJob.Body(top + new Vector3(0f, -4f, 0f));
		Assert.EndsWith("alarm on True", HazardsJob.Interrupt(p, Object.FindObjectOfType<SecurityStation>()));
		HazardsJob.Put(p, HazardsJob.Inside(shutter));
		HazardsJob.Put(shutter, top);
		// The loop waits up to 30 seconds for the shutter to reach the InteractiveObject layer,
		// then three more seconds.
		Scene.RunUntil(() => shutter.gameObject.layer == LayerMask.NameToLayer("InteractiveObject"), 30f);
		PlayerLoop.Seconds(3f);
		// The shutter must have dropped at least 3.9 units and placed covers as it went.
		Assert.InRange(shutter.transform.position.y, -100f, top.y - 3.9f);
		Assert.NotEmpty(shutter.ourCovers);
		// A body put two units under the shutter after it has come down must survive, while the
		// one under it from the start was killed by its Damage part.
		Health late = HazardsJob.Body(shutter.transform.position + new Vector3(0f, -2f, 0f));
		PlayerLoop.Frames(3);
		Assert.True(under.isDead);
		Assert.Equal("Damage", under.ourAttacker.name);
		Assert.False(late.isDead);
		HazardsJob.Before(p, shutter);
		Assert.EndsWith("hacked True", HackJob.Hack(p, shutter.hackComponent, 10f));
		// The camera is moved far from the map before the shutter rises.
		Camera.main.transform.position = new Vector3(-400f, 0f, -40f);
		// The wait allows two seconds per cover plus three, so a shutter with two covers gets
		// seven seconds. It must end back at its top height, to one decimal, with no covers left.
		PlayerLoop.Seconds(2f * shutter.ourCovers.Count + 3f);
		Assert.Equal(top.y, shutter.transform.position.y, 1);
		Assert.Empty(shutter.ourCovers);
	}
}
