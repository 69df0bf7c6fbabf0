/*
 * Hacks security stations, computers, the Basilisk and a radar array in heist buildings, and
 * checks gold pickup and the HUD haul text. Player begins a scene, sets up a level with a given
 * hack skill, turns off baddy placement and lands the player. Tests move the player beside an
 * object with HackJob.Beside and hold the hack through HackJob.Hack, whose returned log ends in
 * "hacked True" or "hacked False". Results are read from the alarm manager, the player's data and
 * the on-screen labels gathered by Labels. Other tests build a station or a radar array by hand,
 * or run the whole hack job with its console output captured.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HackTests
{
	/// <summary>
	/// Level and skill go straight into HackJob.Setup, together with fixed values for the rest of
	/// its arguments.
	/// </summary>
	static SolviLiaCharacterController Player(int level, int skill)
	{
		Scene.Begin(TestData.Folder());
		MapObjectSpawner mapo = HackJob.Setup(level, "heist", 20, skill, 3, 1);
		mapo.baddyPlacementManager.DontPlaceBaddies = true; // no guard of this building (it differs per process) walks into a hack
		return HackJob.Land(mapo);
	}

	/// <summary>
	/// Joins the text of every label in the scene with commas, so an equality check against
	/// "LOCKED" passes only if that is the single label.
	/// </summary>
	static string Labels() { return string.Join(",", Object.FindObjectsOfType<BasicUILabel>().Select(l => l.theText.text)); }

	[Fact]
	public void HoldingActionHacksAStationOffThenItsComputerIntoTheHaul()
	{
		SolviLiaCharacterController p = Player(4, 3);
		// The computer with the fewest influencing stations is chosen. When it has none,
		// DefaultIfEmpty puts one station from the scene in their place, so a station is hacked
		// before the computer either way.
		Computer c = Object.FindObjectsOfType<Computer>().OrderBy(x => x.InfluencingSecStations.Count).First();
		SecurityStation[] stations = c.InfluencingSecStations.DefaultIfEmpty(Object.FindObjectOfType<SecurityStation>()).ToArray();
		foreach (SecurityStation s in stations)
		{
			HackJob.Beside(p, s);
			Assert.EndsWith("hacked True", HackJob.Hack(p, s.hackComponent, 10f));
			Assert.True(s.beenHacked);
			// A hacked station's light must turn to this green.
			Assert.Equal(new Color(0.4f, 1f, 0.5f, 1f), s.ourLight.color);
		}
		// The alarm manager's count of hacked stations must equal the number just hacked.
		Assert.Equal(stations.Length, p.mapo.alarmManager.HackedSecStations);
		int worth = c.GetWorth();
		HackJob.Beside(p, c);
		// The computer's whole worth must then move into the player's gold and leave the computer
		// at zero.
		Assert.Contains("highlight 'hack(computer)'", HackJob.Hack(p, c.hackComponent, 10f));
		Assert.Equal(worth, p.playerData.GetGoldCount());
		Assert.Equal(0, c.GetWorth());
		Assert.Contains("+£" + worth, Labels());
		// The hack aptitude bonus is a quarter of the worth in integer division, so a computer
		// worth 250 gives 62.
		Assert.Equal(worth / 4, p.objectInteraction.GetHackAptitudeBonus());
		Assert.False(p.mapo.alarmManager.IsAlarmOn());
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TheBasiliskIsLockedUntilEveryStationIsOffThenItsHackTakesIt()
	{
		SolviLiaCharacterController p = Player(5, 3);
		Basilisk b = Object.FindObjectOfType<Basilisk>();
		SecurityStation[] stations = Object.FindObjectsOfType<SecurityStation>();
		// Every station except the first is hacked, so the Basilisk must still show LOCKED and
		// stay out of the player's hands.
		foreach (SecurityStation s in stations.Skip(1))
		{
			HackJob.Beside(p, s);
			HackJob.Hack(p, s.hackComponent, 10f);
		}
		HackJob.Beside(p, b);
		HackJob.Hack(p, b.ourHackComponent, 10f);
		Assert.Equal("LOCKED", Labels());
		Assert.False(p.mapo.alarmManager.HasBasiliskInPosession);
		HackJob.Beside(p, stations[0]);
		HackJob.Hack(p, stations[0].hackComponent, 10f);
		Assert.True(p.mapo.alarmManager.AllSecStationsDisabled);
		// Once the last station is off, the lock sprite is hidden. Two seconds later the Basilisk
		// hack must succeed.
		Assert.False(b.Locked_1.renderer.enabled);
		PlayerLoop.Seconds(2f);
		HackJob.Beside(p, b);
		Assert.EndsWith("hacked True", HackJob.Hack(p, b.ourHackComponent, 10f));
		Assert.True(p.mapo.alarmManager.HasBasiliskInPosession);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void WithoutTheHackSkillAComputerIsLockedAndWhileTheAlarmIsOnItDrains()
	{
		SolviLiaCharacterController p = Player(4, 0);
		Computer c = Object.FindObjectsOfType<Computer>().First();
		int worth = c.GetWorth();
		HackJob.Beside(p, c);
		// Without the skill, half a second of hacking returns exactly "hacked False" and shows
		// LOCKED.
		Assert.Equal("hacked False", HackJob.Hack(p, c.hackComponent, 0.5f));
		Assert.Equal("LOCKED", Labels());
		p.mapo.alarmManager.AlarmOn = true;
		PlayerLoop.Seconds(1f);
		// After one second with the alarm on, the computer must have lost between 25 and 245 of
		// its worth, and none of it may reach the player.
		Assert.InRange(worth - c.GetWorth(), 5 * 5, 49 * 5);
		Assert.Equal(0, p.playerData.GetGoldCount());
	}

	[Fact]
	public void AHackedRadarArrayTurnsGrey()
	{
		SolviLiaCharacterController p = Player(1, 3);
		p.mapo.alarmManager.HackSystem();
		// The radar array is put together by hand: a sprite to recolour, Health, a trigger
		// collider, and a hackable object on the InteractiveObject layer. It is placed one unit
		// right of and two units above a gold pile.
		RadarArray r = Scene.Add<RadarArray>("RadarArray");
		r.gameObject.AddComponent<tk2dSprite>();
		r.gameObject.AddComponent<Health>();
		r.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		r.gameObject.AddComponent<HackableObject>().gameObject.layer = LayerMask.NameToLayer("InteractiveObject");
		r.transform.position = Object.FindObjectOfType<Gold>().transform.position + new Vector3(1f, 2f, 0f);
		HackJob.Beside(p, r);
		Assert.EndsWith("hacked True", HackJob.Hack(p, r.GetComponent<HackableObject>(), 10f));
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), r.GetComponent<tk2dSprite>().color);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void OutsideMap01AHackedStationStillTurnsOff()
	{
		Scene.Begin(TestData.Folder());
		// A station and an alarm manager are built by hand on Tutorial player data, with every
		// component the station reads assigned directly.
		PlayerData data = HubJob.Data("Tutorial");
		Goggles goggles = Scene.Add<Goggles>("Player");
		goggles.anim = goggles.gameObject.AddComponent<SkeletonAnimation>();
		goggles.ourHealth = goggles.gameObject.AddComponent<Health>();
		SecurityStation s = Scene.Add<SecurityStation>("SecurityStation");
		s.gameObject.AddComponent<AudioSource>();
		s.ourHealth = s.gameObject.AddComponent<Health>();
		s.hackComponent = s.gameObject.AddComponent<HackableObject>();
		s.ourAnim = s.monitorsAnim = s.gameObject.AddComponent<SkeletonAnimation>();
		s.ourLight = s.gameObject.AddComponent<Light>();
		s.ourTile = Scene.Add<Tile>("Tile");
		AlarmManager alarm = Scene.Add<AlarmManager>("_AlarmManager");
		alarm.playerData = data;
		alarm.Setup();
		// One frame runs before Hacked is called directly on the hack component.
		PlayerLoop.Frame();
		s.hackComponent.Hacked();
		Assert.Equal(new Color(0.4f, 1f, 0.5f, 1f), s.ourLight.color);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void GoldIsPickedUpIntoTheHaulAndShownOnTheHud()
	{
		SolviLiaCharacterController p = Player(1, 1);
		ActivePrograms ap = p.playerData.activePrograms;
		Gold[] gold = Object.FindObjectsOfType<Gold>().Where(g => !g.pickedUp).ToArray();
		int cash = p.mapo.goldLabelSystem.GetCashAvailable();
		p.transform.position = gold[0].transform.position;
		PlayerLoop.Frames(3);
		Assert.True(gold[0].pickedUp);
		Assert.Equal(gold[0].GetWorth(), p.playerData.GetGoldCount());
		Assert.Equal("+£" + gold[0].GetWorth(), Labels());
		// Picking up gold lowers the cash still available on the level by that gold's worth.
		Assert.Equal(cash - gold[0].GetWorth(), p.mapo.goldLabelSystem.GetCashAvailable());
		// After the HUD refresh, the haul line shows the gold picked up and the tool line shows
		// NONE.
		LootJob.Hud(ap);
		Assert.Equal("> HAUL: £" + gold[0].GetWorth(), ap.HaulText.text);
		Assert.Equal("> TOOL: NONE", ap.ToolText.text);
		Assert.StartsWith("<color=#ffffffff>> Current Property: " + ap.thisAddress.GetFullAddress(), ap.bugInfo.text);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void GoldTouchedByAPlayerTaggedPartWithoutTheToolkitIsPickedUpAndGuardsTakeItDuringTheAlarm()
	{
		SolviLiaCharacterController p = Player(1, 1);
		Gold[] gold = Object.FindObjectsOfType<Gold>().Where(g => !g.pickedUp).ToArray();
		// A separate object tagged Player, carrying only a collider and a kinematic rigidbody,
		// touches the first gold. Unity needs a rigidbody on one side of a contact to report
		// triggers.
		BoxCollider part = Scene.Add<BoxCollider>("PlayerPart");
		part.tag = "Player";
		part.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		part.transform.position = gold[0].transform.position;
		PlayerLoop.Frames(3);
		Assert.Equal("+£" + gold[0].GetWorth(), Labels());
		p.mapo.alarmManager.AlarmOn = true;
		// While the alarm is on, a body with Health touches the second gold. That gold is picked
		// up, but the player's gold still equals only the first gold's worth.
		Health guard = Scene.Add<Health>("Guard");
		guard.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		guard.gameObject.AddComponent<BoxCollider>();
		guard.transform.position = gold[1].transform.position;
		PlayerLoop.Frames(3);
		Assert.True(gold[1].pickedUp);
		Assert.Equal(gold[0].GetWorth(), p.playerData.GetGoldCount());
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AtLevel0WithNoStationTheJobHacksTheComputerAndSaysSo()
	{
		string data = TestData.Folder();
		Scene.Begin(data);
		var output = new System.IO.StringWriter();
		// Scene.Out is sent to a string writer for the run and put back to the console afterwards,
		// so the job's report can be searched.
		Scene.Out = output;
		HackJob.Run(new Options("hack", "--level", "0", "--data", data));
		Scene.Out = System.Console.Out;
		Assert.Contains("no security station in this building", output.ToString());
		Assert.Matches("computer at .*hacked True", output.ToString());
		Assert.Empty(PlayerLoop.exceptions);
	}
}
