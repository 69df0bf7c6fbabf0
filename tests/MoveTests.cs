/*
 * Tests of player movement in a level 0 building built from the seed heist, with an optional named
 * course and upgrades passed to MoveJob.Setup. MoveJob.Play drives the player with a script of
 * space-separated number:keys entries such as "0:Right 30:", and each test then checks position,
 * velocity or CharacterState.
 */
using UnityEngine;
using Xunit;

public class MoveTests
{
	static SolviLiaCharacterController Player(string course = null, params string[] upgrades)
	{
		Scene.Begin(TestData.Folder());
		SolviLiaCharacterController p = MoveJob.Setup(0, "heist", upgrades);
		if (course != null) MoveJob.Course(p, course);
		return p;
	}

	[Fact]
	public void TheSpawnedPlayerRunsRightAndStopsAtTheBuildingsWall()
	{
		SolviLiaCharacterController p = Player();
		float x = p.transform.position.x;
		// Play returns lines, one of which must mention Running, and the player must have moved 5
		// to 8 units right.
		Assert.Contains(MoveJob.Play(p, "0:Right 30:", 10, 0), l => l.Contains("Running"));
		Assert.InRange(p.transform.position.x - x, 5f, 8f);
		MoveJob.Play(p, "0:Right 150:", 10);
		// After a longer run the player stops at x = -2.6, checked to one decimal place, and is
		// Idle.
		Assert.Equal(-2.6f, p.transform.position.x, 1);
		Assert.Equal(CharacterState.Idle, p.CharacterState);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void SneakingIsSlowerThanRunningAndAJumpLands()
	{
		SolviLiaCharacterController p = Player();
		MoveJob.Play(p, "0:Right,Sneak", 10, 30);
		Assert.Equal(CharacterState.Sneaking, p.CharacterState);
		// Sneaking keeps horizontal velocity between 4.5 and 5.
		Assert.InRange(p.myRigidbody.velocity.x, 4.5f, 5f);
		Vector3 at = p.transform.position;
		MoveJob.Play(p, "0:Space 2:", 10, 10);
		Assert.Equal(CharacterState.Jumping, p.CharacterState);
		Assert.True(p.transform.position.y > at.y + 0.5f);
		MoveJob.Play(p, "0:", 10, 60);
		// After landing, y must match the height from before the jump to one decimal place.
		Assert.Equal(at.y, p.transform.position.y, 1);
		Assert.True(p.IsOnGround);
	}

	[Fact]
	public void ASecondJumpInTheAirBoostsOnlyWithDoubleJumping()
	{
		float[] heights = new float[2];
		for (int i = 0; i < 2; i++)
		{
			SolviLiaCharacterController p = i == 0 ? Player() : Player(null, "DoubleJumping");
			float y = p.transform.position.y;
			// Space is pressed at 0 and again at 20; without DoubleJumping the rise stays under
			// 0.7, with it above 1.5.
			MoveJob.Play(p, "0:Space 2: 20:Space 22:", 10, 15);
			heights[i] = p.transform.position.y - y;
		}
		Assert.True(heights[0] < 0.7f);
		Assert.True(heights[1] > 1.5f);
	}

	[Fact]
	public void AWallGrabHoldsOnlyWithWallJumpingAndAWallJumpFlingsAway()
	{
		SolviLiaCharacterController p = Player("wall");
		MoveJob.Play(p, "0:Up", 10, 60);
		Assert.Equal(CharacterState.WallJump, p.CharacterState);
		// Without WallJumping the state is WallJump but the player ends below y = 11; with the
		// upgrade it holds a Grab at y = 12 to two decimals.
		Assert.True(p.transform.position.y < 11f);
		p = Player("wall", "WallJumping");
		MoveJob.Play(p, "0:Up", 10, 60);
		Assert.Equal(WallJumpState.Grab, p.wallJumpControler.WallJumpState);
		Assert.Equal(12f, p.transform.position.y, 2);
		MoveJob.Play(p, "0:Up,Space 2:", 10, 0);
		Assert.Equal(WallJumpState.Jumped, p.wallJumpControler.WallJumpState);
		// A wall jump must fling left faster than 10 and upward faster than 10.
		Assert.True(p.myRigidbody.velocity.x < -10f && p.myRigidbody.velocity.y > 10f);
	}

	[Fact]
	public void AJumpUnderALedgeScramblesOntoItsSideAndAWallJumpClimbsOnTop()
	{
		SolviLiaCharacterController p = Player("ledge", "WallJumping");
		MoveJob.Play(p, "0:Right,Space 2:Right", 10, 10);
		Assert.Equal(CharacterState.Scrambling, p.CharacterState);
		MoveJob.Play(p, "0:Right", 10, 40);
		Assert.Equal(CharacterState.WallJump, p.CharacterState);
		MoveJob.Play(p, "0:Right,Space 2:Right", 10, 60);
		// The climb ends on top of the ledge at y = 7, checked to one decimal place, and on the
		// ground.
		Assert.Equal(7f, p.transform.position.y, 1);
		Assert.True(p.IsOnGround);
	}

	[Fact]
	public void AFallFromHighUpKills()
	{
		SolviLiaCharacterController p = Player("drop");
		MoveJob.Play(p, "0:Right 40:", 10, 80);
		Assert.True(p.playerHealth.isDead);
		Assert.Empty(PlayerLoop.exceptions);
	}
}
