/*
 * Turret camera that sweeps until its line of sight finds the player, then aims and shoots. Start
 * leaves it inactive, and Activate(true) runs a timed sequence before LateUpdate does anything.
 * LateUpdate patrols or tracks, then passes the core bone angle to SecurityCameraFOV, which calls
 * SetTarget when it spots a visible player. While tracking, the line narrows and reddens, and
 * Shoot fires once it is thin enough.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SecurityCamera : MonoBehaviour {

	public SecurityCameraFOV fov;
	private Transform target;
	public SkeletonAnimation anim;
	
	private Spine.Bone Core;
	private Spine.Bone Cog;
	private Spine.Bone Cog2;

	public float force;

	public LayerMask mask;

	private float rotationSpeed;
	
	private bool isActive;

	private float EndWidth = 1f;

	public float OurAngle;

	public Light gunLight;

	private float targetDropoutCount;

	public Color initialStartColour;
	public Color initialEndColour;
	
	private Quaternion desiredRot;

	void Start()
	{
		Core = anim.skeleton.FindBone("Core");
		Cog = anim.skeleton.FindBone("Cog");
		Cog2 = anim.skeleton.FindBone("Cog2");

		// Integer overload: a whole speed from 25 to 69 degrees per second.
		rotationSpeed = Random.Range(25, 70);
		Activate(false);
	}

	void LateUpdate()
	{
		if (!isActive)
		{
			return; 
		}

		if (target == null)
		{
			Patrol();
		}
		else
		{
			GotTarget();
		}

		OurAngle = Core.rotation;
		fov.AngleFOV(Core.rotation+90f);
	}

	public void SetTarget(Transform t)
	{
		target = t;
		targetDropoutCount = 2f;
	}

	public void RemoveTarget()
	{
		target=null;
	}

	private void GotTarget()
	{
		// rotate to look at target
		
		Quaternion Lookrot = Quaternion.LookRotation((transform.position -(target.position+new Vector3(0, 2f, 0))), Vector3.forward);
		Lookrot.x = 0f;
		Lookrot.y = 0f;
		desiredRot = Quaternion.Slerp(desiredRot, Lookrot, Time.deltaTime*8f);

		Core.rotation = desiredRot.eulerAngles.z +90f;

		// hacky should really be a special fov ray... 
		targetDropoutCount -= 1f*Time.deltaTime;
		// Dropout expires 2 s after the FOV last called SetTarget, or at once if the line to the
		// target is blocked.
		if (Physics.Linecast(transform.position, target.position+new Vector3(0, 2f, 0), mask))
		{
			targetDropoutCount=0f;
		}

		if (targetDropoutCount <= 0f)
		{	
			fov.lineRenderer.SetColors(initialStartColour, initialEndColour);
			
			EndWidth = 1f;
			fov.lineRenderer.SetWidth(1f, EndWidth);
			// Clears the target; the narrowing below still runs this frame.
			SetTarget(null);
		}

		// Easing 5% a frame, the width falls from 1 to 0.1 in about 45 frames, then Shoot starts
		// unless one is already running.
		EndWidth = Mathf.Lerp(EndWidth, 0f, 0.05f);
		fov.lineRenderer.SetWidth(1f, EndWidth);
		fov.lineRenderer.SetColors(new Color(1,0,0,1), new Color(1,0,0,0));
		
		if (EndWidth <= 0.1f && !shooting)
		{	
			StartCoroutine("Shoot");
		}



	}

	private void Patrol()
	{
		fov.lineRenderer.SetColors(initialStartColour, initialEndColour);
		
		// patrol
		Core.rotation += rotationSpeed * Time.deltaTime;

		Cog.rotation += rotationSpeed * Time.deltaTime;
		Cog2.rotation -= (rotationSpeed/2) * Time.deltaTime;
	}


	private bool shooting=false;
	private void KillTarget()
	{
		// killedTarget is never cleared, so only the first shot does damage.
		if (killedTarget)
		{
			return;
		}

		if (target == null)
		{
			return;
		}
		
		target.GetComponent<Health>().DoHit(100f, transform, null, force);
		killedTarget=true;
	}

	private IEnumerator returnToPatrol()
	{
		yield return new WaitForSeconds(1f);
		target = null;
	}

	public void Activate(bool on)
	{
		if (on)
		{
			StartCoroutine("ActivateActual");
		}
		else
		{
			isActive = false;
			fov.SwitchOn(false);
		}
	}

	private IEnumerator ActivateActual()
	{
		yield return new WaitForSeconds(Random.Range(0.9f, 1.1f));
		anim.state.SetAnimation(0, "Activate", false);
		yield return new WaitForSeconds(Random.Range(0.9f, 1.1f));
		
		fov.SwitchOn(true);
		yield return new WaitForSeconds(Random.Range(0.9f, 1.1f));

		isActive = true;
	}

	private bool killedTarget=false;
	/// <summary>
	/// The shooting flag stops overlapping shots; the hit lands 0.3 s after the shot animation
	/// starts.
	/// </summary>
	private IEnumerator Shoot()
	{

		shooting = true;

		anim.state.SetAnimation(0, "Shoot", false);
		yield return new WaitForSeconds(0.1f);
		AudioController.Play("ShotgunBlast", transform.position, null);
		
		gunLight.enabled = true;
		yield return new WaitForSeconds(0.2f);
		gunLight.enabled = false;
		KillTarget();
		shooting = false;
	}
}
