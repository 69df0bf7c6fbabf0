/*
 * Gives the player toggleable goggles that show or hide markers over computers and security
 * stations, and show or hide the goggles slot on the player's Spine skeleton. Start reads goggle
 * ownership and builds markers only in the level named Map_01; in any other level it just hides
 * the slot, so the marker list stays empty and toggling does nothing. ToggleGoggles flips one
 * shared isOn flag and pushes it to the slot and to every marker. RemoveMarker lets other code
 * drop a marker by its target transform.
 */
using UnityEngine;
using System.Collections.Generic;

public class Goggles : MonoBehaviour {

	public PlayerToolkit toolkit;

	public Health ourHealth;

	bool isOn = false;
	/// <summary>
	/// Set only in Start; while it is false, ToggleGoggles returns at once, so isOn stays false.
	/// </summary>
	bool hasGoggles = false;

	public Marker MarkerPrefab;

	List<Marker> allMarkers = new List<Marker>();

	public SkeletonAnimation anim;
	Spine.Skeleton theSkeleton;
	Spine.Slot GoggleSlot;
	
	void Start () {

		if(Application.loadedLevelName != "Map_01") {
			theSkeleton = anim.skeleton;
			GoggleSlot = theSkeleton.FindSlot("Goggles");
			Show(false);
			return;
		}

		hasGoggles = toolkit.GetGoggles();

		allMarkers = new List<Marker>();
		MarkComputers();
		MarkSecurityStation();
		foreach(Marker m in allMarkers) {
			m.setVisibility(isOn);
		}

		theSkeleton = anim.skeleton;
		GoggleSlot = theSkeleton.FindSlot("Goggles");
		Show(false);
	}

	public bool GetGogglesStatus() {
		return isOn;
	}

	public void ToggleGoggles() {
		if(!hasGoggles) {
			return;
		}
	
		isOn = !isOn;
		Show(isOn);
		
		foreach(Marker m in allMarkers) {
			m.setVisibility(isOn);
		}
	}

	void Show(bool on) {
		if(ourHealth.isDead) {
			return;
		}

		float visible = 0f;
		if(on) {
			visible = 1f;
		}

		// Alpha 1 shows the goggles slot and alpha 0 hides it; while the owner is dead this is
		// skipped and the slot keeps its last alpha.
		GoggleSlot.a = visible;
	}

	void MarkComputers() {
		
		// An upgrade level of zero means no computer markers are made.
		if(toolkit.characterController.playerData.GetUpgradeLevel("Goggles_Computer") == 0) {
			return;
		}
		
		Computer[] computers = toolkit.characterController.mapo.alarmManager.allComputers;
		foreach(Computer c in computers) {
			Marker m = Instantiate(MarkerPrefab, transform.position, Quaternion.identity) as Marker;
			m.Setup(this, c.transform, MarkerType.Computer, true, c.ourRenderer, toolkit.markerUI);
			allMarkers.Add(m);
		}
	}

	void MarkSecurityStation() {

		if(toolkit.characterController.playerData.GetUpgradeLevel("Goggles_Security") == 0) {
			return;
		}

		SecurityStation[] s = FindObjectsOfType(typeof(SecurityStation)) as SecurityStation[];
		foreach(SecurityStation ss in s) {
			Marker m = Instantiate(MarkerPrefab, transform.position, Quaternion.identity) as Marker;
			m.Setup(this, ss.transform, MarkerType.SecurityStation, true, ss.ourRenderer, toolkit.markerUI);
			allMarkers.Add(m);
		}
	}

	public void RemoveMarker(Transform target) {
		// Iterates a copy so removing from the list inside the loop is allowed; only the first
		// marker matching the target is destroyed.
		foreach(Marker m in allMarkers.ToArray()) {
			if(m.GetTarget() == target) {
				allMarkers.Remove(m);
				Destroy(m.gameObject);
				return;
			}
		}
	}
}
