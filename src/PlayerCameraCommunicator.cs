/*
 * Drives the player's camera goal from the player's state. Start creates a CharacterTarget that
 * follows this transform and registers it with CameraManager.Instance. Each Update then rewrites
 * the target's offset, zoom and rotation, in that order. Within each step the first matching case
 * wins and returns, so the branch order sets the priority.
 */
using UnityEngine;

public class PlayerCameraCommunicator : MonoBehaviour 
{
	public SolviLiaCharacterController characterController;
	public Vector3 cameraOffset;
	public PlayerToolkit toolkit;
	public float zoomOnMove;
	public bool updateAngle;
	float storedCameraCoreZoom;
    public CharacterTarget Target;
    public Flashlight flashlight;
	public bool FinishedLevel;
	
	public bool DebugZoom;
	// Use this for initialization
	void Start () 
	{
	    Target = new CharacterTarget();
        Target.Target = transform;
        Target.Character = gameObject;

        if (CameraManager.Instance != null)
        {
            CameraManager.Instance.SetTarget(Target);
        }
        else
        {
            Debug.LogError("MISSING CAMERA MANAGR.");
        }
	}

    float moveAngle;

    float moveRotVel = 1f;
	
	// Update is called once per frame
	void Update () 
	{
		UpdateOffset();
		UpdateZoom();
		UpdateAngle();
	}

	void UpdateOffset()
	{
		if (DebugZoom)
		{
			if (cInput.GetButton("LB"))
			{
				Vector3 vec = Camera.main.transform.position;
				vec.z += 1;
				Camera.main.transform.position = vec;
			}
			if(cInput.GetButton("RB"))
			{
				Vector3 vec = Camera.main.transform.position;
				vec.z -= 1;
				Camera.main.transform.position = vec;
			}
		}

        // Offset priority: an open toolkit centres the camera, the hub level uses a fixed upward
        // offset, and a lit flashlight leads with the stick. Otherwise the camera leads in the
        // facing direction.
        if (toolkit.toolkitOpen)
        {
            Target.Offset = Vector2.zero;
            return;
        }
        if (Application.loadedLevelName == "Hub_01")
        {
            Target.Offset = new Vector2(0f, 4f);
            return;
        }
        
        if (flashlight.GetStatus())
        {
            FlashlightOffsetting();
            return;
        }

        if (Target.MoveSmoothTime != Target.DefaultMoveSmoothTime)
        {
            Target.MoveSmoothTime = Target.DefaultMoveSmoothTime;
        }
        // x is mirrored with facing so the view leads ahead; cameraOffset (6,2) gives (-6,2) when
        // facing left.
        if (characterController.CurrentFacingDirection == CharacterDirection.Right)
        {
            Target.Offset = new Vector3(cameraOffset.x, cameraOffset.y, 0);
        }
        else
        {
            Target.Offset = new Vector3(-cameraOffset.x, cameraOffset.y, 0);
        }
	}

    void FlashlightOffsetting()
    {
        // The stick direction is scaled by the flashlight distance; a full right push at distance
        // 8 shifts the camera 8 units right.
        Target.Offset = new Vector3(characterController.inputControler.MovementStick.x * flashlight.Distance, characterController.inputControler.MovementStick.y * flashlight.Distance);
    }
	
	void UpdateZoom()
	{
		if (Application.loadedLevelName == "Hub_01")
		{
			Target.ZoomTarget = -5f;
			return;
		}
        
		// ZoomSpeed set by the hacking or death branches stays until the other one changes it, so
		// the flashlight, moving and idle cases use whichever speed was set last.
		if (flashlight.GetStatus())
		{
			Target.ZoomTarget = flashlight.Zoom;
		}
		else if (characterController.CharacterState == CharacterState.Hacking)
		{
			Target.ZoomTarget = -25f;
            Target.ZoomSpeed = 5f;
		}
		else if (characterController.playerHealth.isDead)
		{
			Target.ZoomTarget = 30f;
            Target.ZoomSpeed = 2f;
		}
		else if (characterController.CharacterState != CharacterState.Idle)
		{
			Target.ZoomTarget = zoomOnMove;
		}
		else
		{
			Target.ZoomTarget = 0f;
		}
		
		
	}
	
	void UpdateAngle()
	{
		if (!updateAngle)
		{
			return;
		}
		// Idle resets rotation and primes moveAngle at 2, while running eases it toward 0 over
		// about a second. Facing right then uses the negated angle, and in Hub_01 only that
		// facing-right branch sets the rotation.
		switch (characterController.CharacterState)
		{
		case CharacterState.Idle:
            Target.TargetRotation = 0f;
			moveAngle = 2f;
			break;
		case CharacterState.Running:
			moveAngle = Mathf.SmoothDampAngle(moveAngle, 0f, ref moveRotVel, 1f);
			if (Application.loadedLevelName != "Hub_01")
			{
                Target.TargetRotation = moveAngle;
			}
			
			if (characterController.CurrentFacingDirection == CharacterDirection.Right)
			{
                Target.TargetRotation = -moveAngle;
			}
			break;
		}
		
	}
}
