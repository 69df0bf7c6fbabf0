/*
 * Cycles a saved integer setting through a list of labels while this button is the selected entry
 * of an active menu, and saves on each left or right press.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class btn_setOption : MonoBehaviour 
{
	public BasicMenu		ourMenu;
	public string 			identifier;
	public List<string>		options;
	int						option;
	public Text				ourText;
	
	// Use this for initialization
	void Start () 
	{
		option = ourMenu.systemData.GetInt(identifier);
		
		// A stored -1 is read as unset and mapped to the first option.
		if (option == -1)  option = 0;
		
		ourText.text = options[option];
	}
	
	public int GetOption()
	{
		return option;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (ourMenu.buttons[ourMenu.GetPosInList()].gameObject != gameObject) return;
		
		if (!ourMenu.inUse) return;
		
		bool changed = false;
		
		if (cInput.GetButtonDown("Left") || Input.GetKeyDown(KeyCode.LeftArrow) || cInput.GetButtonDown("MenuLeft"))
		{
			option--;
			changed = true;
			AudioController.Play("UIMove", transform.position);
		}
		if (cInput.GetButtonDown("Right") || Input.GetKeyDown(KeyCode.RightArrow) || cInput.GetButtonDown("MenuRight"))
		{
			option++;
			changed = true;
			AudioController.Play("UIMove", transform.position);
		}
		
		// Clamped to the list, yet a left press at option 0 still saves 0 and plays the sound;
		// pressing left and right together leaves the value unchanged.
		if (option < 0) option = 0;
		if (option > options.Count - 1) option = options.Count - 1;
		
		ourText.text = options[option];
		
		if (changed)
		{
			ourMenu.systemData.SetInt(identifier, option);
			ourMenu.systemData.Save();
		}
	}
}
