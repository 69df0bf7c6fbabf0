/*
 * The level exit. Setup must supply the scoresheet manager before EnterExit runs. EnterExit
 * freezes the activator's input and movement, hides it, starts the widescreen effect and shows a
 * successful-heist scoresheet, unless one is already showing.
 */
using UnityEngine;

public class Exit : MonoBehaviour {
	
	ScoresheetManager scoresheetManager;
	
	// Use this for initialization
	public void Setup(ScoresheetManager s) {
		scoresheetManager = s;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void EnterExit(GameObject activator) {
		if (scoresheetManager.scoresheetShowing) return;
		
		SolviLiaCharacterController ac = activator.GetComponent<SolviLiaCharacterController>();
		ac.ShouldProcessCharacterInput = false;
		ac.ShouldProcessCharacterMovement = false;

		activator.GetComponent<Visibility>().SetVisibility(false);
		
		GameObject.Find("WideScreen").GetComponent<WideScreen>().DoWideScreen(true);
		
		scoresheetManager.Show(HeistOutcome.Successful);
	}
}
