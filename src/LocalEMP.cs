/*
 * Fires the EMP zone when UseTool is pressed with LocalEMP selected, then sets Charge to 0. Charge
 * regains one point every RechargeSpeed seconds, so going from 0 to 100 takes about 200 seconds,
 * and the tool stays blocked until Charge is back at 100.
 */
using UnityEngine;

public class LocalEMP : MonoBehaviour {
	public Health ourHealth;
	public PlayerToolkit playerToolkit;
	
	private float Charge=100;
	private float RechargeSpeed = 2;
	private float chargeCount;
	
	public EmpZone ourEMPZone;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {		
		if(Charge<100){
			chargeCount+=1*Time.deltaTime;
			if(chargeCount >= RechargeSpeed){
				Charge++;
				chargeCount=0;
			}
			return;
		}
		
		if(playerToolkit.GetCurrentToolkitTool()!=ToolkitTools.LocalEMP){
			return;
		}
		
		if(ourHealth.isDead || ourHealth.InHitState){
			return;
		}
		
		
		if(cInput.GetButtonDown("UseTool") && !PauseManager.Instance.IsPaused()){
			ourEMPZone.ActivateEMP();
			Charge = 0;
		}
	
	}
	
	public int GetPercentCount(){
		return (int)Charge;
	}
}
