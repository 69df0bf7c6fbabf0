using UnityEngine;

public class btn_LoadLevel : MonoBehaviour 
{
	public	string	LevelToLoad = string.Empty;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void OnClick()
	{
		Application.LoadLevel(LevelToLoad);
	}
}
