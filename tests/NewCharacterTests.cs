/*
 * Tests of character creation and the saved player profile: name generation, saving a new employee
 * and loading it into a fresh scene, and what ResetData and missing save keys leave behind. Values
 * are saved, then a second Scene.Begin on the same folder loads them back through
 * NewCharacterJob.Profile.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class NewCharacterTests
{
	[Fact]
	public void NameGeneratorNamesAfterItsStartHasRun()
	{
		Scene.Begin(TestData.Folder());
		NameGenerator names = Scene.Add<NameGenerator>("NameGenerator");
		// One frame is run before GenerateNewCharacter is called, so the generator's Start has
		// already run.
		PlayerLoop.Frame();
		string first = names.GenerateNewCharacter();
		Assert.Contains(" ", first);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void NewEmployeeIsSavedLoadsBackAndDressesTheSkeleton()
	{
		string dir = TestData.Folder();
		Scene.Begin(dir);
		CharacterGenerator generator = NewCharacterJob.Setup();
		PlayerLoop.Frame();
		// New employees are generated until at least one part starts with "BLANK", so the
		// hidden-part display is always exercised; the loop has no other limit.
		do NewCharacterJob.NewEmployee(generator);
		while (!NewCharacterJob.Parts.Any(k => generator.playerData.GetCharacterPart(k).StartsWith("BLANK")));
		string made = NewCharacterJob.Describe(generator.playerData);
		string[] parts = NewCharacterJob.Parts.Select(k => generator.playerData.GetCharacterPart(k)).ToArray();

		Scene.Begin(dir);
		PlayerData loaded = NewCharacterJob.Profile();
		loaded.Load();
		Assert.Equal(made, NewCharacterJob.Describe(loaded));
		// A loaded profile holds 32 upgrades.
		Assert.Equal(32, loaded.Upgrades.Count);
		// A part "BLANKHat" is expected to show as "Hat (hidden)": the first five characters are
		// dropped and " (hidden)" appended; other parts show unchanged.
		string shown = string.Join(", ", parts.Select(p => p.StartsWith("BLANK") ? p.Substring(5) + " (hidden)" : p));
		Assert.Equal(shown, NewCharacterJob.Shown(NewCharacterJob.Dress()));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void SaveDoesNothingOutsideTheBuildGameType()
	{
		Scene.Begin(TestData.Folder());
		CharacterGenerator generator = NewCharacterJob.Setup();
		generator.playerData.gameType = GameType.DailyChallenge;
		PlayerLoop.Frame();
		NewCharacterJob.NewEmployee(generator);
		// With gameType DailyChallenge no SwindleData.txt is written.
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "SwindleData.txt")));
	}

	[Fact]
	public void ResetDataKeepsBankAndNameOnlyForCharacterOnly()
	{
		Scene.Begin(TestData.Folder());
		PlayerData p = NewCharacterJob.Profile();
		p.Load();
		p.AddToBank(1234);
		p.SetCharacterName("Ada Byron");
		p.AddToDaysRemaining(-40);
		p.Save();
		// ResetData(true) keeps bank 1234 and the name but resets days to 100; ResetData(false)
		// then zeroes the bank and restores the default name.
		p.ResetData(true);
		Assert.Equal(1234, p.GetBankCount());
		Assert.Equal("Ada Byron", p.GetCharacterName());
		Assert.Equal(100, p.GetDaysRemaining());
		p.ResetData(false);
		Assert.Equal(0, p.GetBankCount());
		Assert.Equal("Henry Beresford", p.GetCharacterName());
	}

	[Fact]
	public void MissingKeysLoadTheirDefaults()
	{
		string dir = TestData.Folder();
		Scene.Begin(dir);
		PlayerData p = NewCharacterJob.Profile();
		p.Load();
		p.AddToBank(50);
		p.SetCharacterName("Ada Byron");
		p.SetUpgradeLevel("Stealth", 1);
		p.Save();
		// Only the CharacterName and Upgrades tags are deleted, so the bank of 50 loads back while
		// those two fall to their defaults.
		ES2.Delete("SwindleData.txt?tag=CharacterName");
		ES2.Delete("SwindleData.txt?tag=Upgrades");

		Scene.Begin(dir);
		PlayerData loaded = NewCharacterJob.Profile();
		loaded.Load();
		Assert.Equal(50, loaded.GetBankCount());
		Assert.Equal("Henry Beresford", loaded.GetCharacterName());
		Assert.Equal(0, loaded.GetUpgradeLevel("Stealth"));
		Assert.Equal(32, loaded.Upgrades.Count);
	}
}
