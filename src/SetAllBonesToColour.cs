/*
 * At start, tints every slot of the sibling Spine skeleton with ourColour, overwriting each slot's
 * own colour and alpha.
 */
using UnityEngine;
using Spine;
public class SetAllBonesToColour : MonoBehaviour {
    public Color ourColour;
	// Use this for initialization
	void Start () {
        Debug.Log("Set all bones needs attention");
        SkeletonAnimation sk = GetComponent<SkeletonAnimation>();
        foreach (Spine.Slot bone in sk.skeleton.slots)
        {
            bone.r = ourColour.r;
            bone.g = ourColour.g;
            bone.b = ourColour.b;
            bone.a = ourColour.a;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
