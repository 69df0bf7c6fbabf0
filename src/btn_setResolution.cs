/*
 * Lets the player step through Screen.resolutions with left and right while this entry is
 * selected, and applies the choice on click. Windowed or full screen comes from the linked
 * full-screen option, and the result is written to systemData.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class btn_setResolution : MonoBehaviour 
{
	public BasicMenu		ourMenu;
	public string 			identifier;
	public List<string>		resList;
	public Resolution[]		resolutions;
	int						option;
	public Text				ourText;
	
	public 	btn_setOption	FullScreenOption;
	
	// Use this for initialization
	void Start () 
	{
		resolutions = Screen.resolutions;
		
		resList = new List<string>();
		for (int i = 0; i < resolutions.Length; ++i)
		{
			resList.Add(resolutions[i].width + " x " + resolutions[i].height);
			
			// Preselects the entry matching the current resolution; with no match option stays 0,
			// and with several the last one wins.
			if (resolutions[i].width == Screen.currentResolution.width)
			{
				if (resolutions[i].height == Screen.currentResolution.height)
				{
					option = i;
				}
			}
		}
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		if (ourMenu.buttons[ourMenu.GetPosInList()].gameObject != gameObject) return;
		
		if (cInput.GetButtonDown("Left") || cInput.GetButtonDown("MenuLeft"))
		{
			option--;
		}
		if (cInput.GetButtonDown("Right") || cInput.GetButtonDown("MenuRight"))
		{
			option++;
		}
		
		if (option < 0) option = 0;
		if (option > resList.Count-1) option = resList.Count-1;
		
		ourText.text = resList[option];
	}
	
	public void OnClick()
	{
		bool fullscreen = true;
		// Option 1 of the full-screen setting means windowed; any other value keeps full screen.
		if (FullScreenOption.GetOption() == 1) fullscreen = false;
		
		Screen.SetResolution(resolutions[option].width, resolutions[option].height, fullscreen);
		
		ourMenu.systemData.SetInt("ResolutionWidth", resolutions[option].width);
		ourMenu.systemData.SetInt("ResolutionHeight", resolutions[option].height);
		ourMenu.systemData.SetInt("Fullscreen", fullscreen ? 1 : 0);
	}
}
