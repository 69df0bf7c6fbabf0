/*
 * Drives a vertical list of buttons from keyboard and controller input. Update moves a clamped
 * index, gives the matching button focus in the EventSystem, submits it on Enter or Return, and
 * treats the last button as the back action on Escape. Input is read only while MakeMenuActive has
 * set inUse.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BasicMenu : MonoBehaviour{
	public MainMenu mainMenu;
	public SystemData systemData;

	private int posInList;
	
	private EventSystem eventSystem;
	
	public bool inUse;
	public CanvasGroup ourCanvasGroup;

	public VerticalLayoutGroup verticalGroup;
	
	public List<Button> buttons;
	
	/// <summary>
	/// A submit or MakeMenuActive clears this, and input is then ignored until Return is no longer
	/// held, so one press cannot open or submit twice.
	/// </summary>
	private bool hasSelectBeenLifted = true;
	
	public int GetPosInList() { return posInList; }
	public void SetPosInList(int p) { posInList = p;}
	
	// Use this for initialization
	void Start () {
		systemData = mainMenu.GetSystemData();
		eventSystem = mainMenu.GetEventSystem();
		
		foreach ( Button btn in buttons ) {
			// ColorBlock is a struct, so it is copied, edited and assigned back for the colours to
			// take effect.
			ColorBlock colors = btn.colors;
			colors.normalColor = mainMenu.normalColour;
			colors.highlightedColor = mainMenu.highlightedColour;
			colors.pressedColor = mainMenu.pressedColour;
			btn.colors = colors;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if ( !inUse ) { return; }

		if ( !hasSelectBeenLifted && !Input.GetKeyDown(KeyCode.KeypadEnter) && !Input.GetKey (KeyCode.Return) ) {
			hasSelectBeenLifted = true;
		}

		if ( !hasSelectBeenLifted ) { return; }

		if ( cInput.GetButtonDown("Up") || Input.GetKeyDown(KeyCode.UpArrow) || cInput.GetButtonDown("MenuUp") ) {
			posInList --;
			AudioController.Play("UISelect",transform);
		}
		
		if ( cInput.GetButtonDown("Down") || Input.GetKeyDown(KeyCode.DownArrow) || cInput.GetButtonDown("MenuDown") ) {
			posInList ++;
			AudioController.Play("UISelect",transform);
		}

		if ( posInList >= buttons.Count ) { posInList = buttons.Count -1; }
		if ( posInList < 0 ) { posInList = 0; }
		
		if ( Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return) ) {
			AudioController.Play("UISmallOK",transform);
			buttons[posInList].OnSubmit(null);
			systemData.Save();
			hasSelectBeenLifted = false;
		}

		if ( cInput.GetButtonDown("Escape") ) {
			// The last entry in buttons acts as the back button; Escape does nothing if it has no
			// btn_OpenMenu.
			btn_OpenMenu firstBTN = buttons[buttons.Count-1].GetComponent<btn_OpenMenu>();
			if ( firstBTN != null ) {
				firstBTN.ClickButton();

				btn_saveOnClick saveOnClick = firstBTN.transform.GetComponent<btn_saveOnClick>();
				if ( saveOnClick != null ) {
					saveOnClick.OnClick();
				}

				systemData.Save();
			}
		}
		
		if ( posInList >= buttons.Count ) { posInList = buttons.Count -1; }
		if ( posInList < 0 ) { posInList = 0; }
		
		UpdateButtons();
	}
	
	private void UpdateButtons() {
		for ( int i = 0; i < buttons.Count; ++i ) {
			if ( i == posInList ) {
				eventSystem.SetSelectedGameObject(buttons[i].gameObject);
			}
		}
	}

	public void MakeMenuActive(bool on) {
		inUse = on;
		ourCanvasGroup.alpha = (on) ? 1 : 0;
		hasSelectBeenLifted = false;
	}

	public void OnEnable() {
		if ( verticalGroup != null ) {
			// Shifts the layout up in proportion to the button count, e.g. 3 buttons give
			// 3*-100/1.5 = -200.
			verticalGroup.padding.top = (int)((buttons.Count)*-100/1.5f);
		}
	}
}
