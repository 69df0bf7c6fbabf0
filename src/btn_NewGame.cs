using UnityEngine;

public class btn_NewGame : MonoBehaviour 
{
	public MainMenu mainMenu;
	public BasicMenu menuToOpen;
	public BasicMenu menuToClose;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	
	public void ClickButton()
	{
		if (mainMenu.playerData.ShowContinueGameOnTitle)
		{
			menuToOpen.MakeMenuActive(true);
			menuToClose.MakeMenuActive(false);
		}
		else
		{
			Application.LoadLevel("NewGameEstablisher");
		}
	}
}
