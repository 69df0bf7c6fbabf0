/*
 * Handles a security station's response to the alarm, to damage and to being hacked. Update puts
 * it into an alarmed state once the alarm is on and kills it when its tile is in an explosion. On
 * death it raises the alarm unless it has been hacked. A completed hack registers with the alarm
 * manager and tells every computer linked through InfluenceComputer to drop its alarm. It plays
 * the shutdown clip once every station has been hacked.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;

public class SecurityStation : MonoBehaviour {
    
    //If we've been hacked, stop going off
    public bool beenHacked = false;
    
    AlarmManager alarmManager;
    public Health ourHealth;
    public HackableObject hackComponent;

    public AudioClip ShutDownAudio;

    List<Computer> computersUnderInfluence;

    public SkeletonAnimation ourAnim;

    bool alarmed = false;

    bool destroyed = false;

    public Renderer ourRenderer;

    public Light ourLight;

    public ParticleSystem DeadSmoke;

    public SkeletonAnimation monitorsAnim;

    public Tile ourTile;

	// Use this for initialization
    void Start()
    {
    }

    public void Setup(AlarmManager alarmMan)
    {
        alarmManager = alarmMan;
    }
	
	// Update is called once per frame
	void Update ()
    {
        //Go red & alarmed if an alarm's gone off
        if (alarmed == false && alarmManager.AlarmOn == true && ourHealth.isDead == false)
        {

            // Runs once, guarded by alarmed. It plays the alarmed animations, turns off hacking,
            // turns the light red and removes the player's goggles marker.
            ourAnim.state.SetAnimation(0, "Alarmed_01", false);
            monitorsAnim.state.SetAnimation(0, "Alarmed_01", true);
            hackComponent.isActive = false;
            hackComponent.enabled = false;
            ourLight.color = Color.red;
            
            GameObject.Find("Player").GetComponent<Goggles>().RemoveMarker(transform);
            
            alarmed = true;
        }

        // A station standing in an exploding tile dies at once, whatever health it has left.
        if(ourHealth.isDead == false && ourTile.inExplosion == true){
            ourHealth.SetHealth(0f);
        }

        //Deal with being destroyed
        if (ourHealth.isDead == true && destroyed == false)
        {
            // destroyed makes this block run only on the first dead frame.
            destroyed = true;
            if (beenHacked == false)
            {
                alarmManager.SetAlarm(true, true);
            }


            hackComponent.beingHacked = false;
            hackComponent.isActive = false;
            hackComponent.enabled = false;
            
            GameObject.Find("Player").GetComponent<Goggles>().RemoveMarker(transform);

            Instantiate(DeadSmoke, transform.position + new Vector3(1, 0, -0.3f),Quaternion.identity);

            ourAnim.state.SetAnimation(0, "Destroyed_01", false );
            monitorsAnim.state.SetAnimation(0, "Destroyed_01", true );
        }

        if (ourHealth.isDead == true) { return; }
    }

    //Has the hack completed
    public void OnHackComplete()
    {
        // Registering first means this station is already counted when HackedSecStations is
        // compared with the station total below.
        alarmManager.RegisterHackedSecStation();
        
        beenHacked = true;
        
        GameObject.Find("Player").GetComponent<Goggles>().RemoveMarker(transform);
        
        //Tell all the computers under our influence to remove the alarm
        if (computersUnderInfluence != null)
        {
            foreach (Computer c in computersUnderInfluence)
            {
                c.RequestRemoveAlarm(this);
            }
        }

        //Are we the last to be hacked, play a sound
        if (alarmManager.allSecurityStations.Length == alarmManager.HackedSecStations)
        {
            audio.clip = ShutDownAudio;
            audio.loop = false;
            audio.Play();
        }

        ourAnim.state.SetAnimation(0, "Hacked_01", false);
        monitorsAnim.state.SetAnimation(0, "Hacked_01", true);

        ourLight.color = new Color(0.4f,1,0.5f,1f);
    }
    
    //Get the computers under this one's influence
    public void InfluenceComputer(Computer c)
    {
        // The list is created on first use. List.Add accepts duplicates, so a computer added twice
        // receives RequestRemoveAlarm twice.
        if (computersUnderInfluence == null)
        {
            computersUnderInfluence = new List<Computer>();
        }
        computersUnderInfluence.Add(c);
    }
}
