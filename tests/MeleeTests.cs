/*
 * Tests of melee attacks, windows, interior doors and bombs once a player has landed in a
 * generated building. Landed builds level 1 from a seed, lands the player with SpawnJob.Land,
 * waits up to five seconds for IsOnGround and then runs one more second of frames. LandedBy
 * retries a fixed list of seeds until its finder returns an object, because which building a seed
 * gives changes between processes. Several tests end by requiring PlayerLoop.exceptions to be
 * empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MeleeTests
{
	static SolviLiaCharacterController Landed(out MapObjectSpawner mapo, string seed = "melee")
	{
		Scene.Begin(TestData.Folder());
		mapo = MeleeJob.Setup(1, seed);
		SolviLiaCharacterController p = SpawnJob.Land(mapo);
		Scene.RunUntil(() => p.IsOnGround, 5f);
		PlayerLoop.Seconds(1f);
		return p;
	}

	// Landed in the first building, seed melee, then a, b, c, d, that holds what find looks for (the building for a seed changes between processes).
	static T LandedBy<T>(out SolviLiaCharacterController p, out MapObjectSpawner mapo, System.Func<MapObjectSpawner, T> find) where T : Object
	{
		// The out parameters must be set before the loop; if no seed yields a match, the method
		// returns null along with the player and spawner of the last seed, "d".
		p = null;
		mapo = null;
		T found = null;
		foreach (string seed in new[] { "melee", "a", "b", "c", "d" })
		{
			p = Landed(out mapo, seed);
			found = find(mapo);
			if (found != null) break;
		}
		return found;
	}

	[Fact]
	public void AttackHitsTheGuardBesideThePlayerUntilItDiesAndScrapyardPays()
	{
		SolviLiaCharacterController p = Landed(out MapObjectSpawner mapo);
		// The guard stands 2 units ahead in whichever direction the player faces, 1 unit up and at
		// z offset -0.6.
		GoombaBaddy guard = MeleeJob.Guard(mapo, p.transform.position + new Vector3(p.CurrentFacingDirection == CharacterDirection.Right ? 2f : -2f, 1f, -0.6f));
		int bank = p.playerData.GetBankCount();
		MeleeJob.Swing();
		// The next test shows an untouched guard at 40, so one swing removed 10; three more hits
		// of 10 take 30 to zero.
		Assert.Equal(30f, guard.health.GetHealth());
		for (int i = 0; i < 3; i++) MeleeJob.Hit(p, guard);
		Assert.True(guard.health.isDead);
		// A dead guard is moved to the NoCollPhysicsObject layer.
		Assert.Equal("NoCollPhysicsObject", LayerMask.LayerToName(guard.gameObject.layer));
		Assert.True(p.playerData.GetBankCount() > bank);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AttackWithNothingInReachHitsNothing()
	{
		SolviLiaCharacterController p = Landed(out MapObjectSpawner mapo);
		// Placed 8 units to the right whatever way the player faces, which puts it out of reach.
		GoombaBaddy guard = MeleeJob.Guard(mapo, p.transform.position + new Vector3(8f, 1f, -0.6f));
		MeleeJob.Swing();
		Assert.Equal(40f, guard.health.GetHealth());
		// The swing animation still shows on track 1, yet the hit collider is off and PlayerAttack
		// allows another attack.
		Assert.StartsWith("Melee_0", p.bodyRoot.GetComponent<SkeletonAnimation>().state.GetCurrent(1).animation.Name);
		Assert.False(p.ourHitCollider.collider.enabled);
		Assert.True(p.GetComponent<PlayerAttack>().CanAttack);
	}

	[Fact]
	public void AWindowBreaksInTwoHitsAReinforcedOneHolds()
	{
		// The finder only accepts an unreinforced window with identity rotation for which
		// MeleeJob.Side returns nonzero, which gives a side to stand on.
		Window window = LandedBy(out SolviLiaCharacterController p, out MapObjectSpawner mapo, m => Object.FindObjectsOfType<Window>().FirstOrDefault(w => w.ReinforcementLevel == 0 && w.transform.rotation == Quaternion.identity && MeleeJob.Side(m, w.transform) != 0));
		int side = MeleeJob.Side(mapo, window.transform);
		MeleeJob.Beside(p, window.transform, side, 2.5f);
		MeleeJob.Swing();
		// After the first swing the window's collider is still enabled; after the second it is
		// disabled.
		Assert.True(window.collider.enabled);
		MeleeJob.Swing();
		Assert.False(window.collider.enabled);
		Window strong = Object.Instantiate(mapo.Window, window.transform.position, Quaternion.identity) as Window;
		// Setup with the player data is called before Reinforce(1), and the same two swings then
		// leave it standing.
		strong.Setup(p.playerData);
		strong.Reinforce(1);
		MeleeJob.Swing();
		MeleeJob.Swing();
		Assert.True(strong.collider.enabled);
		Assert.False(strong.health.isDead);
	}

	[Fact]
	public void ActionOpensAndClosesADoorRunningAtItWithActionHeroSlamsItAndABombLaidBesideItBlowsItsFloor()
	{
		InteriorDoor door = LandedBy(out SolviLiaCharacterController p, out MapObjectSpawner mapo, m => Object.FindObjectsOfType<InteriorDoor>().FirstOrDefault(d => MeleeJob.Side(m, d.transform, 2) != 0));
		int side = MeleeJob.Side(mapo, door.transform, 2);
		MeleeJob.Beside(p, door.transform, side, 2.5f);
		// Each press of B toggles the door: the first opens it and the second closes it again.
		Scene.Press(KeyCode.B);
		Assert.True(door.isOpen);
		Scene.Press(KeyCode.B);
		Assert.False(door.isOpen);
		MeleeJob.Slam(p, door, side);
		Assert.Equal("SlamOpen", door.ourAnimation.state.GetCurrent(0).animation.Name);
		Assert.False(door.health.isDead);
		int bombs = p.playerProjectiles.GetbombCount();
		// Blow returns the floor tile it targeted; the test expects one bomb used, that tile
		// Empty, and the player alive.
		Tile floor = MeleeJob.Blow(p, mapo, door);
		Assert.Equal(bombs - 1, p.playerProjectiles.GetbombCount());
		Assert.Equal(TileType.Empty, floor.GetTileType());
		// door == null uses Unity's overloaded equality, which is true for a destroyed object, so
		// the door may be gone or merely dead.
		Assert.True(door == null || door.health.isDead);
		Assert.False(p.playerHealth.isDead);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TheJobRunsThroughALevel0BuildingWhoseDoorStandsOnTheMapsEdge()
	{
		string data = TestData.Folder();
		Scene.Begin(data);
		// Only the absence of exceptions is checked for the level 0 run with the data folder
		// passed as an option.
		MeleeJob.Run(new Options("melee", "--level", "0", "--data", data));
		Assert.Empty(PlayerLoop.exceptions);
	}
}
