/*
 * Once in Start, copies each configured colour's r, g, b and a onto the named slot of the
 * skeleton. Changes made to the list later have no effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetSlotTint : MonoBehaviour
{
    public SkeletonAnimation anim;
    public List<SlotTint> slotTints;

    void Start()
    {
        foreach (SlotTint tint in slotTints)
        {
            Spine.Slot sl = anim.skeleton.FindSlot(tint.slotName);
            sl.r = tint.colour.r;
            sl.g = tint.colour.g;
            sl.b = tint.colour.b;
            sl.a = tint.colour.a;
        }
    }

    void Update()
    {

    }
}

/// <summary>
/// Serializable, so the list can be edited in the Unity inspector as name and colour pairs.
/// </summary>
[System.Serializable]
public class SlotTint
{
    public string slotName;
    public Color colour;
}
