/*
 * Creates and removes the main menu in response to the Pause button. Toggle builds the menu from
 * mainMenuPrefab under parentCanvas when it opens and destroys it when it closes, keeping
 * isMenuOpen and playerData.isMainMenuOpen in step. Pause presses are dropped while another UI has
 * focus or opening is blocked. On the title screen the menu cannot be closed, and its top level
 * stays inactive until unlockTopLevelMenu enables it after 5 seconds when OpenMenuOnStart is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class InstantiateMainMenu : MonoBehaviour {
	public MainMenu mainMenuPrefab;
	public SystemData systemData;
	public EventSystem eventSystem;
	public PlayerData playerData;
	public Canvas parentCanvas;
	
	public Vector3 position;
	
	public bool OpenMenuOnStart = false;
	
	private bool isMenuOpen;
	
	private MainMenu theMainMenu;
	
	public PauseManager pauseManager;
	public HubManager hubManager;
	public ScoresheetManager scoresheetManager;
	public LevelStarter levelStarter;

	private bool OpeningBlocked;
	public DTileMap tileMap;

	// Use this for initialization
	void Start () {
		if ( OpenMenuOnStart ) {
			Toggle(true);
			StartCoroutine("unlockTopLevelMenu");
		}
		
	}
	IEnumerator unlockTopLevelMenu() {
		yield return new WaitForSeconds(5);
		theMainMenu.TopLevelMenu.inUse = true;
	}
	public void SetOpeningBlocked(bool on) {
		OpeningBlocked = on;
	}
	// Update is called once per frame
	void Update () {
		
		if ( cInput.GetButtonDown("Pause") )
		{
			if ( SkillUIManager.Instance != null
			    && SkillUIManager.Instance.IsMenuInFocus )
			{
				return;
			}
			
			
			if ( hubManager != null && hubManager.GetIsUIOpen() ) { return; }
			if ( scoresheetManager != null && scoresheetManager.scoresheetShowing ) { return; }
			if ( OpeningBlocked ) { return; }
			// pauseManager.Pause(true) is called on every accepted press, whether the menu is
			// opening or closing.
			if( pauseManager != null ){
				pauseManager.Pause(true);
			}
			Toggle (!isMenuOpen);
		}
	}

	public bool GetMenuOpenState() {
		return isMenuOpen;
	}
	
	public void DestroyMainMenu() {
		systemData.Save();
		Destroy(theMainMenu.gameObject);
		isMenuOpen = false;
	}
	public void Toggle(bool on) {
		isMenuOpen = on;
		playerData.isMainMenuOpen = on;
		if ( on ) {
			// After closing destroys the menu, Unity's null check treats it as null, so the next
			// opening builds a fresh one.
			if ( theMainMenu == null ) {
				theMainMenu = Instantiate(mainMenuPrefab,position, Quaternion.identity) as MainMenu;
				theMainMenu.transform.SetParent(parentCanvas.transform, false);
				theMainMenu.Setup(systemData,eventSystem,playerData,pauseManager,this);
				
				theMainMenu.transform.localPosition = new Vector3(0f,0f,-1f);
				theMainMenu.transform.localScale = new Vector3(0.5f,0.5f,1f);
				theMainMenu.ForceOpen();

				Canvas.ForceUpdateCanvases();

				if( Application.loadedLevelName == "TitleScreen" ){
					theMainMenu.CanToggleOff = false;
					theMainMenu.TopLevelMenu.inUse = false;
				}
			}
		} else {
			if( theMainMenu.CanToggleOff )
			{
				systemData.Save();
				theMainMenu.ForceClose();
				Destroy (theMainMenu.gameObject);
			}
			else
			{
				// A menu that cannot be toggled off stays open, so both flags are set back to
				// true.
				isMenuOpen = true;
				playerData.isMainMenuOpen = true;
			}
		}
	}
	
}
