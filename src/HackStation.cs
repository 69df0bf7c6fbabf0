/*
 * Drives the hub's hack station. Every frame its graphic and hold trigger are shown or hidden to
 * match the BowStreetHacker upgrade. Once HoldToActivate reports a completed hold,
 * HoldToActivateComplete freezes the player, flags the hub UI as open and shows the station UI.
 * CloseDown or Escape reverses those steps, and player control returns only after Jump and Action
 * are released.
 */
using UnityEngine;

public class HackStation : MonoBehaviour
{
	private bool isOpen = false;
	
	private SolviLiaCharacterController playerController;
	
	public HubManager hubManager;
	
	public GameObject ourUI;
	
	public PlayerData playerData;
	
	public Renderer graphicRenderer;
	
	public HoldToActivate ourHoldToActivate;
	
	void Start(){
		playerController = FindObjectOfType<SolviLiaCharacterController>();
	}
	
	private bool HasLiftedJump;
	private bool ShouldRestoreControl;
	
	void Update(){
		if (isOpen){
			if (cInput.GetKeyDown("Escape")){
				CloseDown();
			}
		}
		// This check runs every frame, so buying the upgrade makes the station appear without a
		// scene reload.
		if (playerData.GetUpgradeLevel("BowStreetHacker") == 0){
			graphicRenderer.gameObject.SetActive(false);
			ourHoldToActivate.enabled = false;
		}
		else if (!graphicRenderer.gameObject.activeSelf){
			graphicRenderer.gameObject.SetActive(true);
			ourHoldToActivate.enabled = true;
		}
		if (ShouldRestoreControl){
			if (!cInput.GetButton("Jump") && !cInput.GetButton("Action")){
				// The player may not have existed when Start ran, so the reference is looked up
				// again here.
				if (playerController == null){
					playerController = FindObjectOfType<SolviLiaCharacterController>();
				}
				playerController.ShouldProcessCharacterInput = true;
				playerController.ShouldProcessCharacterMovement = true;
				ShouldRestoreControl = false;
			}
			
		}
	
	}
	
	public void HoldToActivateComplete(){
		if (isOpen){
			return;
		}
		else {
			// The player object is found by the name "Player" given to it at spawn.
			playerController = GameObject.Find("Player").GetComponent<SolviLiaCharacterController>();
			playerController.ShouldProcessCharacterInput = false;
			playerController.ShouldProcessCharacterMovement = false;
			isOpen = true;
			// Telling HubManager applies its open-UI camera effects and pauses the credits.
			hubManager.SetIsUIOpen(true);
			ourUI.SetActive(true);
		}
	}
	
	public void CloseDown(){
		AudioController.Play("UIBack", transform.position);
		hubManager.SetIsUIOpen(false);
		ShouldRestoreControl = true;
		isOpen = false;
		ourUI.SetActive(false);
	}
	
}
