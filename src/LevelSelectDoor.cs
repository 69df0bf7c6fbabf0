/*
 * Opens the level-select UI after a completed hold and freezes the player. CloseDown hides it, and
 * player control returns once Jump and Action are released.
 */
using UnityEngine;

public class LevelSelectDoor : MonoBehaviour
{
	private SolviLiaCharacterController playerController;
	
	public GameObject LevelSelectUI;
	
	private bool HasLiftedJump;
	private bool ShouldRestoreControl;
	
	void Start(){
	}
	
	void Update(){
		if (ShouldRestoreControl){
			if (!cInput.GetButton("Jump") && !cInput.GetButton("Action")){
				playerController.ShouldProcessCharacterInput = true;
				playerController.ShouldProcessCharacterMovement = true;
				ShouldRestoreControl = false;
			}
			
		}
	
	}
	
	/// <summary>
	/// There is no open-state guard here, so each completed hold repeats these steps.
	/// </summary>
	public void HoldToActivateComplete(){
		playerController = GameObject.Find("Player").GetComponent<SolviLiaCharacterController>();
		playerController.ShouldProcessCharacterInput = false;
		playerController.ShouldProcessCharacterMovement = false;
		LevelSelectUI.SetActive(true);
	}
	
	public void CloseDown(){
		AudioController.Play("UIBack", this.transform.position);
		ShouldRestoreControl = true;
		LevelSelectUI.SetActive(false);
	}
	
}
