/*
 * Points the flashlight up or down while the player holds Up or Down, on a button or on the stick,
 * but only if the "Flashlight" upgrade level is not zero. Holding for countMax seconds turns it
 * on, and while held the character is in the Flashlighting state with a kinematic body. Releasing,
 * pushing the stick sideways past the deadzone, or being in any state other than Idle or
 * Flashlighting calls SwitchOff. SwitchOff resets the counters and moves through FlashlightingEnd,
 * which the next Update turns back into Idle. Distance and Zoom come from the upgrade level and
 * are public for other components to read.
 */
using UnityEngine;

public class Flashlight : MonoBehaviour {
	public SolviLiaCharacterController characterController;
	
	private bool inUse = false;
	public float Distance = 0;
	public float Zoom = 0;
		
	private float pressCount;
	private float pressUpCount;
	/// <summary>
	/// Hold time in seconds before the flashlight turns on. At 60 fps that is about 24 frames of
	/// holding.
	/// </summary>
	private float countMax = 0.4f;
	
	private bool gotUpgrade=false;
	public FlashlightDirection flashlightDirection = FlashlightDirection.Down;
	
	public SkeletonAnimation ourAnim;

	// Use this for initialization
	void Start () {
		if(characterController.playerData.GetUpgradeLevel("Flashlight")!=0){
			gotUpgrade=true;
		}
		// An upgrade level outside 0 to 2 leaves Distance and Zoom at their current values.
		switch(characterController.playerData.GetUpgradeLevel("Flashlight")){
			case(0):
				Distance=0;
				Zoom=0;
				break;
			case(1):
				Distance=8;
				Zoom=4;
				break;
			case(2):
				Distance=15;
				Zoom=10;
				break;
		}
	}
	
	// Update is called once per frame
	private bool usingDpad;
	void Update () {
		if(!gotUpgrade){return;}
		
		// FlashlightingEnd lasts only until the next frame, when it becomes Idle again.
		if(characterController.CharacterState == CharacterState.FlashlightingEnd){
			characterController.CharacterState = CharacterState.Idle;
		}
		
		if(characterController.CharacterState!= CharacterState.Idle && characterController.CharacterState != CharacterState.Flashlighting){
			SwitchOff();
			return;
		}
		
		// cancel if in stick
		if(Mathf.Abs(characterController.inputControler.MovementStick.x)>characterController.playerData.systemData.systemDataSettings.Deadzone){
			SwitchOff();
			return;
		}
		
		// check to see if we are down or up
		if(Down ()){
			pressCount+=Time.deltaTime;
			flashlightDirection=FlashlightDirection.Down;
			if(inUse){
				characterController.CharacterState = CharacterState.Flashlighting;
				rigidbody.isKinematic=true;
			}
		} 
		if (Up ()){
			pressUpCount+=Time.deltaTime;
			flashlightDirection=FlashlightDirection.Up;
			if(inUse){
				characterController.CharacterState = CharacterState.Flashlighting;
				rigidbody.isKinematic=true;
			}
		} 
		
		if(pressCount >= countMax){
			inUse = true;
		}
		if(pressUpCount >= countMax){
			inUse = true;
		}
		
		if(!usingDpad){
			// if button is released then flashlight off
			if(cInput.GetButtonUp("Down") && pressCount>0 || cInput.GetButtonUp("Up") && pressUpCount > 0 ){
				SwitchOff();
				if(characterController.CharacterState == CharacterState.Flashlighting){
					characterController.CharacterState = CharacterState.FlashlightingEnd;
				}
			}
		} else {
			// if stick is released then flashlight off
			if(characterController.inputControler.MovementStick.y==0  && pressCount>0 || 
				characterController.inputControler.MovementStick.y==0 && pressUpCount > 0 ){
				// The stick only counts as released when its y value is exactly 0.
				SwitchOff();
				if(characterController.CharacterState == CharacterState.Flashlighting){
					characterController.CharacterState = CharacterState.FlashlightingEnd;
				}	
			}
		}
	}
	
	private bool Up(){
		if(cInput.GetButton("Up")){
			usingDpad=false;
			return true;
		}
		// When the stick is used instead of the button, usingDpad becomes true, so Update checks
		// the stick rather than button-up for the release.
		if(characterController.inputControler.MovementStick.y > characterController.playerData.systemData.systemDataSettings.Deadzone){
			usingDpad=true;
			return true;
		}
		return false;
	}
	private bool Down(){
		if(cInput.GetButton("Down") || characterController.inputControler.MovementStick.y < -characterController.playerData.systemData.systemDataSettings.Deadzone){
			// usingDpad is true only when the stick, not the Down button, caused the press.
			usingDpad=!cInput.GetButton("Down");
			return true;
		}
		return false;
	}
	
	private void SwitchOff(){
		inUse=false;
		pressCount=0;
		pressUpCount=0;
		if(characterController.CharacterState == CharacterState.Flashlighting){
			characterController.CharacterState = CharacterState.FlashlightingEnd;
		}
		// The body is made non-kinematic only once the state has reached FlashlightingEnd.
		if(characterController.CharacterState == CharacterState.FlashlightingEnd){
			rigidbody.isKinematic=false;
		}
	}
	
	public bool GetStatus(){
		return inUse;
	}
}
