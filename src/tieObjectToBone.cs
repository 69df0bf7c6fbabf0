/*
 * Pins this object to a named Spine bone each frame, at the bone's world offset from the
 * animation's transform plus a fixed offset. Start resolves the bone and defaults both transforms
 * to this object and the animation.
 */
using UnityEngine;

public class tieObjectToBone : MonoBehaviour
{
    public SolviLiaCharacterController characterController;
    public SkeletonAnimation theAnimation;
    public string BoneName;
    Spine.Bone theBone;

    public Transform myTransform;
    public Transform animTransform;
    public Vector3 offset = new Vector3();

	// Use this for initialization
	void Start ()
    {
        theBone = theAnimation.skeleton.FindBone(BoneName);

        if (myTransform == null)
        {
            myTransform = this.transform;
        }

        if (animTransform == null)
        {
            animTransform = theAnimation.transform;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Facing left mirrors the bone's x offset about the animation's position.
        myTransform.position = offset + new Vector3(animTransform.position.x + ((characterController.CurrentFacingDirection == CharacterDirection.Right) ? theBone.WorldX : -theBone.WorldX), animTransform.position.y + theBone.WorldY, animTransform.position.z);
        // The bone angle is shifted by -90 degrees and negated when facing left.
        myTransform.localEulerAngles = new Vector3(0, 0, (theBone.worldRotation - 90) * ((characterController.CurrentFacingDirection == CharacterDirection.Right) ? 1 : -1));
	}
}
