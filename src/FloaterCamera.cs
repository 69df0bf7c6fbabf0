/*
 * Turns the floater's Spine "Camera" bone to the angle its vision cone is looking at, every frame
 * after FloaterFOV has set it.
 */
using UnityEngine;
using Spine;

public class FloaterCamera : MonoBehaviour
{
    public FloaterFOV fov;
    public SkeletonAnimation anim;
    private Bone theCamera;

    // Use this for initialization
    void Start()
    {
        theCamera = anim.skeleton.FindBone("Camera");
    }

    void LateUpdate()
    {
        // LateUpdate runs after every Update in the frame, so it picks up this frame's
        // LookingAngle.
        theCamera.rotation = fov.LookingAngle;
    }
}
