using UnityEngine;
using System.Collections;

public class PlayerStartupCommunicator : MonoBehaviour {

	public Light alarmLight;
	public MouthManager mouthManager;
	public PlayerCameraCommunicator playerCamComm;
	public SolviLiaCharacterController characterController;

	///due to lewel loading issue, to players turn it spawns in. this turns off the render for that single frame
	public Renderer BodyRenderer;
	
	// Use this for initialization
	void Start () {
		if(Application.loadedLevelName == "Map_01"){
			
			characterController.mapo.alarmManager.RegisterPlayer(playerCamComm, alarmLight, mouthManager);
			BodyRenderer.enabled = false;
			
			StartCoroutine("TurnOff");
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	IEnumerator TurnOff(){
		
		yield return new WaitForSeconds(0.4f);
		this.gameObject.SetActive(false);
		
	}

	public void OnEnable(){

		BodyRenderer.enabled = true;
	}
}
