using UnityEngine;
using Spine;


public class FixObjectToBone : MonoBehaviour {
	public SkeletonAnimation theAnimation;
	public string BoneName;		// Name of the object we are parenting to
	private Bone theBone;			// Derived from the BoneName, this the actual bone structure of the 2d bone
	public bool ignoreRotation;
	public Vector3 offset;
	public bool reverse;
	public bool setPerBodyFlip;
	public float Correction = -90; // -90 for swords

	void Start ()
	{
		theBone = theAnimation.skeleton.FindBone(BoneName);
	}
	
	void Update () 
	{
		float mult = 1;
		if(setPerBodyFlip)
		{
			if(theAnimation.transform.localScale.x < 0)
			{
				mult = -1;
			}
		}
		transform.position = offset + new Vector3(theAnimation.transform.position.x + theBone.WorldX * mult, theAnimation.transform.position.y + theBone.WorldY, theAnimation.transform.position.z);
		
		if(!ignoreRotation)
		{


			float reverser = reverse ? -1 : 1;
			if(setPerBodyFlip)
			{
				reverser *= theAnimation.transform.localScale.x < 0 ? 1 : -1;
			}
				
			transform.localEulerAngles = new Vector3(0,0,(theBone.worldRotation + Correction) * reverser);
		}		
	}
}
