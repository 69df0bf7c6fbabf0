/*
 * Assigns a newly constructed skin named TheSkin to the skeleton once in Start.
 */
using UnityEngine;

public class SetBodySkin : MonoBehaviour {
	
	public SkeletonAnimation ourAnimation;
	public string TheSkin;
	
	void Start () 
	{
		Spine.Skin skin = new Spine.Skin(TheSkin);
		ourAnimation.skeleton.SetSkin(skin);
	}

	void Update () 
	{
	
	}
}
