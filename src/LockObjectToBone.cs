using UnityEngine;
using Spine;


public class LockObjectToBone : MonoBehaviour {
	public SkeletonAnimation theAnimation;
	public string BoneName;						// Name of the object we are parenting to
	private Bone theBone;						// Derived from the BoneName, this the actual bone structure of the 2d bone

	void Start ()
	{
		theBone = theAnimation.skeleton.FindBone(BoneName);
	}
	
	void Update () 
	{
		// Spine version of altering positions
		float mult = 1;
		if(theAnimation.transform.localScale.x < 0)
		{
			mult = -1;
		}
		transform.position = theAnimation.transform.position + new Vector3(theBone.worldX * mult, theBone.worldY, 0);
		transform.localRotation = Quaternion.Euler (new Vector3(0,0,theBone.rotation));

	}
}
