/*
 * Describes an upgradeable item: display text, a thumbnail, a prerequisite skill name and level,
 * and an ordered list of levels that each carry a name, description, cost and icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class Item : MonoBehaviour
{
    [System.Serializable]
    public class ItemLevel
    {
        public string levelName = "";
        public string levelDescription;
        public float cost;
        public Sprite iconThumbnail;
    }
    public string dataName = "";
    public string itemName;

    public string itemDescription;

    public Sprite itemThumbnail;

    public List<ItemLevel> itemLevels = new List<ItemLevel>();

    public string prerequisiteSkill = "";
    public int prerequisiteSkillLevel;

    /// <summary>
    /// Finds the entry by reference; a level that is not in the list also yields 0.
    /// </summary>
    public int GetLevel(ItemLevel level)
    {
        int i = 0;
        foreach (ItemLevel l in itemLevels)
        {
            if (l == level)
            {
                return i;
            }
            i++;
        }

        return 0;
    }

}
