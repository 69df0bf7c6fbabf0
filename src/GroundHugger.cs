/*
 * Tilts a helper transform about z to match the slope under the character, easing it with
 * SmoothDampAngle over targetTime. A short downward raycast turns the ground normal into a signed
 * angle clamped to maxSlopeAngle. No ground sets a target of zero. While jumping the helper eases
 * toward level; while jumping or falling no ground is read. Reset clears the smoothing velocity.
 */
using UnityEngine;

public class GroundHugger : MonoBehaviour {

	public float targetAngle;
	public float angleVelocity;
	
	public Transform helper;
	public SolviLiaCharacterController characterController;
	
	public LayerMask reactTo;
	
	public Rigidbody myRigidbody;
	public Transform myTransform;
	
	public float targetTime = 0.1f;
	
	private int RayCount;
	
	public bool isEnabled = true;
	
	void Start () {
	
	}
	
	void Update () 
	{
		if (!isEnabled)
			return;
		
		if (myRigidbody.isKinematic)
			return;
		
		Vector3 v = helper.eulerAngles;
		
		if (characterController.CharacterState == CharacterState.Jumping)
		{
			v.z = Mathf.SmoothDampAngle(v.z, 0, ref angleVelocity, targetTime);
			helper.eulerAngles = v;
		}
		
		if (characterController.CharacterState == CharacterState.Falling  || characterController.CharacterState == CharacterState.Jumping)
		
		return;
		
		RaycastHit hit;
		float groundDetectDistance = 0.25f;
		
		Vector3 raycastPoint = myTransform.position + new Vector3(0, 0.1f, 0);
		if(Physics.Raycast(raycastPoint, Vector3.down, out hit, 1.4f, reactTo))
		{
			// A hit on this object's own collider leaves the helper unchanged this frame.
			if(hit.collider == collider)
				return;
			
			// Running on a slope for two states in a row with vertical speed above 3 moves the
			// body to the hit height, keeping it on the slope at speed.
			if (characterController.IsOnSlope
			&& characterController.CharacterState == CharacterState.Running 
			&& characterController.PreviousState == CharacterState.Running )
			{
				if (Mathf.Abs(rigidbody.velocity.y) > 3 
				&& characterController.PreviousState != CharacterState.Jumping 
				&& characterController.PreviousState != CharacterState.Falling
				&& characterController.PreviousState != CharacterState.Idle
				&& characterController.PreviousState != CharacterState.Flashlighting)
				{
					transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
				}
			}
			
			// The ray starts 0.1 above the feet, so ground within 0.25 means the feet are at most
			// 0.15 above it. Farther hits keep the previous target angle.
			float distance = Vector3.Distance((raycastPoint), hit.point);
			
			if (distance <= groundDetectDistance)
			{
				Vector3 normal = hit.normal;
				float dot = Vector2.Dot(normal, Vector2.up);
				
				// A normal of (0, 1) gives 0°, and (0.5, 0.866) gives 30°, negated to −30 because
				// x > 0. Angles past maxSlopeAngle read as flat.
				targetAngle = Mathf.Acos(dot) * Mathf.Rad2Deg;
				
				if (normal.x > 0)
					targetAngle = -targetAngle;
				
				if (Mathf.Abs(targetAngle) > characterController.maxSlopeAngle)
					targetAngle = 0;
			}
		}else
		{
			targetAngle = 0;
		}
		
		
		if (targetAngle > characterController.maxSlopeAngle)
			targetAngle = characterController.maxSlopeAngle;
		
		if (targetAngle < -characterController.maxSlopeAngle)
			targetAngle = -characterController.maxSlopeAngle;
		
		v = helper.eulerAngles;
		v.z = Mathf.SmoothDampAngle(v.z, targetAngle, ref angleVelocity, targetTime);
		
		helper.eulerAngles = v;
	}
	
	public void Reset ()
	{
		angleVelocity = 0;
	}
}
