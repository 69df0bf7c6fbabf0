/*
 * Lets the player leave through the pod. While the player is inside the trigger, and only after
 * having left it once, holding Action fills a progress bar at 1 per second. When the bar reaches 1
 * and the player is alive and on the ground, the Close animation plays and the exit is entered,
 * once only. Releasing Action or stepping out resets the bar.
 */
using UnityEngine;

public class TeleporterSensor : MonoBehaviour {
	
	bool ContainsPlayer;
	
	public SkeletonAnimation anim;
	
	Health playerHealth;
	SolviLiaCharacterController characterController;
	
	/// <summary>
	/// Set on the first exit from the trigger, so a player standing inside from the start cannot
	/// leave straight away.
	/// </summary>
	bool PlayerHasLeftSensor;
	
	float returnAmount;
	public UseProgressUI useUI;
	
	public Exit ourExit;
	 
	public void Setup(MapObjectSpawner m){
		useUI = m.useUI;
		useUI.SetProgress(0);
		useUI.Close();
		
		characterController = m.thePlayer;
		
		ourExit.Setup(m.scoresheetManager);
	}
	
	void Update () {
		
		if(ContainsPlayer && PlayerHasLeftSensor){
			if(cInput.GetButton("Action")){
				
				if(playerHealth == null){
					playerHealth = characterController.playerHealth;
				}
				
				if(playerHealth != null && !playerHealth.isDead){
					
					characterController.playerToolkit.closeToolkit();
					
					// At 1 per second the bar fills after about one second of holding; the toolkit
					// is closed on every frame Action is held.
					returnAmount += 1.0f * Time.deltaTime;
					useUI.SetProgress(returnAmount);
					
				}
				
			}
			
			if(!useUI.isOpen){
				
				if(playerHealth == null){
					playerHealth = characterController.playerHealth;
				}
				
				if(playerHealth != null && !playerHealth.isDead){
					useUI.Open();
					useUI.SetPosition(transform.position, new Vector3(0, 5, 0));
				}
			}
		}else{
			if(!useUI.isOpen){
				useUI.Close();
						returnAmount = 0;
						useUI.SetProgress(returnAmount);
			}
		}
		
		if(ContainsPlayer && cInput.GetButtonUp("Action")){
			returnAmount = 0;
			useUI.SetProgress(returnAmount);
		}
		
		if(useUI.isOpen && playerHealth != null && playerHealth.isDead){
			useUI.Close();
		}
		
		// DoneReturn keeps the exit from firing again while progress stays at or above 1.
		if(returnAmount >= 1 && !DoneReturn){
			
			if(playerHealth == null){
				playerHealth = characterController.playerHealth;
			}
			
			if(
			!playerHealth.isDead
			&& characterController.IsOnGround
			&& characterController.CharacterState != CharacterState.Dead
			){
				anim.state.SetAnimation(0, "Close", false);
				anim.state.TimeScale = 1;
				ourExit.EnterExit(characterController.gameObject);
				
				ContainsPlayer = false;
				useUI.Close();
				
				DoneReturn = true;
			}
		}
		
	}
	
	
	bool DoneReturn;
	
	void OnTriggerEnter(Collider other){
		
		if(other.gameObject.CompareTag("Player")){
			ContainsPlayer = true;
		}
	}
	void OnTriggerExit(Collider other){
		
		if(other.gameObject.CompareTag("Player")){
			ContainsPlayer = false;
			PlayerHasLeftSensor = true;
			useUI.Close();
			returnAmount = 0;
			useUI.SetProgress(returnAmount);
		}
	}
	
}
