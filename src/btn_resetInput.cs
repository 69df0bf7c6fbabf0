using UnityEngine;

public class btn_resetInput : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void DoClick()
	{
		cInput.ResetInputs();
	}
}
