/*
 * Builds a heist world from a level and seed through WorldJob and checks weather, wind, music,
 * camera effects and scenery, mostly by stepping the player loop for set amounts of time. The
 * first test captures the world job's printed report by swapping Scene.Out for a string writer,
 * then parses the camera offset out of it. The other tests read components off the built world
 * directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class WorldTests
{
	/// <summary>
	/// Each build gets its own scene and temporary folder, so building twice with one seed compares
	/// two independent worlds.
	/// </summary>
	static WorldJob.World Build(int level, string seed)
	{
		Scene.Begin(TestData.Folder());
		return WorldJob.Setup(level, seed);
	}

	[Fact]
	public void JobPrintsWeatherCameraEffectsAndTheHeistsMusicAndBulletTime()
	{
		Scene.Begin(TestData.Folder());
		var text = new StringWriter();
		Scene.Out = text;
		// Scene.Out is restored in finally, so output still goes to the console even if the run
		// throws.
		try { WorldJob.Run(new Options("world", "--level", "1", "--seed", "heist")); }
		finally { Scene.Out = System.Console.Out; }
		string s = text.ToString();
		Assert.Contains("level 1, seed heist: weather ", s);
		Assert.Contains("ran left across a room: player ", s);
		Assert.Contains("distant buildings: 20, turbines ", s);
		Assert.Contains("effect, as the camera's render step left it: CC_Posterize: _levels 4", s);
		Assert.Contains("effect, as the camera's render step left it: CC_DoubleVision: _amount 1, _displace 0.00036", s);
		Assert.Contains("title music: TitleLoop, loop True, playing True", s);
		// Groups 1 and 2 are the player's x and y, and groups 3 and 4 the camera's. After running
		// left, the camera must sit about six units left of the player and two units above.
		Match m = Regex.Match(s, @"ran left across a room: player \w+ at \((.+?), (.+?)\), camera \((.+?), (.+?)\)");
		Assert.InRange(float.Parse(m.Groups[3].Value) - float.Parse(m.Groups[1].Value), -6.5f, -5.5f);
		Assert.InRange(float.Parse(m.Groups[4].Value) - float.Parse(m.Groups[2].Value), 1.5f, 2.5f);
		Assert.Contains("music calm, after the landing: 1_Calm_1, playing True", s);
		// The fixed step 0.0008 equals a 0.02 step times the 0.040 time scale, and the siren pitch
		// follows the same factor.
		Assert.Contains("toolkit held open 0.3 s (open True): bullet time True, time scale 0.040, fixed step 0.0008, siren pitch 0.040", s);
		Assert.Contains("toolkit closed: bullet time False, time scale 1.000, siren pitch 1.000", s);
		Assert.Contains("seen True, alarm True", s);
		Assert.Contains("music after alarm: 1_Alarm_1, playing True, volume 1.00", s);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void WeatherIsChosenBySeedFromTheLevelsPool()
	{
		var seen = new HashSet<WeatherSystem>();
		// Tries seeds until two give different weathers. Each pick must be None or come from level
		// 2's pool, and building again with the same seed must repeat it.
		foreach (string seed in "abcdefghijklmnop".Select(c => c.ToString()))
		{
			WeatherManager weather = Build(2, seed).weather;
			WeatherSystem first = weather.weatherSystem;
			Assert.True(first == WeatherSystem.None || weather.WeatherPools[2].PotentialWeathers.Contains(first));
			Assert.Equal(first, Build(2, seed).weather.weatherSystem);
			seen.Add(first);
			if (seen.Count > 1) break;
		}
		Assert.True(seen.Count > 1);

		WeatherManager fog = Build(3, "heist").weather;
		// A pool holding only Fog, with a zero threshold, makes ChooseWeather pick fog and attach
		// a Fog clone under the main camera.
		fog.WeatherPools[3] = new WeatherPool { PotentialWeathers = new List<WeatherSystem> { WeatherSystem.Fog }, DoWeatherIfOver = 0f };
		fog.ChooseWeather();
		Assert.Equal(WeatherSystem.Fog, fog.weatherSystem);
		Assert.NotNull(Camera.main.transform.Find("Fog(Clone)"));
	}

	[Fact]
	public void WindIsQuietInsideThroughTheJoinedPlayer()
	{
		WorldJob.World w = Build(1, "heist");
		w.weather.WeatherPools[1] = new WeatherPool { PotentialWeathers = new List<WeatherSystem> { WeatherSystem.Wind }, DoWeatherIfOver = 0f };
		w.weather.ChooseWeather();
		AudioSource wind = Camera.main.GetComponentsInChildren<AudioSource>().Last(a => a.name == "Wind(Clone)");
		Vector3 landed = w.player.transform.position;
		// Moves the player two cells in and one cell up from each room's lower-left corner, in
		// collider-size units, until the inside check reports inside.
		foreach (DRoom room in w.map.GetRooms())
		{
			SpawnJob.Put(w.player, new Vector3((room.left + 2) * w.map.GetColliderSize(), (room.bottom + 1) * w.map.GetColliderSize(), 0.4f));
			PlayerLoop.Seconds(0.5f);
			if (w.player.insideOutside.Inside) break;
		}
		// Two more seconds let the wind settle: below 0.01 inside, and above 0.99 once the player
		// stands twelve units left of the landing spot, outside.
		PlayerLoop.Seconds(2f);
		Assert.True(w.player.insideOutside.Inside);
		Assert.True(wind.volume < 0.01f);
		SpawnJob.Put(w.player, landed + new Vector3(-12f, 0f, 0f));
		PlayerLoop.Seconds(2f);
		Assert.False(w.player.insideOutside.Inside);
		Assert.True(wind.volume > 0.99f);
	}

	[Fact]
	public void AGuardSeeingThePlayerSwitchesTheCalmMusicToTheAlarm()
	{
		Scene.Begin(TestData.Folder());
		SolviLiaCharacterController p = WorldJob.Landed(4, "heist");
		MusicManager music = p.mapo.alarmManager.musicManager;
		// Level 4 starts on its calm clip and must switch to its alarm clip when a guard sees the
		// player, then play it at full volume a second later.
		Assert.Equal("4_Calm_1", music.musicPlayer.clip.name);
		WorldJob.Spotted(p);
		Assert.True(p.mapo.alarmManager.AlarmOn);
		Assert.Equal("4_Alarm_1", music.musicPlayer.clip.name);
		PlayerLoop.Seconds(1f);
		Assert.True(music.musicPlayer.isPlaying);
		Assert.Equal(1f, music.musicPlayer.volume, 3);
	}

	[Fact]
	public void ScanlinesScrollOnceInUnscaledTime()
	{
		RawImageTextureScroll scroll = Build(0, "heist").scroll;
		PlayerLoop.Seconds(1f);
		// Each second adds 0.1, even at time scale 0. A total of 0.2, not more, shows the scroll
		// runs on unscaled time and moves once per frame.
		Assert.Equal(0.1f, scroll.theRawImage.uvRect.y, 2);
		Time.timeScale = 0f;
		PlayerLoop.Seconds(1f);
		Time.timeScale = 1f;
		Assert.Equal(0.2f, scroll.theRawImage.uvRect.y, 2);
	}

	[Fact]
	public void SkyThingIsRaisedByItsStartOffsetOnly()
	{
		SkyThing sky = Build(0, "heist").skyThing;
		PlayerLoop.Frame();
		// After one frame the sky object sits 30 to 40 units up in local space, from its start
		// offset alone.
		Assert.InRange(sky.transform.localPosition.y, 30f, 40f);
	}

	[Fact]
	public void DripsStayOnDrainpipeBottomsAndFollowTheRain()
	{
		WorldJob.World w = Build(1, "heist");
		PlayerLoop.Frames(2);
		TieParticlesToRain[] drips = Object.FindObjectsOfType<TieParticlesToRain>();
		Assert.NotEmpty(drips);
		// Each drainpipe gets exactly one drip emitter, drawn with the pipe's bottom sprite, and
		// emission follows the rain on the next frame.
		Assert.Equal(Object.FindObjectsOfType<Drainpipe>().Length, drips.Length);
		Assert.All(drips, d => Assert.Equal("drainpipe_bottom_1", d.theSprite.CurrentSprite.name));
		w.rain.StartRaining();
		PlayerLoop.Frame();
		Assert.All(drips, d => Assert.True(d.GetComponent<ParticleSystem>().enableEmission));
		w.rain.StopRaining();
		PlayerLoop.Frame();
		Assert.All(drips, d => Assert.False(d.GetComponent<ParticleSystem>().enableEmission));
	}

	[Fact]
	public void MirroredFanKeepsFacingWhileItTurns()
	{
		SimpleRotate fan = Build(0, "heist").rotate;
		PlayerLoop.Seconds(0.5f);
		// The mirroring y rotation of 180 must hold while z turns, and half a second in z reads
		// between 40 and 46 degrees.
		Assert.Equal(180f, fan.transform.localEulerAngles.y, 1);
		Assert.InRange(fan.transform.localEulerAngles.z, 40f, 46f);
	}

	[Fact]
	public void BigBenChimesTheComingHour()
	{
		BigBen ben = Build(1, "heist").bigBen;
		// The private now field is set to 14:59:44 by reflection before the BB coroutine starts,
		// so the coming hour is 15.
		typeof(BigBen).GetField("now", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(ben, new System.DateTime(2026, 1, 1, 14, 59, 44));
		ben.StartCoroutine("BB");
		Assert.Equal(0.5f, ben.audio.volume);
		var chimes = new HashSet<AudioObject>();
		// Sixty half-second steps cover 30 s, past the hour. Chimes are gathered in a set so that
		// a chime seen across several steps counts once, and three are expected.
		for (int i = 0; i < 60; i++)
		{
			PlayerLoop.Seconds(0.5f);
			chimes.UnionWith(Object.FindObjectsOfType<AudioObject>().Where(a => a.audioID == "BigBenChime"));
		}
		Assert.Equal(3, chimes.Count);
	}
}
