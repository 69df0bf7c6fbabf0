/*
 * Drives the pause and main menu. Setup receives shared services from the instantiating object and
 * trims the top-level button list for the current scene. Toggle shows or hides the menu by pausing
 * through PauseManager, switching the top menu and fading the canvas group. On the title screen
 * the menu joins PlayerData's post-load list, and PostLoad drops the first button when save data
 * says there is nothing to continue. While open, joystick button 1 closes the menu unless the
 * top-level menu reports it is in use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
	private	SystemData systemData;
	private	EventSystem eventSystem;
	public PlayerData playerData;
	public BasicMenu TopLevelMenu;
	private bool isDisplayed;
	
	public List<BasicMenu> allMenus;
	
	public CanvasGroup ourCanvasGroup;
	public Color normalColour;
	public Color highlightedColour;
	public Color pressedColour;
	private PauseManager pauseManager;
	
	
	private InstantiateMainMenu mainMenuInstantiater;
	
	
	// For the title screen use
	public Text ReturnToTitleText;
	public Text LevelSeed;
	
	private bool inUse;
	
	public bool CanToggleOff = true;

	public void Setup(SystemData s, EventSystem e, PlayerData p, PauseManager pm, InstantiateMainMenu m)
	{
		systemData = s;
		eventSystem = e;
		playerData = p;
		pauseManager = pm;
		mainMenuInstantiater = m;
		
		// Every Destroy indexes the original button layout before any removal. RemoveAt then runs
		// from the highest index down so lower indexes stay valid; removing 2 first would shift
		// the original 6 to 5.
		if (Application.loadedLevelName == "TitleScreen") 
		{
			Destroy (TopLevelMenu.buttons[2].gameObject);
			Destroy (TopLevelMenu.buttons[3].gameObject);
			Destroy (TopLevelMenu.buttons[6].gameObject);
			
			TopLevelMenu.buttons.RemoveAt(6);
			TopLevelMenu.buttons.RemoveAt(3);
			TopLevelMenu.buttons.RemoveAt(2);
			
			
			playerData.ToTellPostLoad.Add(this.gameObject);
			playerData.Load();
		}
		
		if (Application.loadedLevelName == "Hub_01") 
		{
			Destroy (TopLevelMenu.buttons[0].gameObject);
			Destroy (TopLevelMenu.buttons[1].gameObject);
			Destroy (TopLevelMenu.buttons[3].gameObject);
			TopLevelMenu.buttons.RemoveAt(3);
			TopLevelMenu.buttons.RemoveAt(1);
			TopLevelMenu.buttons.RemoveAt(0);
		}
		
		
		if (Application.loadedLevelName == "Map_01") 
		{
			Destroy (TopLevelMenu.buttons[0].gameObject);
			Destroy (TopLevelMenu.buttons[1].gameObject);
			// Button 3 goes only when a level starter exists and has not yet spawned the player,
			// and the same test guards its RemoveAt below.
			if (mainMenuInstantiater.levelStarter != null && mainMenuInstantiater.levelStarter.spawnedPlayer == false) 
			{
				Destroy (TopLevelMenu.buttons[3].gameObject);
			}
			Destroy (TopLevelMenu.buttons[5].gameObject);
			
			
			TopLevelMenu.buttons.RemoveAt(5);
			if (mainMenuInstantiater.levelStarter != null && mainMenuInstantiater.levelStarter.spawnedPlayer == false) 
			{
				TopLevelMenu.buttons.RemoveAt(3);
			}
			TopLevelMenu.buttons.RemoveAt(1);
			TopLevelMenu.buttons.RemoveAt(0);
		}
		
		
		if (Application.loadedLevelName == "Hub_01")
		{
			ReturnToTitleText.text = "> RETURN TO TITLE SCREEN?";
		}
		
		
		
		
		Canvas.ForceUpdateCanvases();
	}
	
	public void PostLoad()
	{
		Debug.Log ("PlayerData postload");
		// On the title screen index 0 is still the original first button, because only 2, 3 and 6
		// were removed there.
		if (playerData.ShowContinueGameOnTitle == false)
		{
			Destroy (TopLevelMenu.buttons[0].gameObject);
			TopLevelMenu.buttons.RemoveAt(0);
		}
	}

	void Update()
	{
		if (playerData != null && playerData.GetIsShowBuild())
		{
			return;
		}
		
		if (!inUse) return;
		
		// inUse and isDisplayed are only ever set together in Toggle, so this toggle always closes
		// an open menu.
		if (Input.GetKeyDown(KeyCode.Joystick1Button1) && !TopLevelMenu.inUse)
		{
			Toggle (!isDisplayed);
			mainMenuInstantiater.Toggle(false);
			
			AudioController.Play("UIClear", this.transform);
		}
	}
	
	public SystemData GetSystemData()
	{
		return systemData;
	}
	public EventSystem GetEventSystem()
	{
		return eventSystem;
	}
	

	
	public void ForceOpen()
	{
		Toggle(true);
	}
	
	public void ForceClose()
	{
		Toggle(false);
		mainMenuInstantiater.DestroyMainMenu();
	}
	
	/// <summary>
	/// If closing is blocked by CanToggleOff, nothing changes, including pause state. Closing
	/// deactivates every submenu and resets its selection to the first entry, and opening
	/// reactivates their game objects.
	/// </summary>
	private void Toggle(bool on)
	{
		if (!on && !CanToggleOff) return;
		
		inUse = on;
		
		if (pauseManager != null)
		{
			pauseManager.Pause(on);
		}
		
		TopLevelMenu.MakeMenuActive(on);
		
		isDisplayed = on;
		ourCanvasGroup.alpha = (float)(on ? 1 : 0);
		
		
		if (!isDisplayed) 
		{
			foreach (BasicMenu menu in allMenus)
			{
				menu.MakeMenuActive(false);
				menu.SetPosInList(0);
			}
		}
		else
		{
			foreach (BasicMenu menu in allMenus)
			{
				menu.gameObject.SetActive(true);
			}
		}
		
	}
}
