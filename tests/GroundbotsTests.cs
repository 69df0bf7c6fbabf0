/*
 * Stages one ground bot of a given kind in a building room and checks its patrol, attacks,
 * friendliness, death and cooldown through its behaviour and the player's health. Attacks drives
 * the loop frame by frame so that attack starts can be counted.
 */
using UnityEngine;
using Xunit;

public class GroundbotsTests
{
	/// <summary>
	/// Tries the data sets "bots", then "bots1", "bots2" and so on, starting a fresh scene each
	/// time, until Place finds a room for the kind. Friendliness is set on the bot only after that.
	/// </summary>
	static GroundbotsJob.Room Begin(string kind, bool friendly = false)
	{
		GroundbotsJob.Room r = null;
		for (int i = 0; r == null; i++) // a building with a room to stage the bot in
		{
			Scene.Begin(TestData.Folder());
			r = GroundbotsJob.Place(GroundbotsJob.Setup(0, "bots" + (i > 0 ? i.ToString() : "")), kind);
		}
		r.bot.friendly = friendly;
		return r;
	}

	/// <summary>
	/// Counts how often the bot enters Attacking. Behaviour is read before and after each frame, so
	/// an attack that lasts many frames counts once. With seconds 0 the loop still runs a single
	/// frame.
	/// </summary>
	static int Attacks(Baddy b, float seconds)
	{
		int n = 0;
		for (float t = 0f; t <= seconds; t += PlayerLoop.frameTime)
		{
			BaddyBehaviour was = b.GetBehaviour();
			PlayerLoop.Frame();
			if (was != BaddyBehaviour.Attacking && b.GetBehaviour() == BaddyBehaviour.Attacking) n++;
		}
		return n;
	}

	[Fact]
	public void AGuardPatrolsTurnsAtTheWallSpotsThePlayerAndHitsThem()
	{
		GroundbotsJob.Room r = Begin("guard");
		// Waiting for the bot to face the toward direction shows that it turned at the wall.
		Scene.RunUntil(() => r.bot.direction == r.toward, 5f);
		Assert.Equal(r.toward, r.bot.direction);
		Assert.True(Attacks(r.bot, 8f) > 0);
		Assert.True(r.bot.seenPlayer);
		Assert.True(r.player.playerHealth.GetHealth() < 100f);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AFriendlyGuardDoesNotHurtThePlayer()
	{
		GroundbotsJob.Room r = Begin("guard", true);
		Assert.True(Attacks(r.bot, 10f) > 0);
		Assert.Equal(100f, r.player.playerHealth.GetHealth());
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ADeadBotStaysPutAndADeadBrainBotStopsItsBubbles()
	{
		GroundbotsJob.Room r = Begin("brainbot");
		PlayerLoop.Seconds(1f);
		// A 100-point hit with no attacker kills the brain bot.
		r.bot.health.DoHit(100f, null, null, 0f);
		PlayerLoop.Seconds(1f);
		Vector3 at = r.bot.transform.position;
		Assert.Equal(0, Attacks(r.bot, 4f));
		Assert.Equal(BaddyBehaviour.Dead, r.bot.GetBehaviour());
		Assert.Equal(at.x, r.bot.transform.position.x, 1);
		// Animation track 10 must have stopped looping, which this test takes as its bubbles
		// stopping.
		Assert.False(GroundbotsJob.Anim(r.bot).state.GetCurrent(10).loop);
		Assert.Equal(100f, r.player.playerHealth.GetHealth());
	}

	[Fact]
	public void ABrainBotHurriesToANoiseAndAHopperBlowsUpWithThePlayer()
	{
		GroundbotsJob.Room r = Begin("brainbot");
		GroundbotsJob.Noise(r);
		PlayerLoop.Seconds(2.5f);
		// Two and a half seconds after the noise, the brain bot must be moving at speed 10 toward
		// the noise's side.
		Assert.Equal(10f, r.bot.movementSpeed);
		Assert.Equal(r.toward, r.bot.direction);
		r = Begin("hopper");
		Scene.RunUntil(() => r.player.playerHealth.isDead, 12f);
		Assert.True(r.player.playerHealth.isDead);
		Assert.True(r.bot.health.isDead);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AGatBotWaitsOutItsCooldownBeforeShootingAgain()
	{
		GroundbotsJob.Room r = Begin("gatbot");
		Scene.RunUntil(() => r.bot.GetBehaviour() == BaddyBehaviour.Attacking, 8f);
		int again = 0;
		for (int i = 0; i < 90; i++)
		{
			// The player is put five units to the right every third frame and five to the left
			// otherwise. No new attack may begin in these 90 single frames, because the gat bot is
			// still in its cooldown.
			r.player.transform.position = r.bot.transform.position + new Vector3(i % 3 == 0 ? 5f : -5f, 0f, 0.6f);
			again += Attacks(r.bot, 0f);
		}
		Assert.Equal(0, again);
	}
}
