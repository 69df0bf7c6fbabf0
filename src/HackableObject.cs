/*
 * Tracks one player's hack of an object. ActionHack starts or continues the hack: it stores the
 * hacker, its sensor and controller, and starts the typing sounds. Update ends the hack once the
 * object leaves the hacker's sensor, and OnActionUp does the same through EndHack, which throws
 * away unfinished progress. HackPercent is not advanced here; Hacked sets it to 1 and sends
 * OnHackComplete to both the hacker and this object, for example to ElecTrap.
 */
using UnityEngine;
using System.Collections;

public class HackableObject : MonoBehaviour {

	public bool beingHacked;
	public float HackPercent;
	public float allowableDistance = 3f;
	public bool isHacked;
	private GameObject hacker;
	public bool IsPhysical = true;
	private SolviLiaCharacterController hackerController;
	private Sensor hackerSensor;
	public Vector3 HackGUIOffset;
	public int SkillLevelRequired;
	public Health ourHealth;
	public Transform myTransform;

	public BasicUILabel basicLabel;
	public BasicUILabel ourLockedLabel;

	public bool isActive = true;

	public string ObjectType = "object";

	public float ThisObjectHackSlowdown = 1;



	void Start() {
		myTransform = transform;
	}

	void Update() {

		if (!isActive) {
			return;
		}

		// Moving out of the hacker's sensor cancels the hack.
		if (beingHacked && hackerSensor != null && !hackerSensor.Contains(gameObject)) {
			EndHack();
		}

	}

	public void DisplayLockedMessage(AlarmManager alarmManager) {

		// One locked label at a time; once it destroys itself after a second, Unity's null check
		// passes again.
		if (ourLockedLabel != null) {
			return;
		}

		if (basicLabel == null) {
			return;
		}

		if (ourHealth == null) {
			return;
		}

		if (ourHealth.isDead) {
			return;
		}

		ourLockedLabel = Instantiate(basicLabel, transform.position + (new Vector3(0, 2, 0)), Quaternion.identity) as BasicUILabel;
		ourLockedLabel.ourTransform.SetParent(alarmManager.highlighterGUI);
		ourLockedLabel.SetToPosition(transform, new Vector3(0f, 3, -0.3f));
		ourLockedLabel.MoveUp(0.8f, 0.4f);
		ourLockedLabel.DestroyAfterTime(1f);
		ourLockedLabel.SetText("LOCKED");
		ourLockedLabel.SetTextColour(Color.black);
		ourLockedLabel.SetBGColour(Color.white);

	}

	public void Hacked() {
		isHacked = true;
		HackPercent = 1f;
		beingHacked = false;

		if (hacker!= null) {
			// DontRequireReceiver lets objects without an OnHackComplete handler ignore the
			// message.
			hacker.SendMessage("OnHackComplete", SendMessageOptions.DontRequireReceiver);
		}
		hacker = null;
		gameObject.SendMessage("OnHackComplete", SendMessageOptions.DontRequireReceiver);
	}

	public void ResetAsHackable() {
		isHacked = false;
		HackPercent = 0f;
		beingHacked = false;
		hacker = null;
	}

	public void ActionHack(SolviLiaCharacterController theHacker) {

		if (!enabled || !isActive) {
			return;
		}

		// Only the first caller becomes the hacker, and repeat calls keep that hacker without
		// restarting Type.
		if (hacker == null) {
			hacker = theHacker.gameObject;
			hackerSensor = theHacker.sensor;
			hackerController = theHacker;
			StartCoroutine("Type");
		}
		
		if (!isHacked) {
			// The select sound plays only on the switch into hacking.
			if (!beingHacked) {
				AudioController.Play("projector_select01", myTransform, 1f, 0f, 0f);
			}
			beingHacked = true;
			hackerController.CharacterState = CharacterState.Hacking;
		}

	}

	public void OnActionUp() {
		EndHack();
	}

	public void EndHack() {

		if (beingHacked) {
			AudioController.Play("projector_off01", myTransform, 1f, 0f, 0f);
		}

		beingHacked = false;
		hacker = null;
		hackerSensor = null;

		// Unfinished progress is lost, while a finished hack keeps 1.
		if (HackPercent < 1) {
			HackPercent = 0f;
		}

		StopCoroutine("Type");

	}


	IEnumerator Type() {

		// The typing sounds start after half a second.
		yield return new WaitForSeconds(0.5f);

		while (beingHacked) {

			AudioController.Play("Typewriter", myTransform, 1f, 0f, 0f);
			yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));

		}

	}
}
