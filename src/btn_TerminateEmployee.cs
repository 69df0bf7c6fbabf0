using UnityEngine;

public class btn_TerminateEmployee : MonoBehaviour 
{
	public MainMenu mainMenu;
	
	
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
		GameObject.FindObjectOfType<PlayerHealth>().DoTerminate();
		mainMenu.ForceClose();
	}
}
