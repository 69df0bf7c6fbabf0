/*
 * Holds one camera goal and moves the camera toward it every frame. OnStart must run before
 * DoUpdate, because it stores the camera and its transform, and in the base class also its
 * rigidbody; CameraManager calls OnStart when a target becomes active. The subclasses zero
 * CoreZoomLevel, so their ZoomTarget becomes the whole field of view.
 */
using UnityEngine;
using System;

public class CameraTarget
{
    public Transform Target;
    public Vector2 Offset;
    public float TargetRotation;
    public Vector3 TargetPosition;
    public float ZoomTarget;

    float zoomVelocity;
    float rotationVelocity;
    Vector3 positionVelocity;

    protected Camera camera;
    protected Transform myTransform;
    protected Rigidbody myRigidbody;

    public float CoreZoomLevel = 50f;
    public float MoveSpeed = 50f;
    public float ZoomSpeed = 2f;

    public float MoveSmoothTime = 0.5f;
    public float DefaultMoveSmoothTime = 0.3f;

    public virtual void OnStart(Camera camera)
    {
        this.camera = camera;
        myTransform = camera.transform;
        myRigidbody = camera.rigidbody;
    }

    public void DoUpdate()
    {
        Vector3 position = Vector3.zero;
        if (Target != null)
            position = Target.position;
        else
            position = TargetPosition;

        position += (Vector3)Offset;

        // Depth is taken from the rigidbody, so following in x and y never changes the camera's
        // distance.
        position.z = myRigidbody.position.z;

        myTransform.position = Vector3.SmoothDamp(myRigidbody.position, position, ref positionVelocity, MoveSmoothTime);

        // The field of view eases toward ZoomTarget plus CoreZoomLevel over about a second, capped
        // at ZoomSpeed per second. For example, ZoomTarget -25 with a core of 50 aims for 25.
        camera.fieldOfView = Mathf.SmoothDamp(camera.fieldOfView, ZoomTarget + CoreZoomLevel, ref zoomVelocity, 1f, ZoomSpeed);
    }

    public void SnapZoomTo(float z)
    {
        camera.fieldOfView = z;
    }
}

[System.Serializable]
public class CharacterTarget : CameraTarget
{
    public GameObject Character;
}

public class OverrideTarget : CameraTarget
{
    public override void OnStart(Camera camera)
    {
        this.camera = camera;
        myTransform = camera.transform;

        CoreZoomLevel = 0f;
    }
}

public class CutsceneTarget : CameraTarget
{
    public bool IsRunning { get; protected set; }
    public float TimeOnTarget;
    float timer;

    public Vector3 Position
    {
        get
        {
            if (Target != null)
                return Target.position;
            return TargetPosition;
        }
    }

    bool HasArrived;

    public Action OnArrive;
    public Action OnComplete;

    public override void OnStart(Camera camera)
    {
        this.camera = camera;
        myTransform = camera.transform;

        CoreZoomLevel = 0f;

        IsRunning = true;
    }
}
