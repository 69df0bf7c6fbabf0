/*
 * Runs a drop pod that lands, releases the player and later flies away. Setup subscribes to the
 * skeleton's events, reads the upgrades and sets up the sensor, and it must run before Update,
 * because Update reads the cog bone and the spawner. The first collision plays the landing effects
 * and, 0.3 s later, the Open animation. Its Open event enables the player. Its Close event hides
 * the player, points the camera at the pod and starts Leave, whose TakeOff flag drives the
 * lift-off in Update. On landing it may also place tutorial triggers chosen from saved progress.
 */
using UnityEngine;
using System.Collections;

public class Teleporter : MonoBehaviour {
	
	public GameObject PlayerPrefab;
	
	/// <summary>
	/// Set on the first collision so that later hits neither replay the landing nor start a second
	/// spawn.
	/// </summary>
	bool SpawnedPlayer;
	Spine.Bone Cog1;
	public SkeletonAnimation anim;
	
	public ParticleSystem takeOffSteam;
	public ParticleSystem LandFX;
	public ParticleSystem LandLines;
	public ParticleSystem ThrusterSteam;
	public ParticleSystem ThrusterSteamL;
	public ParticleSystem ThrusterSteamR;
	
	bool TakeOff;
	/// <summary>
	/// Tilt rate for take-off, a random z between -4 and 4 degrees picked once in Setup.
	/// </summary>
	Vector3 rot;
	
	public TeleporterSensor ourSensor;
	public Transform Dirt;
	public Transform Cracks;
	
	MapObjectSpawner mapo;
	LevelStarter levelStarter;
	
	bool HasSteamPurgeUpgrade;
	public GameObject SteamPurgeFX;
	
	public TutorialTrigger tutTriggerPrefab;
	
	public void Setup(MapObjectSpawner m){
		// Routes the skeleton's keyframe events to EventHandler; subscribing more than once would
		// run each event's handling more than once.
		Cog1 = anim.skeleton.FindBone("Cog");
		anim.state.Event += EventHandler;
		
		rot = new Vector3(0, 0, Random.Range(-4.0f, 4.0f));
		
		mapo = m;
		levelStarter = mapo.levelStarter;
		
		// Any nonzero level of this upgrade enables the purge effect.
		if(mapo.playerData.GetUpgradeLevel("TeleporterSteamPurge") != 0){
			HasSteamPurgeUpgrade = true;
		}
		
		ourSensor.Setup(m);
	}
	
	void Update () {
		
		// Turns the cog bone at 40 degrees per second, scaled by frame time.
		Cog1.rotation -= 40 * Time.deltaTime;
		
		// Once Leave sets TakeOff, physics is switched off and the pod is moved by hand each
		// frame.
		if(TakeOff){
			this.rigidbody.isKinematic = true;
			transform.Translate(new Vector3(0, translateY, 0));
			// translateY starts at 0 and closes 5% of its gap to 0.3 each frame, giving 0.015 and
			// then about 0.029, so the climb eases in; this step is not scaled by deltaTime.
			translateY = Mathf.Lerp(translateY, 0.3f, 0.05f);
			// Adds a fraction of the random tilt every frame, so the pod keeps rotating as it
			// moves.
			transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles, transform.localEulerAngles + rot, Time.deltaTime * 3);
			// The pod destroys itself once it is more than 10 units below the height where it
			// landed.
			if(transform.position.y < landPos.y - 10){
				Destroy(gameObject);
			}
		}
		
		// With the upgrade, the purge turns on by itself once floor cops have spawned.
		if(HasSteamPurgeUpgrade && !SteamPurgeFX.activeSelf && mapo.alarmManager.copManager.SpawnedFloorCops){
			SteamPurgeFX.SetActive(true);
		}
		
		// Written every frame, so the player's flag reflects only the current distance (under 8
		// units) and whether the purge is showing.
		if(Vector3.Distance(mapo.thePlayer.transform.position, transform.position) < 8.0f && SteamPurgeFX.activeSelf){
			mapo.thePlayer.steamPurge.inRangeOfPurgingTeleporter = true;
		}else{
			mapo.thePlayer.steamPurge.inRangeOfPurgingTeleporter = false;
		}
		
	}
	
	/// <summary>
	/// Starts the purge early; does nothing without the upgrade or when it is already on.
	/// </summary>
	public void ActivateSteamPurge(){
		if(HasSteamPurgeUpgrade && !SteamPurgeFX.activeSelf){
			SteamPurgeFX.SetActive(true);
		}
	}
	
	float translateY;
	/// <summary>
	/// Position recorded on the first collision; the take-off check measures against its height.
	/// </summary>
	Vector3 landPos;
	public void OnCollisionEnter(Collision other){
		if(SpawnedPlayer){ return; }
		
		landPos = transform.position;
		
		// Picks a shake roll of -2.5 or 2.5 degrees with even odds; this local rot is separate
		// from the take-off tilt field.
		float zRot = (Random.Range(0.0f, 1.0f) < 0.5f) ? -2.5f : 2.5f;
		Vector3 rot = new Vector3(0, 0, zRot);
		
		mapo.tileMap.cameraShake.Shake(Thinksquirrel.Utilities.CameraShake.ShakeType.CameraMatrix, 3, Vector3.one, rot, 0.02f, 50.0f, 0.1f, 1.0f, true );
		AudioController.Play("teleporter_land_01", transform.position, null);
		
		LandFX.Emit(40);
		LandLines.Emit(8);
		
		Dirt.renderer.enabled = true;
		Cracks.renderer.enabled = true;
		// Unparenting leaves the dirt decal on the ground when the pod moves away, and resetting
		// its rotation keeps it level.
		Dirt.parent = null;
		Dirt.localRotation = Quaternion.identity;
		
		SpawnedPlayer = true;
		// Started by name, so the coroutine's method name must stay as written.
		StartCoroutine("SpawnPlayerActual");
		
		// Tutorial triggers appear only when the saved ShowTutorial value is 1.
		if(mapo.playerData.systemData.GetInt("ShowTutorial") == 1){
			DoTutorialObject();
		}
	}
	
	/// <summary>
	/// Picks hints in priority order. Level 5 gets only the clearance warning. Otherwise the
	/// end-heist hint shows until it has been seen twice, then the sneak hint until seen once;
	/// after both come the level-2 microphone hint and at most one upgrade hint. Each trigger is
	/// placed 16 units toward x = 0, so a pod at x = -5 puts it at x = 11 and a pod at x = 3 puts
	/// it at x = -13.
	/// </summary>
	public void DoTutorialObject(){
		if(mapo.playerData.GetLevel() == 5){
			TutorialTrigger g6 = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g6.Setup(mapo, new Vector3(0, 8, 0), "> If you fail The Swindle, you will need\n> to re-purchase Security Clearance for\n> this district_", "LearnSneak");
		}else{
			if(mapo.playerData.GetTutorialSeenAmount("LeaveWhenever") < 2){
				TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
				g.Setup(mapo, new Vector3(0, 10, 0), "> It is your decision when to end a HEIST.\n> Use your POD to return to your AIRSHIP at any time_\n> WARNING: it is possible to get thieves into\n> situations from which they cannot escape. \n> Move with prudence, and select 'TERMINATE EMPLOYEE'\n> from the Main Menu if necessary_", "LeaveWhenever");
			}else{
				if(mapo.playerData.GetTutorialSeenAmount("LearnSneak") < 1){
					TutorialTrigger g5 = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
					g5.Setup(mapo, new Vector3(0, 8, 0), "> Move slowly by holding "+GetInputString("Sneak")+"\n> Sneak over ledges to safely grab walls.", "LearnSneak");
				}else{
						// The microphone hint shows on level 2 until it has been seen five times,
						// and it is added alongside the upgrade hint rather than replacing it.
						if(mapo.playerData.GetLevel() == 2 && mapo.playerData.GetTutorialSeenAmount("Sneak") < 5){
						TutorialTrigger g4 = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
						g4.Setup(mapo, new Vector3(0, 6, 0), "> Some enemies have MICROPHONES, \n> and will react to noise you make_\n> Hold "+GetInputString("Sneak")+" to SNEAK_", "Sneak");
						}
						DisplayLatestUpgradeTutorial();
				}
			}
		}
	}
	
	/// <summary>
	/// Shows at most one hint: the first owned upgrade in this fixed order whose hint has been seen
	/// fewer than twice. The earlier checks accept any nonzero upgrade level, but from WallJumping
	/// on the level must be exactly 1, so a higher level skips that hint.
	/// </summary>
	public void DisplayLatestUpgradeTutorial(){
		if(mapo.playerData.GetUpgradeLevel("HackSkill") != 0 && mapo.playerData.GetTutorialSeenAmount("HackSkill") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g.Setup(mapo, new Vector3(0, 6, 0), "> HACK objects by standing \n> near them and holding "+GetInputString("Action"), "HackSkill");
		}else if(mapo.playerData.GetUpgradeLevel("DoubleJumping") != 0 && mapo.playerData.GetTutorialSeenAmount("DoubleJumping") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g.Setup(mapo, new Vector3(0, 6, 0), "> Double Jump by pressing "+GetInputString("Jump")+" in mid-air.", "DoubleJumping");
		}else if(mapo.playerData.GetUpgradeLevel("BombCount") != 0 && mapo.playerData.GetTutorialSeenAmount("BombCount") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g.Setup(mapo, new Vector3(0, 8, 0), "> Hold "+GetInputString("Tools")+" to open your TOOLKIT\n> and select your BOMBS_\n> Press "+GetInputString("UseTool")+" to begin rigging_\n> To cancel, press "+GetInputString("UseTool")+" again_", "BombCount");
		}else if(mapo.playerData.GetUpgradeLevel("SteamPurgeDuration") != 0 && mapo.playerData.GetTutorialSeenAmount("SteamPurgeDuration") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g.Setup(mapo, new Vector3(0, 8, 0), "> Hold "+GetInputString("Tools")+" to open your TOOLKIT\n> and select STEAM PURGE\n> Press "+GetInputString("UseTool")+" to activate_\n> To switch off, press "+GetInputString("UseTool")+" again_\n> Steam Purge must recharge to 100%\n> before it can be reactivated_", "SteamPurgeDuration");
		}else if(mapo.playerData.GetUpgradeLevel("BugCount") != 0 && mapo.playerData.GetTutorialSeenAmount("BugCount") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g.Setup(mapo, new Vector3(0, 8, 0), "> Hold "+GetInputString("Tools")+" to open your TOOLKIT\n> and select BUGS\n> Press "+GetInputString("UseTool")+" to begin rigging_\n> To cancel, press "+GetInputString("UseTool")+" again_\n> Place BUGS near computers to funnel funds\n> directly to your BANK ACCOUNT_", "BugCount");
		}else if(mapo.playerData.GetUpgradeLevel("RemoteDetonate") != 0 && mapo.playerData.GetTutorialSeenAmount("RemoteDetonate") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g.Setup(mapo, new Vector3(0, 8, 0), "> Hold "+GetInputString("Tools")+" to open your TOOLKIT\n> and select REMOTEDET.exe\n> When in range of MINES or GENERATORS, press "+GetInputString("UseTool")+" to detonate them_", "RemoteDetonate");
		}else if(mapo.playerData.GetUpgradeLevel("BotConfuse") != 0 && mapo.playerData.GetTutorialSeenAmount("BotConfuse") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g.Setup(mapo, new Vector3(0, 8, 0), "> Hold "+GetInputString("Tools")+" to open your TOOLKIT\n> and select BOT CONFUSE_\n> When in range of a susceptible bot, hold "+GetInputString("UseTool")+"_\n> NOTE: not all bots can be hacked_", "BotConfuse");
		}else if(mapo.playerData.GetUpgradeLevel("LocalEMP") != 0 && mapo.playerData.GetTutorialSeenAmount("LocalEMP") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g.Setup(mapo, new Vector3(0, 8, 0), "> Hold "+GetInputString("Tools")+" to open your TOOLKIT\n> and select EMP_\n> Press "+GetInputString("UseTool")+" to activate_\n> EMP must recharge to 100%\n> before it can be reactivated_", "LocalEMP");
		}else if(mapo.playerData.GetUpgradeLevel("WallJumping") == 1 && mapo.playerData.GetTutorialSeenAmount("WallJumping") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g.Setup(mapo, new Vector3(0, 6, 0), "> Hold UP or AWAY from a wall \n> to stick in place_", "WallJumping");
		}else if(mapo.playerData.GetUpgradeLevel("Falling") == 1 && mapo.playerData.GetTutorialSeenAmount("Falling") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g.Setup(mapo, new Vector3(0, 6, 0), "> Hold "+GetInputString("Jump")+" as you fall\n> to prevent Fall Damage_", "Falling");
		}else if(mapo.playerData.GetUpgradeLevel("ActionHero") == 1 && mapo.playerData.GetTutorialSeenAmount("ActionHero") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g.Setup(mapo, new Vector3(0, 6, 0), "> Hold "+GetInputString("Action")+" while running into DOORS\n> or WINDOWS to smash through_", "ActionHero");
		}else if(mapo.playerData.GetUpgradeLevel("Flashlight") == 1 && mapo.playerData.GetTutorialSeenAmount("Flashlight") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			g.Setup(mapo, new Vector3(0, 6, 0), "> Hold UP or DOWN to use your BIONIC EYES_\n>", "Flashlight");
		}else if(mapo.playerData.GetUpgradeLevel("Teleporter") == 1 && mapo.playerData.GetTutorialSeenAmount("Teleporter") < 2){
			TutorialTrigger g = Instantiate(tutTriggerPrefab, transform.position + new Vector3(transform.position.x < 0 ? 16 : -16, 0, 0), Quaternion.identity) as TutorialTrigger;
			// Names the gamepad button when any joystick is reported, and describes the keyboard
			// double-tap otherwise.
			if(Input.GetJoystickNames().Length != 0){
				g.Setup(mapo, new Vector3(0, 6, 0), "> Press " + GetInputString("UseTeleportTool") + " to teleport through single obstacles_", "Teleporter");
			}else{
				g.Setup(mapo, new Vector3(0, 6, 0), "> Double-tap LEFT or RIGHT to teleport through single obstacles_", "Teleporter");
			}
		}
	}
	
	/// <summary>
	/// Returns the keyboard binding text by default; when any joystick name is reported, it instead
	/// turns the binding at index 2 into a pad label, so a binding ending in Button2 becomes [X].
	/// </summary>
	string GetInputString(string ourButton){
		string returnString = cInput.GetText(ourButton);
		if(Input.GetJoystickNames().Length != 0){
			returnString = GetHumanGamepadText(cInput.GetText(ourButton, 2));
		}
		return returnString;
	}
	
	/// <summary>
	/// Maps a binding by its ending: Button0 to Button9 become face, shoulder, menu and stick
	/// labels, and axis 3 in either naming form becomes a trigger, negative for right and positive
	/// for left. Any other ending yields the unknown-input label.
	/// </summary>
	string GetHumanGamepadText(string ourButton){
		
		if(ourButton.EndsWith("Button0")){
			return "[A]";
		}
		if(ourButton.EndsWith("Button1")){
			return "[B]";
		}
		if(ourButton.EndsWith("Button2")){
			return "[X]";
		}
		if(ourButton.EndsWith("Button3")){
			return "[Y]";
		}
		if(ourButton.EndsWith("Button4")){
			return "[LB]";
		}
		if(ourButton.EndsWith("Button5")){
			return "[RB]";
		}
		if(ourButton.EndsWith("Button6")){
			return "[Back]";
		}  
		if(ourButton.EndsWith("Button7")){
			return "[Start]";
		}
		if(ourButton.EndsWith("Button8")){
			return "[L3]";
		}
		if(ourButton.EndsWith("Button9")){
			return "[R3]";
		}
		
		//Triggers!
		if(ourButton.EndsWith("Axis3Negative")){
			return "[Right Trigger]";
		}
		if(ourButton.EndsWith("Axis3Positive")){
			return "[Left Trigger]";
		}	
		
		if(ourButton.EndsWith("Axis 3-")){
			return "[Right Trigger]";
		}	
		if(ourButton.EndsWith("Axis 3+")){
			return "[Left Trigger]";
		}	
		
		//Shouldn't get here, but just in case...
		return "[UNKNOWN INPUT]";
		
	}
	
	/// <summary>
	/// Waits 0.3 s after landing, then plays Open once at half speed; the Open event fired by that
	/// animation is what releases the player.
	/// </summary>
	IEnumerator SpawnPlayerActual(){
		yield return new WaitForSeconds(0.3f);
		anim.state.SetAnimation(0, "Open", false);
		anim.state.TimeScale = 0.5f;
	}
	
	/// <summary>
	/// Called for every Spine event on this skeleton; only events named Open and Close do anything.
	/// </summary>
	public void EventHandler(Spine.AnimationState state, int trackIndex, Spine.Event e){
		if(e.Data.Name == "Open"){
			
			mapo.thePlayer.gameObject.SetActive(true);
			mapo.playerNameUI.shouldShow = true;
			mapo.thePlayer.ShouldProcessCharacterMovement = true;
			mapo.thePlayer.playerToolkit.goggles.ToggleGoggles();
			
			AudioController.Play("teleporter_arrive01", transform.position, null);
			
			// Lets the level starter know the player is out of the pod.
			levelStarter.spawnedPlayer = true;
			
			if(levelStarter.positionInList == 1){
				mapo.thePlayer.faceDirection(CharacterDirection.Left);
			}
			
			// Landing at one particular house number unlocks an achievement.
			if(mapo.playerData.activePrograms.thisAddress.houseNumberInt == 1138){
				mapo.playerData.achievementManager.UnlockAchievement("ByGeorge");
			}
			
		}else if(e.Data.Name == "Close"){
			
			// Finds the character controller by scene search, then hides it, closes its toolkit
			// and deactivates it, so the player disappears into the pod.
			SolviLiaCharacterController tempSFCC = FindObjectOfType<SolviLiaCharacterController>();
			tempSFCC.animationController.ourAnimation.renderer.enabled = false;
			tempSFCC.playerToolkit.closeToolkit();
			tempSFCC.gameObject.SetActive(false);
			
			// Except in a show build, the camera switches to following the pod at move speed 6 and
			// zoom 50 so it tracks the departure.
			if(!(GameObject.Find ("_PlayerData").GetComponent<PlayerData>().GetIsShowBuild())) {
				
				Target = new CharacterTarget();
				Target.Target = this.transform;
				Target.Character = this.gameObject;
				Target.MoveSpeed = 6;
				Target.ZoomTarget = 50;
				Target.ZoomSpeed = 5;
				CameraManager.Instance.SetTarget(Target);
			}
			 
			AudioController.Play("teleporter_depart01", transform.position, null);
			AudioController.Play("teleporter_doorClose_01", transform.position, null);
			
			// Leave fires the thrusters and then starts the take-off; it is also started by name.
			StartCoroutine("Leave");
		}
	}
	
	/// <summary>
	/// Camera target built when the Close event fires.
	/// </summary>
	public CharacterTarget Target;
	IEnumerator Leave(){
		
		ThrusterSteam.enableEmission = true;
		ThrusterSteamL.Emit(40);
		ThrusterSteamR.Emit(40);
		LandFX.Emit(100);
		LandLines.Emit(10);
		
		// Thrusters fire for 0.2 s before TakeOff lets Update start moving the pod.
		yield return new WaitForSeconds(0.2f);
		
		TakeOff = true;
		AudioController.Play("teleporter_steam02", transform.position, null);
		AudioController.Play("teleporter_LiftOff_01", transform.position, null);
		
		float zRot = (Random.Range(0.0f, 1.0f) < 0.5f) ? -2.5f : 2.5f;
		Vector3 rot = new Vector3(0, 0, zRot);
		// Shakes through the main camera's component rather than the tile map's shake used on
		// landing, with the same settings.
		Camera.main.GetComponent<Thinksquirrel.Utilities.CameraShake>().Shake(Thinksquirrel.Utilities.CameraShake.ShakeType.CameraMatrix, 3, Vector3.one, rot, 0.02f, 50.0f, 0.1f, 1.0f, true );
		
	}
	
}
