using UnityEngine;

public class btn_saveOnClick : MonoBehaviour 
{
	public SystemData systemData;
	
	// Use this for initialization
	void Start () 
	{
		if (systemData == null)
		{
			systemData = GameObject.FindObjectOfType<SystemData>();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void OnClick()
	{
		systemData.Save();
	}
}
