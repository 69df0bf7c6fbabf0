using UnityEngine;

public class TargetManager : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	private GameObject Target;

	public GameObject GetTarget()
	{
		return Target;
	}

	public void SetTarget(GameObject t)
	{
		Target = t;
	}
}
