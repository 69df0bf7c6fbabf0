/*
 * Runs a rechargeable tool that builds confusion on guards near the player. Each frame, while the
 * BotConfuse tool is selected and the charge is full, it draws a DataLine to each registered guard
 * that is interactable, not yet confused and within 25 units, and shows that guard's symbol.
 * Holding UseTool feeds confusion progress to those guards. ReduceUseCount empties the charge and
 * blocks recharging until UseTool is released; after that the charge refills and every line is
 * cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

public class BotConfuse:MonoBehaviour{

	public Health ourHealth;
	public PlayerToolkit playerToolkit;
	public ObjectInteraction objInt;

	private float Charge = 100.0f;
	private float RechargeSpeed = 0.7f;
	/// <summary>
	/// False from ReduceUseCount until the UseTool button is released; while false, no confusion
	/// progress is added and no recharge happens.
	/// </summary>
	private bool liftedUse =true;
	private int Range;

	/// <summary>
	/// Start replaces this with an empty list, so guards added before Start are dropped.
	/// </summary>
	public List<LineFOV> theGuardVisions;
	private float HackSpeed;

	private List<DataLine> allDataLines;
	public DataLine DataLinePrefab;

	public float GetCharge(){
		return Charge;
	}
	public Transform myTransform;

	// Use this for initialization
	void Start () {
		

		allDataLines = new List<DataLine>();

		HackSpeed = playerToolkit.characterController.playerData.GetUpgradeLevel("HackSpeed");

		theGuardVisions = new List<LineFOV>();

		RechargeSpeed *= (1.0f);

		Range = 25;

	}

	public void AddConfusableGuard(LineFOV l){
		// The Contains check keeps each guard in the list only once, so no guard is processed
		// twice in a frame.
		if(!theGuardVisions.Contains(l)){
			theGuardVisions.Add(l);
		}
	}

	public void DoRemoveDataLines(){
		// Iterates a copy so entries can be removed inside the loop; null entries are skipped and
		// stay in the list.
		foreach(DataLine LineToGo in allDataLines.ToArray()){
			if(LineToGo != null){
				allDataLines.Remove(LineToGo);
				GameObject.Destroy(LineToGo.gameObject);
			}
		}
	}

	// Update is called once per frame
	void Update () {

		// Recharges at 0.7 per second, so an empty charge takes about 143 seconds to refill; lines
		// are cleared on every frame of the refill.
		if(Charge < 100 && liftedUse){

			Charge += RechargeSpeed*Time.deltaTime;

			DoRemoveDataLines();

		}else{

			// While dead or in the hit state, nothing changes, so existing lines and symbols stay
			// as they are.
			if(ourHealth.isDead || ourHealth.InHitState){
				return;
			}

			if(playerToolkit.GetCurrentToolkitTool() != ToolkitTools.BotConfuse){
				foreach(LineFOV iLookChk in theGuardVisions){
					if(iLookChk != null && !iLookChk.IsConfused){
						iLookChk.ShowConfuseBotSymbol(false);
					}
				}

				DoRemoveDataLines();

				return;
			}

			foreach(LineFOV doTheCheck in theGuardVisions){
				if(doTheCheck == null){
					continue;
				}
				if(Vector3.Distance(doTheCheck.transform.position,myTransform.position) <= Range &&
					doTheCheck.thisBaddy.health.isInteractable() &&
					!doTheCheck.IsConfused){

					bool exist = false;
					// Matches on the line's end object, so each guard gets at most one line.
					foreach(DataLine dl in allDataLines){

						if(dl.GetEndObject() == doTheCheck.gameObject){
							exist = true;
						}
					}
			
					if(!exist){
						DataLine DL = Instantiate(DataLinePrefab,myTransform.position,Quaternion.identity) as DataLine;

						DL.Setup(gameObject,new Vector3(0,2,1),doTheCheck.gameObject,Vector3.zero);

						allDataLines.Add(DL);
					}

					doTheCheck.ShowConfuseBotSymbol(true);

					if(cInput.GetButton("UseTool") && liftedUse) {
						// With a multiplier of 1 this adds 0.4 per second, about 0.0067 per frame
						// at 60 fps.
						float incAmount = (0.4f*objInt.hackSpeedMultiplier) * Time.deltaTime;

						doTheCheck.IncreaseBotConfusecount(this,incAmount);
					}

				}else if(!doTheCheck.IsConfused){
					doTheCheck.ShowConfuseBotSymbol(false);
					doTheCheck.ResetBotConfuseCount();
				}


				// This check is separate from the one above, so a guard that is in range but not
				// interactable keeps its line.
				if(Vector3.Distance(doTheCheck.transform.position,myTransform.position) > Range ||
					doTheCheck.thisBaddy.health.isDead){

					foreach(DataLine LineToGo in allDataLines.ToArray()){

						if(LineToGo.GetEndObject() == doTheCheck.gameObject){
							allDataLines.Remove(LineToGo);
							GameObject.Destroy(LineToGo.gameObject);
						}
					}
				}

				// Releasing the button clears each guard's progress, so progress does not carry
				// over between presses, and it allows recharging again.
				if(cInput.GetButtonUp("UseTool")){
					doTheCheck.ResetBotConfuseCount();
					liftedUse = true;
				}

			}	
		}
	}

	public void ReduceUseCount(){
		Charge = 0;
		liftedUse =false;
	}

	public int GetPercentCount(){
		// The cast truncates, so a charge of 99.9 reports 99.
		int oldCharge = (int)Charge;

		return oldCharge;
	}



}
