/*
 * Casts the camera's line of sight at a given angle and draws it with a two-point line renderer,
 * ending at the hit or at full distance; hitting a visible player sets the camera's target.
 */
using UnityEngine;

public class SecurityCameraFOV : MonoBehaviour {

	public LineRenderer lineRenderer;

	private float drawDepth = 0.1f;

	public LayerMask mask;
	public float visionDistance = 10f;

	private Visibility targetVisibility;

	void Start () 
	{
		lineRenderer = GetComponent<LineRenderer>();
	}

	void Update () 
	{
	
	}

	public void AngleFOV(float angle)
	{
		Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		Vector3 direction = Vector3.up;
		direction = rotation * direction;
		
		lineRenderer.SetPosition(0, transform.position + new Vector3(0, 0, drawDepth));
		
		RaycastHit hit;
		// Casting along −direction means angle 0 points straight down.
		if (Physics.Raycast(transform.position, -direction, out hit, visionDistance, mask))
		{
			Vector3 endPoint = new Vector3(hit.point.x, hit.point.y, drawDepth);
			lineRenderer.SetPosition(1, endPoint);
			
			if (hit.collider.gameObject.name.StartsWith("Player"))
			{
				// The Visibility of the first player hit is cached and reused.
				if (targetVisibility == null)
				{
					targetVisibility = hit.transform.GetComponent<Visibility>();
				}
				if (targetVisibility != null)
				{
					if (targetVisibility.GetVisibility())
					{
						theSecCam.SetTarget(hit.transform);
					}
				}
			}
		}
		else
		{
			lineRenderer.SetPosition(1, transform.position + (-direction * visionDistance));
		}
	}
	
	public void SwitchOn(bool on)
	{
		// Fetched again so switching works even before this component's Start has run.
		lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.enabled = on;
	}

	public SecurityCamera theSecCam;

	public bool CanSeePlayer;
}
