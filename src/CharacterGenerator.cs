/*
 * Rolls a random player appearance and saves it. SetupNewCharacter picks the dark-skinned flag
 * with even odds, then draws a number for each part from a pool chosen by that flag and
 * nameGenerator.isFemale, and stores each through SetPart. The flag and face appendage number are
 * saved to PlayerData too, then Save runs. nameGenerator.isFemale must be set first, since every
 * lookup reads it.
 */
using UnityEngine;

public class CharacterGenerator : MonoBehaviour {

	public PlayerData playerData;
	public NameGenerator nameGenerator;

	private bool isDarkSkinned;
	
	
	public void SetupNewCharacter() {
		isDarkSkinned = false;
		// The float overload of Random.Range includes both ends, so values up to and including 0.5
		// set the flag.
		if(Random.Range(0f,1f) <= 0.5f) {
			isDarkSkinned = true;
		}
		SetPart( "Head", GetHead(isDarkSkinned, nameGenerator.isFemale ) );
		SetPart( "Torso", GetTorso(isDarkSkinned, nameGenerator.isFemale ) );
		SetPart( "Hair", GetHair(isDarkSkinned, nameGenerator.isFemale ) );
		// Kept in a local because the same number is both the part and the saved appendage type.
		int appendageFace = GetAppendageFace(isDarkSkinned, nameGenerator.isFemale );
		SetPart( "Appendage_Face", appendageFace );
		// Random.Range with integers excludes the upper bound, so noses are 1 to 3 and goggles 1
		// to 2.
		SetPart( "Nose", nameGenerator.isFemale ? Random.Range(1,4) : Random.Range(1,4) );
		SetPart( "Goggles", nameGenerator.isFemale ? Random.Range(1,3) : Random.Range(1,3) );
		SetPart( "Scarf", GetScarf(isDarkSkinned, nameGenerator.isFemale ) );
		
		// Saved only after every part is set, and Save then persists them together.
		playerData.SetCharacterDarkSkinned( isDarkSkinned );
		playerData.SetAppendageType( appendageFace );
		playerData.Save();
	}

	
	/// <summary>
	/// Builds the stored name from part, sex and number, e.g. Nose 2 for a male gives Nose_Male_2;
	/// a number of 0 gives a blank variant numbered 1, such as BLANKHair_Female_1.
	/// </summary>
	void SetPart( string partName, int partNumber ) {
		if( partNumber == 0 ) {
			playerData.SetCharacterPart( partName, "BLANK" + partName + "_" + (nameGenerator.isFemale ? "Female_" : "Male_") + 1 );
		} else {
			playerData.SetCharacterPart( partName, partName + "_" + (nameGenerator.isFemale ? "Female_" : "Male_") + partNumber.ToString() );
		}
	}
	
	/// <summary>
	/// Picks uniformly from one of four arrays chosen by the two flags; each array must be
	/// non-empty.
	/// </summary>
	int GetFromPool( bool darkSkinned, bool isFemale, int[] Male, int[] MaleDark, int[] Female, int[] FemaleDark ) {
		if( !darkSkinned ) {
			if( !isFemale ) {
				return Male[ Random.Range( 0, Male.Length ) ];
			} else {
				return Female[ Random.Range( 0, Female.Length ) ];
			}
		} else {
			if( !isFemale ) {
				return MaleDark[ Random.Range( 0, MaleDark.Length ) ];
			} else {
				return FemaleDark[ Random.Range( 0, FemaleDark.Length ) ];
			}
		}
	}
	
	int GetHead( bool darkSkinned, bool isFemale ) {
		int[] normalMaleIDs = new int[] { 1, 2, 5, 6, 7, 10 };
		int[] darkMaleIDs = new int[] { 3, 4, 8, 9, 11 };
		int[] normalFemaleIDs = new int[] { 1, 3, 4, 10, 11, 12, 14 };
		int[] darkFemaleIDs = new int[] { 2, 5, 6, 7, 8, 9, 13 };
		return GetFromPool( darkSkinned, isFemale, normalMaleIDs, darkMaleIDs, normalFemaleIDs, darkFemaleIDs );
	}
	
	int GetHair( bool darkSkinned, bool isFemale ) {
		// A 0 in these pools selects the blank variant in SetPart.
		int[] normalMaleIDs = new int[] { 0,  1,  2,  3,  4,  6,  8, 11, 12, 13, 14, 16, 17, 18, 19, 20, 21, 22, 23, 25, 26, 27, 28, 29, 
											30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 44, 45, 46, 47, 48, 49, 51, 52, 53, 54, 55, 56};
		int[] darkMaleIDs = new int[] { 0,  4,  5,  8,  9, 10, 11, 12, 13, 14, 17, 19, 20, 22, 23, 24, 25, 26, 28, 29, 30, 31, 32, 33, 34, 35, 
											37, 40, 41, 42, 45, 46, 47, 48, 51, 52, 53, 54, 55, 56 };
		int[] normalFemaleIDs = new int[] { 1,  2,  5,  7,  8,  9, 10, 11, 12, 13, 14, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 30, 
											32, 33, 34, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59 };
		int[] darkFemaleIDs = new int[] { 0,  3,  4,  5,  6,  9, 11, 12, 13, 15, 16, 17, 20, 21, 22, 23, 24, 27, 28, 29, 30, 31, 32, 33, 34, 35, 
											36, 38, 39, 40, 41, 42, 43, 44, 46, 47, 48, 49, 51, 52, 53, 54, 55, 56, 57, 58, 59 };
		return GetFromPool( darkSkinned, isFemale, normalMaleIDs, darkMaleIDs, normalFemaleIDs, darkFemaleIDs );
	}
	
	int GetAppendageFace( bool darkSkinned, bool isFemale ) {
		int[] normalMaleIDs = new int[] { 0,  1,  2,  4,  5,  6,  7,  8,  9, 10, 11, 12, 14, 15, 16, 17, 18, 19, 20, 21, 22, 25, 
											26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40 };
		int[] darkMaleIDs = new int[] { 0,  3,  4,  6,  7,  8,  9, 10, 12, 13, 15, 16, 17, 19, 20, 21, 22, 26, 27, 28, 29, 30, 31, 33, 34, 35, 
											36, 37, 38, 39, 40 };
		int[] normalFemaleIDs = new int[] { 0,  1,  2,  3,  4,  5,  6,  7,  8,  9, 10, 12, 13, 15, 16 };
		int[] darkFemaleIDs = new int[] { 0,  1,  3,  4,  5,  6,  7,  8,  9, 10, 12, 13, 15, 16 };
		return GetFromPool( darkSkinned, isFemale, normalMaleIDs, darkMaleIDs, normalFemaleIDs, darkFemaleIDs );
	}
	
	int GetScarf( bool darkSkinned, bool isFemale ) {
		int[] normalMaleIDs = new int[] { 1, 2, 3, 4, 5, 6 };
		// The dark pools share the normal arrays, so the scarf ignores the dark-skinned flag.
		int[] darkMaleIDs = normalMaleIDs;
		int[] normalFemaleIDs = new int[] { 1, 2, 3, 4, 5, 6, 11 };
		int[] darkFemaleIDs = normalFemaleIDs;
		return GetFromPool( darkSkinned, isFemale, normalMaleIDs, darkMaleIDs, normalFemaleIDs, darkFemaleIDs );
	}
	
	int GetTorso( bool darkSkinned, bool isFemale ) {
		int[] normalMaleIDs = new int[] { 1, 2, 3, 4, 6, 7, 8, 9 };
		int[] darkMaleIDs = new int[] { 1, 2, 3, 5, 6, 7, 8, 9 };
		int[] normalFemaleIDs = new int[] { 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
		int[] darkFemaleIDs = new int[] { 1, 2, 3, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
		return GetFromPool( darkSkinned, isFemale, normalMaleIDs, darkMaleIDs, normalFemaleIDs, darkFemaleIDs );
	}
	
}
