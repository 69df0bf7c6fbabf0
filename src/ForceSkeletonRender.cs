/*
 * Every member body is empty, so adding this component has no effect at runtime.
 */
using UnityEngine;

public class ForceSkeletonRender : MonoBehaviour
{
	public ForceSkeletonRender()
	{

	}

    // Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
