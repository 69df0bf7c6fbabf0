/*
 * Watches this object's Health. On the first frame it is dead, it reports the kill to the alarm
 * manager and removes the player's goggle marker, doing both only once.
 */
using UnityEngine;

public class HVT : MonoBehaviour {

	Health health;
	
	bool toldAlarmManager;
	
	AlarmManager alarmManager;
	
	// Use this for initialization
	void Start () {
		alarmManager = GameObject.Find("_AlarmManager").GetComponent<AlarmManager>();
		health = GetComponent<Health>();
	}
	
	// Update is called once per frame
	void Update () {
		if (!toldAlarmManager) {
			if (health.isDead) {
				alarmManager.RegisterHVTkilled();
				GameObject.Find("Player").GetComponent<Goggles>().RemoveMarker(transform);
				
				toldAlarmManager = true;
			}
		}
	}
}
