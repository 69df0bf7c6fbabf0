/*
 * Switches the sprite to the part collection of the player's level and gives it one of that
 * collection's Sidebrick sprites, then rebuilds it.
 */
using UnityEngine;

public class WallSideOverlay : MonoBehaviour {
	
    public tk2dSprite theSprite;

    public void Setup(PlayerData playerData) {       
        string theLevelPartDataFragment;

        // Levels 1 to 5 each have their own collection; any other level, 0 included, uses the
        // house parts.
        switch (playerData.GetLevel())
        {
            case(1):theLevelPartDataFragment = "LevelPartSets/WarehousePartsData"; break;
            case(2):theLevelPartDataFragment = "LevelPartSets/MansionPartsData";  break;
            case(3):theLevelPartDataFragment = "LevelPartSets/CasinoPartsData";  break;
            case(4):theLevelPartDataFragment = "LevelPartSets/MarblePartsData"; break;
            case(5):theLevelPartDataFragment = "LevelPartSets/PolicePartsData"; break;
            default:theLevelPartDataFragment = "LevelPartSets/HousePartsData";  break;
        }

        theSprite.Collection = Resources.Load(theLevelPartDataFragment, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        // The int Random.Range excludes 4, so the sprite is Sidebrick_1, Sidebrick_2 or
        // Sidebrick_3, which every collection above must contain.
        theSprite.SetSprite("Sidebrick_" + Random.Range(1, 4));
        theSprite.ForceBuild();
    }
}
