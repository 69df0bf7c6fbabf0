/*
 * Tests of how guards, cameras, flying bots and police detect the player and react to the alarm,
 * on a level 2 building unless a level is given. Each test builds the building with the seed
 * heist, then moves the player or spawns sensors through SensesJob, PoliceJob and GadgetsJob, and
 * checks AlarmManager and the sensors' state after some frames or seconds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SensesTests
{
	static MapObjectSpawner Begin(int level = 2)
	{
		Scene.Begin(TestData.Folder());
		return SensesJob.Setup(level, "heist");
	}

	[Fact]
	public void AGuardThatSeesTheVisiblePlayerRaisesTheAlarmButNotThroughTheSteamPurge()
	{
		MapObjectSpawner mapo = Begin();
		AlarmManager alarm = mapo.alarmManager;
		// Placed in view straight after Purge, the player is not seen and no alarm sounds.
		SensesJob.Purge();
		SensesJob.Place(SensesJob.InView());
		Assert.False(SensesJob.Watcher.seenPlayer);
		Assert.False(alarm.AlarmOn);
		SensesJob.Purge();
		// After another Purge the player is placed 20 units left first and then back in view, and
		// only this time is seen.
		SensesJob.Place(SensesJob.InView() + new Vector3(-20f, 0f, 0f));
		SensesJob.Place(SensesJob.InView());
		Assert.True(SensesJob.Watcher.seenPlayer);
		Assert.True(alarm.AlarmOn);
		Assert.True(alarm.audio.isPlaying);
		Assert.EndsWith("_Alarm_1", alarm.musicManager.musicPlayer.clip.name);
		Assert.EndsWith("_Upset", SensesJob.Player.bodyRoot.GetComponent<SkeletonAnimation>().skeleton.FindSlot("Mouth").attachment.Name);
		// Every RoomLight must turn the colour (1, 0.3, 0.3, 1) once the alarm is on.
		Assert.All(Object.FindObjectsOfType<RoomLight>(), l => Assert.Equal(new Color(1f, 0.3f, 0.3f, 1f), l.theLight.color));
		PlayerLoop.Seconds(1f);
		// One second later every Computer must be playing Draining_01 on track 0.
		Assert.All(Object.FindObjectsOfType<Computer>(), c => Assert.Equal("Draining_01", c.ourAnim.state.GetCurrent(0).animation.Name));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TheRunningPlayersFootstepsReachAGuardWithAnEarWhichRaisesTheAlarmUnlessThePlayerIsHidden()
	{
		MapObjectSpawner mapo = Begin();
		// The Watcher is deactivated so only the Listener's ear can raise the alarm here.
		SensesJob.Watcher.gameObject.SetActive(false);
		Ear ear = SensesJob.Listener.GetComponent<Ear>();
		SensesJob.Purge();
		SensesJob.Place(SensesJob.Listener.transform.position + new Vector3(-8f, 0f, 0f));
		// The first run, from 8 units left to 2 units left after Purge, is not heard.
		SensesJob.RunTo(SensesJob.Listener.transform.position.x - 2f);
		Assert.False(ear.HeardNoise);
		SensesJob.Purge();
		// After another Purge, running back out to 8 units left is heard, raises the alarm and
		// turns the EarUI background red.
		SensesJob.RunTo(SensesJob.Listener.transform.position.x - 8f);
		Assert.True(ear.HeardNoise);
		Assert.True(mapo.alarmManager.AlarmOn);
		Assert.Equal(Color.red, SensesJob.Listener.GetComponentInChildren<EarUI>().bgImage.color);
	}

	[Fact]
	public void ACameraSeesThePlayerRunIntoItsConeAndRaisesTheAlarmButOneTheEMPDisabledDoesNot()
	{
		MapObjectSpawner mapo = Begin();
		Vector3 street = SensesJob.Street(mapo);
		// Two cameras 6 units above street level, 6 and 24 units along from the street point; the
		// EMP is used on the nearer one.
		SecCam off = SensesJob.Camera(mapo, street + new Vector3(6f, 6f, 0f)), cam = SensesJob.Camera(mapo, street + new Vector3(24f, 6f, 0f));
		GadgetsJob.Choose("EMP");
		Scene.Press(KeyCode.V);
		Assert.False(off.ourFOV.IsEnabled);
		SensesJob.RunTo(off.transform.position.x);
		// Four seconds past the disabled camera must pass without an alarm; then reaching the
		// other camera must raise one within four seconds.
		PlayerLoop.Seconds(4f);
		Assert.False(mapo.alarmManager.AlarmOn);
		SensesJob.RunTo(cam.transform.position.x);
		Assert.True(Scene.RunUntil(() => mapo.alarmManager.AlarmOn, 4f));
		PlayerLoop.Frame();
		// By this point the EMP'd camera's view must be enabled again.
		Assert.True(cam.ourFOV.IsAlarmed && off.ourFOV.IsEnabled);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AJetpackBotsAngledConeRaisesTheAlarmAndAFloaterTurnsItsCameraToThePlayer()
	{
		MapObjectSpawner mapo = Begin();
		FloatingBaddy floater = SensesJob.Floats(mapo);
		JetpackBaddy jet = SensesJob.Jet(mapo);
		SensesJob.Into(jet.ourFOV);
		Assert.True(mapo.alarmManager.AlarmOn && jet.ourFOV.isAlarmed);
		Assert.Same(SensesJob.Player.gameObject, jet.ourFOV.enemyAttack.GetTarget());
		SensesJob.Into(floater.fov);
		Assert.Same(SensesJob.Player.gameObject, floater.attack.GetTarget());
		Vector3 to = SensesJob.Player.transform.position + new Vector3(0f, 2f, 0f) - floater.transform.position;
		// Atan2 gives the direction in degrees to a point 2 units above the player; DeltaAngle
		// handles wrap-around, so 179 against -179 counts as 2 degrees apart, within the allowed
		// 5.
		Assert.InRange(Mathf.DeltaAngle(Mathf.Atan2(to.y, to.x) * Mathf.Rad2Deg, floater.ourAnim.skeleton.FindBone("Camera").rotation), -5f, 5f);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AHighValueTargetThePlayerKillsIsCountedOnce()
	{
		MapObjectSpawner mapo = Begin();
		SensesJob.Listener.gameObject.AddComponent<HVT>();
		PlayerLoop.Frame();
		// Kill on an HVT returns 10, and one second later AlarmManager counts exactly one HVT
		// killed.
		Assert.Equal(10, SensesJob.Kill(SensesJob.Listener));
		PlayerLoop.Seconds(1f);
		Assert.Equal(1, mapo.alarmManager.GetHVTsKilled());
	}

	[Fact]
	public void TheBellsFadeTowardsSilence()
	{
		MapObjectSpawner mapo = Begin();
		SensesJob.Spotted(mapo.alarmManager);
		Assert.True(mapo.alarmManager.AlarmOn);
		PlayerLoop.Seconds(40f);
		// Forty seconds after the alarm starts, its volume must lie between 0.09 and 0.1.
		Assert.InRange(mapo.alarmManager.audio.volume, 0.09f, 0.1f);
	}

	[Fact]
	public void PoliceJobVansBotsAndTheCopterArriveAfterTheAlarm()
	{
		// Level 5 is used; 25 seconds after the alarm there must be 2 CopVans, 10 CopBaddys and a
		// single PoliceBaddy.
		MapObjectSpawner mapo = Begin(5);
		SensesJob.Spotted(mapo.alarmManager);
		Assert.True(mapo.alarmManager.AlarmOn);
		PlayerLoop.Seconds(25f);
		Assert.Equal(2, Object.FindObjectsOfType<CopVan>().Length);
		Assert.Equal(10, Object.FindObjectsOfType<CopBaddy>().Length);
		Assert.Single(Object.FindObjectsOfType<PoliceBaddy>());
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void APoliceCopterSmashesTheWallItOverlapsAndHuntsAndFiresAtThePlayer()
	{
		MapObjectSpawner mapo = Begin();
		// Smash returns a tile that must no longer be a Wall.
		Assert.NotEqual(TileType.Wall, PoliceJob.Smash(mapo).GetTileType());
		CopterBaddy c = PoliceJob.Hunt(mapo);
		Assert.Equal(1, c.casingFX.particleCount);
		Assert.Equal("Firing_01", c.ourAnim.state.GetCurrent(1).animation.Name);
		Assert.Same(SensesJob.Player.gameObject, c.attack.GetTarget());
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void SkullCoptersTakeTheirCooldownAndCountItDownOnce()
	{
		MapObjectSpawner mapo = Begin();
		mapo.alarmManager.copManager.SpawnBasiliskCops();
		// RunUntil waits up to 25 seconds for two copters; the count is asserted again in case the
		// wait ended by timeout.
		Scene.RunUntil(() => Object.FindObjectsOfType<CopterBaddy>().Length == 2, 25f);
		CopterBaddy[] copters = Object.FindObjectsOfType<CopterBaddy>();
		Assert.Equal(2, copters.Length);
		Assert.All(copters, c => Assert.InRange(c.attack.AttackingCooldown, 7f, 9f));
		copters[0].attack.Attacking = 1f;
		PlayerLoop.Seconds(0.5f);
		// Attacking set to 1 must read about 0.5 after 0.5 seconds, so it is counted down once per
		// second of play, not twice.
		Assert.InRange(copters[0].attack.Attacking, 0.45f, 0.55f);
	}
}
