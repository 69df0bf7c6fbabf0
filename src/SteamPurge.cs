/*
 * Runs the steam purge. While it is active, particle emission is on, visibility is turned off, the
 * skeleton is tinted dark and the steam sound plays. PercentageCharged drains by MaxDuration per
 * second while in use, and when not in use it regains one point every RechargeSpeed seconds. The
 * player toggles the purge with the use button while Purge is selected and health allows
 * interaction, but it can only start at exactly 100. AutoPurge starts it once with no charge check
 * if the duration upgrade is owned. Near a purging teleporter the effects show even when the purge
 * is not in use.
 */
using UnityEngine;
using System.Collections.Generic;

public class SteamPurge : MonoBehaviour {
	public PlayerToolkit toolkit;
	public Visibility visibility;
	public Health health;
	private float MaxDuration;
	private float CurrentDuration;
	private float chargeCount;
	public ParticleSystem purgeFG, purgeBG;
	public SkeletonAnimation skeletonAnim;
	private List<Spine.Bone> allBones;
	public AudioSource steamAudio;
	
	public bool inRangeOfPurgingTeleporter=false;

	private bool HasSteamPurgeDuration=false;
	
	private bool pausedAudio = false;
	
	public bool UsingPurge(){
		return inUse;
	}
	
	private float RechargeSpeed = 1;
	private float PercentageCharged=100;
	
	private bool inUse;
	
	private bool AutoPurgeAvailable = true;
	
	// Use this for initialization
	void Start () {
		// MaxDuration is the drain per second: level 1 takes about 3 seconds to empty from 100,
		// level 2 about 6 and level 3 10. At level 0 it stays 0, so a purge only ends when the
		// button is pressed.
		switch(toolkit.characterController.playerData.GetUpgradeLevel("SteamPurgeDuration")){
			case(1):
				MaxDuration = 33;
				HasSteamPurgeDuration=true;
				break;
			case(2):
				MaxDuration = 17;
				HasSteamPurgeDuration=true;
				break;
			case(3):
				MaxDuration = 10;
				HasSteamPurgeDuration=true;
				break;
		}
		// At level 0 one point takes 2 seconds, so a full recharge takes about 200 seconds.
		switch(toolkit.characterController.playerData.GetUpgradeLevel("SteamPurgeRechargeSpeed")){
			case(0):
				RechargeSpeed = 2;
				break;
			case(1):
				RechargeSpeed = 1.2f;
				break;
			case(2):
				RechargeSpeed = 0.6f;
				break;
		}
		CurrentDuration = MaxDuration;
		// Starts with the effects and audio switched off.
		Toggle(false);
	}
	
	// Update is called once per frame
	void Update () {
		if(PercentageCharged<100 && !inUse){
			chargeCount+=1*Time.deltaTime;
			if(chargeCount >= RechargeSpeed){
				PercentageCharged++;
				chargeCount = 0;
			}
		}
		if(inUse){
			// For example, at 33 per second one 0.1 second frame removes 3.3 points, and reaching
			// 0 or below switches the purge off.
			PercentageCharged-=MaxDuration*Time.deltaTime;;
			if(PercentageCharged<=0){
				Toggle(false);
			}
			if(PauseManager.Instance.IsPaused()){
				if(!pausedAudio){
					steamAudio.Pause();
					pausedAudio = true;
				}
			} else {
				if(pausedAudio){
					steamAudio.Play();
					pausedAudio = false;
				}
			}
		}
		
		// Keeps the charge from going over 100. A drain can leave a fraction, such as 99.7
		// becoming 100.7, and clamping here lets the exact check of 100 succeed.
		if(PercentageCharged>100){
			PercentageCharged=100;
		}
		
		if(!inUse && inRangeOfPurgingTeleporter){
			ToggleEffects(true);
		}

		if(!inUse && !inRangeOfPurgingTeleporter){
			ToggleEffects(false);
		}

		if(toolkit.GetCurrentToolkitTool()!=ToolkitTools.Purge){
			return;
		}
		
				if(!health.isInteractable()){
			return;
		}
		
		if(cInput.GetButtonDown("UseTool") && !PauseManager.Instance.IsPaused()){
			if(!inUse && PercentageCharged==100){
				Toggle(true);
			} else if (inUse){
				Toggle(false);
			}
		}
	}
	
	public bool AutoPurge(){
		if(!HasSteamPurgeDuration){
			return false;
		}
		// Nothing here sets this back to true, so the auto purge can fire only once.
		if(AutoPurgeAvailable){
			Toggle(true);
			AutoPurgeAvailable = false;
			return true;
		} else {
			return false;
		}
	}
	
	public bool IsAutoSteamPurgeAvailable(){
		return AutoPurgeAvailable;
	}
	
	public float GetMaxDuration(){
		return MaxDuration;
	}
	
	public int GetPercentage(){
		return (int)PercentageCharged;
	}
	
	private void Toggle(bool on){
		inUse = on;
		ToggleEffects(on);
		if(on){
			steamAudio.Play();
		} else {
			steamAudio.Stop();
		}
	}
	
	private void ToggleEffects(bool on){
		purgeBG.enableEmission = on;
		purgeFG.enableEmission = on;
		visibility.SetVisibility(!on);
		// A dark tint of 0.2 on each channel while active, and full white otherwise.
		foreach(Spine.Slot s in skeletonAnim.skeleton.slots){
			s.r = (on)?0.2f:1;
			s.g = (on)?0.2f:1;
			s.b = (on)?0.2f:1;
		}
	}
}
