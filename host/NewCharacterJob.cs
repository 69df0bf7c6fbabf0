// Job newcharacter: two new employees made by NameGenerator and CharacterGenerator, saved by PlayerData, loaded back and put on the player's skeleton.
using System.Linq;
using UnityEngine;

public static class NewCharacterJob
{
	/// <summary>
	/// The part names shared by Describe and Shown. Both print them in this order, so the profile's
	/// parts and the skeleton's slots can be read side by side, part for part.
	/// </summary>
	public static readonly string[] Parts = { "Head", "Torso", "Hair", "Appendage_Face", "Nose", "Goggles", "Scarf" };

	/// <summary>
	/// Each call makes a new GameObject with its own PlayerData. Run calls it again after
	/// Scene.Begin so that profile holds only what Load reads back from the data folder.
	/// </summary>
	public static PlayerData Profile() { return new GameObject("_PlayerData").AddComponent<PlayerData>(); }

	public static CharacterGenerator Setup()
	{
		// The generator gets a fresh profile and its own NameGenerator. NewEmployee reads both
		// through these two fields, so they must be set before it runs.
		CharacterGenerator generator = Scene.Add<CharacterGenerator>("CharacterGenerator");
		generator.playerData = Profile();
		generator.nameGenerator = Scene.Add<NameGenerator>("NameGenerator");
		return generator;
	}

	public static void NewEmployee(CharacterGenerator generator)
	{
		// The name is generated first, and nameGenerator.isFemale is read only after
		// GenerateNewCharacter has run. The gender stored is therefore the flag as that call left
		// it.
		generator.playerData.SetCharacterName(generator.nameGenerator.GenerateNewCharacter());
		generator.playerData.SetCharacterGender(generator.nameGenerator.isFemale);
		generator.SetupNewCharacter();
	}

	public static string Describe(PlayerData p)
	{
		return p.GetCharacterName() + " | " + (p.IsCharacterFemale() ? "female" : "male") + ", " + (p.IsCharacterDarkSkinned() ? "dark" : "light")
			+ " skin, appendage " + p.GetAppendageType() + " | " + string.Join(", ", Parts.Select(k => k + "=" + p.GetCharacterPart(k)));
	}

	public static PlayerGFXsetup Dress()
	{
		PlayerGFXsetup gfx = Scene.Add<PlayerGFXsetup>("Player");
		gfx.anim = Scene.Add<SkeletonAnimation>("Body", gfx.transform);
		PlayerLoop.Frame();
		return gfx;
	}

	public static string Shown(PlayerGFXsetup gfx)
	{
		// Each slot prints as its attachment's name, or "none" without one, with " (hidden)" added
		// when its alpha a is 0.
		return string.Join(", ", Parts.Select(k => gfx.anim.skeleton.FindSlot(k)).Select(s => (s.attachment == null ? "none" : s.attachment.Name) + (s.a == 0 ? " (hidden)" : "")));
	}

	public static void Run(Options o)
	{
		// Folds the seed text into Random.seed: start at 17, then h * 31 + c for each character.
		// For "ab" that is (17*31+97)*31+98 = 19442. Long texts wrap around int without error,
		// since C# arithmetic is unchecked here.
		Random.seed = o.Seed.Aggregate(17, (h, c) => h * 31 + c);
		CharacterGenerator generator = Setup();
		PlayerLoop.Frame();
		generator.playerData.Load();
		// Both employees are written into the same profile, so the second replaces the first. Only
		// the second can be what Load finds later.
		for (int i = 1; i <= 2; i++)
		{
			NewEmployee(generator);
			Scene.Out.WriteLine("employee " + i + ": " + Describe(generator.playerData));
		}
		// Resets the engine state but keeps the data folder. The profile made next starts empty
		// and shows only what was saved to disk.
		Scene.Begin(o.Data);
		PlayerData loaded = Profile();
		loaded.Load();
		Scene.Out.WriteLine("loaded back: " + Describe(loaded));
		Scene.Out.WriteLine("upgrades: " + string.Join(", ", loaded.Upgrades.Select(u => u.Key + " " + u.Value)));
		Scene.Out.WriteLine("on the skeleton: " + Shown(Dress()));
		Scene.Out.WriteLine("saved in " + System.IO.Path.Combine(Application.persistentDataPath, "SwindleData.txt"));
	}
}
