/*
 * Runs a hacker terminal's pop-up interface. OnPressedJump freezes the activating player's input
 * and movement, then opens the UI, which grows from a flat scale to full size. Escape calls
 * CloseDown, which hides the UI again. Player control comes back only once Jump and Action are
 * both released.
 */
using UnityEngine;

public class BowStreetHacker : MonoBehaviour
{
	public GameObject bowStreetUI;
	public GameObject SolidBlackUI;
	private bool UIOpen;
	private SolviLiaCharacterController playerController;
	public PlayerData playerData;
	public GameObject inWorldGFX;
	
	void Start(){
		// With upgrade level 0 the terminal and its in-world graphic are switched off for the
		// whole scene.
		if (playerData.GetUpgradeLevel("BowStreetHacker") == 0){
			this.gameObject.SetActive(false);
			inWorldGFX.SetActive(false);
		}
	}
	
	void Update(){
		if (UIOpen){
			if (cInput.GetKeyDown("Escape")){
				CloseDown();
			}
		}
		if (UIOpen){
			Vector3 s = bowStreetUI.transform.localScale;
			// X eases in at 0.1 per frame and Y at 0.05, so the panel widens before it reaches
			// full height.
			s.x = Mathf.Lerp(s.x, 1f, 0.1f);
			s.y = Mathf.Lerp(s.y, 1f, 0.05f);
			bowStreetUI.transform.localScale = s;
		}
		if (ShouldRestoreControl){
			// Waiting for release keeps the button press that closed the UI from also acting as a
			// player action.
			if (!cInput.GetButton("Jump") && !cInput.GetButton("Action")){
				playerController.ShouldProcessCharacterInput = true;
				playerController.ShouldProcessCharacterMovement = true;
				ShouldRestoreControl = false;
			}
			
		}
	
	}
	
	private bool HasLiftedJump;
	private bool ShouldRestoreControl;
	
	public void OnPressedJump(GameObject activator){
		if (UIOpen){
			return;
		}
		else {
			// Each opening starts from scale (0.7, 0, 1), so the grow animation replays every
			// time.
			bowStreetUI.transform.localScale = new Vector3(0.7f, 0f, 1f);
			playerController = activator.GetComponent<SolviLiaCharacterController>();
			playerController.ShouldProcessCharacterInput = false;
			playerController.ShouldProcessCharacterMovement = false;
			UIOpen = true;
		}
	}
	
	public void CloseDown(){
		// This resets the scale so the next opening animates from flat again.
		bowStreetUI.transform.localScale = new Vector3(0.7f, 0f, 1f);
		ShouldRestoreControl = true;
		UIOpen = false;
	}
	
}
