/*
 * Every frame, shows the binding of the action named after the parent object, reading slot 2 for
 * gamepad and slot 1 otherwise, and relabels raw button and axis names.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_changeInput : MonoBehaviour 
{
	public Text ourText;
	public bool isGamepad;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		string t = cInput.GetText(transform.parent.gameObject.name, isGamepad ? 2 : 1);
		// Tests run in order on the suffix; once t becomes a label such as A, no later test
		// matches. Each trigger has two axis spellings mapped.
		if (t.EndsWith("Button0")) t = "A";
		if (t.EndsWith("Button1")) t = "B";
		if (t.EndsWith("Button2")) t = "X";
		if (t.EndsWith("Button3")) t = "Y";
		if (t.EndsWith("Button4")) t = "LB";
		if (t.EndsWith("Button5")) t = "RB";
		if (t.EndsWith("Button6")) t = "Back";
		if (t.EndsWith("Button7")) t = "Start";
		if (t.EndsWith("Button8")) t = "L3";
		if (t.EndsWith("Button9")) t = "R3";
		if (t.EndsWith("Axis3Negative")) t = "Right Trigger";
		if (t.EndsWith("Axis3Positive")) t = "Left Trigger";
		if (t.EndsWith("Axis 3-")) t = "Right Trigger";
		if (t.EndsWith("Axis 3+")) t = "Left Trigger";
		if (t.EndsWith("Axis 10+")) t = "Right Trigger";
		if (t.EndsWith("Axis 9+")) t = "Left Trigger";
		ourText.text = t;
	}
}
