/*
 * Radar object that turns grey once hacked and stops accepting hacks once the alarm is on. It
 * destroys itself when its health reports dead. Completing a hack on it raises the alarm unless
 * the alarm manager reports the system hacked.
 */
using UnityEngine;

public class RadarArray : MonoBehaviour {

	tk2dSprite theSprite;
	public bool beenHacked = false;
	AlarmManager alarmManager;
	Health ourHealth;
	HackableObject hackComponent;
	
	// Use this for initialization
	void Start () {
		theSprite = GetComponent<tk2dSprite>();
		// The alarm manager is found by object name, so the scene must contain an object named
		// _AlarmManager that carries that component.
		alarmManager = GameObject.Find("_AlarmManager").GetComponent<AlarmManager>();
		ourHealth = GetComponent<Health>();
		hackComponent = GetComponent<HackableObject>();
	}
	
	// Update is called once per frame
	void Update () {
		//Set our colour depending on whether we've been hacked
		if(beenHacked == true){
			theSprite.color = new Color (0.5f,0.5f,0.5f,1.0f);
		}else{
			theSprite.color = Color.blue;
		}
		
		if(alarmManager.AlarmOn == true){
			hackComponent.isActive = false;
		}
		
		if(ourHealth.isDead == true){
			Destroy (gameObject);
		}
	}

	public void OnHackComplete()
	{
		beenHacked = true;
        if (alarmManager.SystemHacked == false)
        {
            alarmManager.SetAlarm(true, false);
            Debug.Log("Security Up!");
        }else{
            Debug.Log("Hacked a Radar Array");
        }
	}
}
