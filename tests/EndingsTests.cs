/*
 * Plays the endings: the full endings run printed to a captured writer, Escape skipping the
 * switch-on scene and the credits, the final report's best record, rank and achievements, credit
 * timing, the stolen teleporter's boost, and the failed ending. Each test starts a fresh scene
 * from a test data folder, and most finish by requiring PlayerLoop.exceptions to be empty.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndingsTests
{
	[Fact]
	public void EndingsJobPlaysEachEndingToTheLevelItAsksFor()
	{
		string data = TestData.Folder();
		Scene.Begin(data);
		var output = new StringWriter();
		// The run writes to Scene.Out, which is captured here so its text can be searched;
		// Console.Out is restored before the asserts.
		Scene.Out = output;
		EndingsJob.Run(new Options("endings", "--data", data, "--heists", "92", "--deaths", "3"));
		Scene.Out = System.Console.Out;
		string text = output.ToString();
		Assert.Contains("> GAME OVER.\nlevel asked: Credits", text);
		Assert.Contains("> Total Heists: 92 [NEW BEST]", text);
		Assert.Contains("achievements: TheHardWay, StolenTime\nsaved: best total days 92", text);
		Assert.Contains("level asked: TitleScreen", text);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void EscapeSkipsTheSwitchOnSceneAndTheCredits()
	{
		Scene.Begin(TestData.Folder());
		AISwitchOnScene on = EndingsJob.SetupSwitchOn();
		PlayerLoop.Seconds(3f);
		Scene.Press(KeyCode.Escape);
		Assert.Equal(new[] { "Credits" }, Scene.LevelsAsked);
		Assert.Equal("", on.theText.text);

		Scene.Begin(TestData.Folder());
		EndingsJob.SetupCredits(16f);
		PlayerLoop.Seconds(2f);
		Scene.Press(KeyCode.Escape);
		Assert.Equal(new[] { "TitleScreen" }, Scene.LevelsAsked);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void FinalReportKeepsTheFewestHeistsAsTheBestRecord()
	{
		string data = TestData.Folder();
		// The three runs share one folder, so the best carries over: 90 sets it, 120 is worse and
		// leaves 90, and 80 beats it. After Space, the level asked for is Credits and the heist
		// total is back to 0.
		foreach ((int heists, bool newBest, int best) in new[] { (90, true, 90), (120, false, 90), (80, true, 80) })
		{
			Scene.Begin(data);
			FinalReport r = EndingsJob.SetupFinalReport(heists, 0, 1);
			Assert.Equal(newBest, EndingsJob.TypeFinalReport(r).Contains("[NEW BEST]"));
			Scene.Press(KeyCode.Space);
			Assert.Equal(new[] { "Credits" }, Scene.LevelsAsked);
			Assert.Equal(best, r.playerData.BestTotalDays);
			Assert.Equal(0, r.playerData.GetTotalHeists());
		}
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Theory]
	[InlineData(92, 3, 0, "A+", "TheHardWay, StolenTime")]
	[InlineData(150, 40, 2, "B", "")]
	[InlineData(260, 0, 1, "D-", "SpringHeeledJack")]
	public void FinalReportRankAndAchievementsFollowTheRun(int heists, int deaths, int teleporter, string rank, string achievements)
	{
		Scene.Begin(TestData.Folder());
		FinalReport r = EndingsJob.SetupFinalReport(heists, deaths, teleporter);
		Assert.EndsWith("> FINAL RANK: " + rank, EndingsJob.TypeFinalReport(r));
		Assert.Equal(achievements, EndingsJob.Achieved());
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void CreditsWaitForTheMusicBeforeTheTitle()
	{
		Scene.Begin(TestData.Folder());
		CreditsSpawner c = EndingsJob.SetupCredits(40f);
		PlayerLoop.Seconds(30f);
		CreditsLabel[] labels = c.parentCanvas.GetComponentsInChildren<CreditsLabel>();
		// At 30 of the 40 seconds, only the first and fourth of the five labels have the special
		// colour, the last label is above y 250, and no level has been asked for yet.
		Assert.Equal(new[] { true, false, false, true, false }, labels.Select(l => l.bg.color == c.specialColour));
		Assert.True(labels.Last().transform.localPosition.y > 250f);
		Assert.Empty(Scene.LevelsAsked);
		Assert.True(Scene.RunUntil(() => Scene.LevelsAsked.Count > 0, 15f));
		Assert.Equal(new[] { "TitleScreen" }, Scene.LevelsAsked);
		// TitleScreen must come within 15 more seconds, but not before 42 seconds of game time.
		Assert.True(Time.time >= 42f);
	}

	[Fact]
	public void StolenTeleporterDropsItsBoostOnlyNearTheAirship()
	{
		Scene.Begin(TestData.Folder());
		stolenBasiliskTeleporter t = EndingsJob.SetupStolenTeleporter(600f);
		ParticleSystem boost = t.boostFX;
		PlayerLoop.Seconds(1f);
		Assert.True(t != null && boost.enableEmission && boost.transform.parent == t.transform);
		Assert.True(Scene.RunUntil(() => t == null, 5f));
		Assert.False(boost.enableEmission);
		Assert.Null(boost.transform.parent);
		// Once the teleporter is gone, its boost stays in the scene, unparented, not emitting and
		// left of x 270.
		Assert.True(boost.transform.position.x < 270f);
	}

	[Fact]
	public void FailedEndingBlinksAndFadesWithoutLeaving()
	{
		Scene.Begin(TestData.Folder());
		FailAIScene fail = EndingsJob.SetupFail();
		Assert.True(Scene.RunUntil(() => fail.blackoutCanvas.alpha > 0.999f, 30f));
		// Over 60 frames the text's last character is only ever '_' or '■', and both appear.
		var ends = Enumerable.Range(0, 60).Select(i => { PlayerLoop.Frame(); return fail.theText.text.Last(); }).Distinct().OrderBy(ch => ch);
		Assert.Equal(new[] { '_', '■' }, ends);
		Assert.StartsWith("> The Devil's Basilisk has been activated_\n> GAME OVER", fail.theText.text);
		Assert.True(fail.NeeNaws.All(a => a.volume < 0.05f));
		Assert.Empty(Scene.LevelsAsked);
		Assert.Empty(PlayerLoop.exceptions);
	}
}
