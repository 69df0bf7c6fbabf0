/*
 * Each frame, logs presses of first-joystick buttons 4 and 5 as "LB" and "RB" and calls
 * FindSelectableOnLeft on the assigned toggle for either press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillUIPadControls : MonoBehaviour {

    public Toggle toggle;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {

        if (Input.GetKeyDown(KeyCode.Joystick1Button4))
        {
            Debug.Log("LB");
            toggle.FindSelectableOnLeft();
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button5))
        {
            Debug.Log("RB");
            toggle.FindSelectableOnLeft();
        }

	}
}
