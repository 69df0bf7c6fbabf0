using UnityEngine;

public class btn_QuitGame : MonoBehaviour 
{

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
		PlayerData playerData = GameObject.FindObjectOfType<PlayerData>();
		playerData.Save();
		
		Application.Quit();
	}
}
