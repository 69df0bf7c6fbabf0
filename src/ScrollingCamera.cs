/*
 * Snaps this object's x and y to Target every frame while keeping its own z; with no target set,
 * it stays where it is.
 */
using UnityEngine;

public class ScrollingCamera : MonoBehaviour 
{
	public Transform Target;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Target == null) return;
		
		transform.position = new Vector3(Target.position.x, Target.position.y, transform.position.z);
	}
	
	public void SetTarget(Transform t)
	{
		Target = t;
	}
}
