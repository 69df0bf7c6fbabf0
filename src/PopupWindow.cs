/*
 * Modal dialog with a title, a message, an optional icon and one or two buttons, each with an
 * optional callback. Show fills it in, remembers the current selection and focuses the first
 * button. Either button runs its callback, then Hide clears the callbacks and restores the
 * remembered selection. Update keeps the window Button interactable only while the dialog is
 * active, and plays a move sound on left or right input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Action = System.Action;
using System;

public class PopupWindow : MonoBehaviour {
	
	public bool isActive;
	
	public Button window;
	
	public Text Title;
	public Text Message;
	public Image Icon;
	public GameObject IconParent;
	
	public Button Button1;
	public Button Button2;
	
	public Text Button1Text;
	public Text Button2Text;
	
	public Action Button1Callback;
	public Action Button2Callback;
	
	private Vector3 buttonPosBothShowing;
	private Vector3 buttonPosOneShowing;


	private GameObject lastSelected;

	// Use this for initialization
	void Start () {
		// This is the layout position of Button1 when both buttons show. The single-button
		// position keeps y and z but sets x to 0, which centres Button1.
		buttonPosBothShowing = Button1.transform.localPosition;
		buttonPosOneShowing = new Vector3(0, buttonPosBothShowing.y, buttonPosBothShowing.z);
	}
	
	// Update is called once per frame
	void Update () {
		if (isActive) {
			window.interactable = true;
			
			if (cInput.GetButtonDown("Left") || cInput.GetButtonDown("Right")) {
				AudioController.Play("UIMove", transform.position, null);
			}
		} else {
			window.interactable = false;
		}
	}
	
	public void Show(string title, string message, Sprite icon, string button1Text, Action button1Callback, string button2Text = null, Action button2Callback = null) {		
		isActive = true;
		
		// Saved before focus moves to Button1 so that Hide can give focus back.
		lastSelected = EventSystem.current.currentSelectedGameObject;
		
		Title.text = title;
		Message.text = message;
		
		if (icon != null) {
			IconParent.SetActive(true);
			Icon.sprite = icon;
			Icon.SetNativeSize();
		} else {
			IconParent.SetActive(false);
		}
		
		// Null or empty text hides the button instead of showing an empty one.
		if (!string.IsNullOrEmpty(button1Text)) {
			Button1.gameObject.SetActive(true);
			Button1Text.text = button1Text;
			Button1Callback = button1Callback;
		} else {
			Button1.gameObject.SetActive(false);
		}
		
		if (!string.IsNullOrEmpty(button2Text)) {
			Button2.gameObject.SetActive(true);			
			Button2Text.text = button2Text;
			Button2Callback = button2Callback;
			// Button1 is placed again on every Show because an earlier one-button call may have
			// centred it.
			Button1.transform.localPosition = buttonPosBothShowing;
		} else {
			Button2.gameObject.SetActive(false);
			Button1.transform.localPosition = buttonPosOneShowing;
		}
		
		EventSystem.current.SetSelectedGameObject(Button1.gameObject);
	}
	
	public void Hide() {
		isActive = false;
		
		Button1Callback = null;
		Button2Callback = null;
		
		EventSystem.current.SetSelectedGameObject(lastSelected);
		lastSelected = null;
	}
	
	/// <summary>
	/// The callback runs before Hide clears it. Hide then returns focus to the element selected
	/// when Show was called.
	/// </summary>
	public void OnButton1 () {
		if (Button1Callback != null) {
			Button1Callback();
		}
		
		Hide();
	}
	
	public void OnButton2 () {
		if (Button2Callback != null) {
			Button2Callback();
		}
		
		Hide();
	}
}
