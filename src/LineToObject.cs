using UnityEngine;

public class LineToObject : MonoBehaviour {
	private Transform ourTarget;
	
	private LineRenderer lineRenderer;
	
	// Use this for initialization
	void Start () {
		Debug.Log("Line to object");
		lineRenderer = GetComponent<LineRenderer>();

		lineRenderer.SetPosition(0, transform.position);
	}
	
	// Update is called once per frame
	void Update () {
		if ( ourTarget != null ) {
			lineRenderer.SetPosition(1, ourTarget.position);
		}
	}
	
	public void SetTarget(Transform t) {
		ourTarget = t;
	}
}
