/*
 * Drives the hackable security objective. While security stations are still active it shows as
 * locked, and a finished hack only flashes a LOCKED label and resets after 2 seconds. Once the
 * AlarmManager reports every station disabled, the lights and monitors switch to safeCol, and the
 * next finished hack swaps the objective, spawns cops and starts the steam purge. A raised alarm
 * makes it unhackable, shown with a red light and an alarm animation.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class Basilisk : MonoBehaviour {


	public SkeletonAnimation ourAnim;
	private AlarmManager alarmManager;

	public Light ourLight;
	public Light hangingLight;

	public tk2dSprite hangingLightSprite;
	public tk2dSprite Monitor_1;
	public tk2dSprite Monitor_2;

	public tk2dSprite Locked_1;
	public tk2dSprite Locked_2;

	public Color safeCol;

	public HackableObject ourHackComponent;

	/// <summary>
	/// True while the objective is still locked; it flips once, when all stations go down.
	/// </summary>
	private bool alarmed = true;

	/// <summary>
	/// Update reads alarmManager without a null check, so Setup has to run before the first frame.
	/// </summary>
	public void Setup(AlarmManager alarmMgr){
		alarmManager = alarmMgr;
	}

	void Update(){
		// isActive is cleared here, so this alarm reaction runs only once.
		if(alarmed && alarmManager.IsAlarmOn() && ourHackComponent.isActive){
			ourHackComponent.isActive = false;
			ourAnim.state.SetAnimation(0, "InGameAlarm", false);
			ourLight.color = Color.red;
		}

		// Runs once, because alarmed is cleared straight away, and removes the lock visuals.
		if(alarmed && alarmManager.AllSecStationsDisabled){
			alarmed = false;
			Locked_1.renderer.enabled = false;
			Locked_2.renderer.enabled = false;

			Monitor_1.color = safeCol;
			Monitor_2.color = safeCol;

			hangingLightSprite.color = safeCol;
			hangingLight.color = safeCol;
		}
	}

	public void DisplayIsLocked(){
	}

	public void OnHackComplete(){
		if(alarmManager == null){
			alarmManager = GameObject.FindObjectOfType<AlarmManager>();
		}


		// A finished hack does nothing while the alarm is on.
		if(alarmManager.IsAlarmOn()){
			return;
		}


		if(!alarmManager.AllSecStationsDisabled){
			// Spawns a short-lived LOCKED tag under the highlight GUI, 3 units above the
			// objective, that floats up and is destroyed after 1 second.
			ourHackComponent.ourLockedLabel = Instantiate(ourHackComponent.basicLabel,transform.position + new Vector3(0,2,0),Quaternion.identity) as BasicUILabel;
			ourHackComponent.ourLockedLabel.ourTransform.SetParent(alarmManager.highlighterGUI);
			ourHackComponent.ourLockedLabel.SetToPosition(transform, new Vector3(0,3,-0.3f));
			ourHackComponent.ourLockedLabel.MoveUp(0.8f, 0.4f);
			ourHackComponent.ourLockedLabel.DestroyAfterTime(1);
			ourHackComponent.ourLockedLabel.SetText("LOCKED");
			ourHackComponent.ourLockedLabel.SetTextColour(Color.black);
			ourHackComponent.ourLockedLabel.SetBGColour(Color.white);


			// Schedules the reset of hack progress so the player can try again.
			StartCoroutine("returnHackAbility");
			Debug.Log("BASILISK HACKED, SEC STATIONS ON");
		}
		else{
			ourAnim.state.SetAnimation(0, "InGameSwapped", false);
			alarmManager.HasBasiliskInPosession = true;
			alarmManager.copManager.SpawnBasiliskCops();
			
			// Uses the first Teleporter in the scene.
			FindObjectOfType<Teleporter>().ActivateSteamPurge();
		}
		
	}

	/// <summary>
	/// After 2 seconds, clears hack progress and the hacked flag so the objective can be hacked
	/// again.
	/// </summary>
	private IEnumerator returnHackAbility(){
		yield return new WaitForSeconds(2);
		ourHackComponent.HackPercent = 0;
		ourHackComponent.isHacked = false;

	}


}
