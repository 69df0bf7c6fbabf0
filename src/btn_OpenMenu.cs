using UnityEngine;

public class btn_OpenMenu : MonoBehaviour 
{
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
		menuToOpen.MakeMenuActive(true);
		menuToClose.MakeMenuActive(false);
	}
}
