/*
 * Assigns the skeleton's skin named TheSkin to the skeleton once in Start.
 */
using UnityEngine;

public class SetBodySkin : MonoBehaviour {
	
	public SkeletonAnimation ourAnimation;
	public string TheSkin;
	
	void Start () 
	{
		ourAnimation.skeleton.SetSkin(TheSkin);
	}

	void Update () 
	{
	
	}
}
