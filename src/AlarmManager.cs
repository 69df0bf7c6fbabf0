/*
 * Tracks the level's alarm and security state. Setup gathers every laser, computer, station,
 * enemy, room light, exterior door and trap in the scene. It ties each computer to nearby room
 * lights and to any security station within a level-dependent range. SetAlarm raises the alarm
 * once per level, starting the bells, cops, music and lasers. Hacked computers and stations are
 * counted through the Register methods; when the hacked-station count reaches the number of
 * stations, cameras, lasers and traps shut off, exterior doors open and hostile drones are
 * destroyed. RegisterPlayer and Setup must run before SetAlarm, which uses the player camera
 * communicator and the mouth manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AlarmManager : MonoBehaviour
{
    public float AlarmLightIntensity = 0.8f;
    private Laser[] allLasers;
    /// <summary>
    /// Filled at runtime through RegisterSecurityCamera, which skips duplicates;
    /// RegisterHackedSecStation disables every entry once all stations are hacked.
    /// </summary>
    public List<SecCam> allSecurityCameras;
    public Computer[] allComputers;
    public SecurityStation[] allSecurityStations;
    public ElecTrap[] allElecTraps;
    private EnemyAttack[] allEnemies;
    private RoomLight[] allRoomLights;
    private ExteriorDoor[] allExteriorDoors;
    public CC_HueSaturationValue colouriser;
    /// <summary>
    /// Set by HackSystem; while true, SetAlarm ignores calls unless overrideHack is passed.
    /// </summary>
    public bool SystemHacked = false;
    public bool AlarmOn = false;
    public bool PlayerTriggeredAlarm = false;
    public bool PlayerHackedAComputer = false;
    /// <summary>
    /// Counts RegisterHackedComputer calls, not distinct computers; allComputersHacked compares it
    /// with the number of computers found in Setup.
    /// </summary>
    private int hackedComputerCount = 0;
    private int HVTsKilled = 0;
    public Color AlarmLightColour;
    public Color VignetteColour;
    public PlayerData playerData;
	public CopManager copManager;
	public RectTransform highlighterGUI;
	private PlayerCameraCommunicator playerCamCommunicator;
    private Light alarmLight;
    private MouthManager mouthManager;
    public MusicManager musicManager;
    public MapObjectSpawner mapObjectSpawner;
    public Color VisionConeColour;

    public bool HasBasiliskInPosession = false;//throwaway bool

    private bool stopBells = false;
    /// <summary>
    /// Counts RegisterHackedSecStation calls; the shutdown runs on the call that makes it equal to
    /// the station count.
    /// </summary>
    public int HackedSecStations = 0;
    public bool AllSecStationsDisabled = false;

    public void RegisterPlayer(PlayerCameraCommunicator pc, Light l, MouthManager m) {
        playerCamCommunicator = pc;
        alarmLight = l;
        mouthManager = m;
    }

    public void Setup()
    {
        allLasers = FindObjectsOfType(typeof(Laser)) as Laser[];
        allComputers = FindObjectsOfType(typeof(Computer)) as Computer[];
        allSecurityStations = FindObjectsOfType(typeof(SecurityStation)) as SecurityStation[];
        allEnemies = FindObjectsOfType(typeof(EnemyAttack)) as EnemyAttack[];
        allRoomLights = FindObjectsOfType(typeof(RoomLight)) as RoomLight[];
        allExteriorDoors = FindObjectsOfType(typeof(ExteriorDoor)) as ExteriorDoor[];
        allElecTraps = FindObjectsOfType(typeof(ElecTrap)) as ElecTrap[];
        // A room light within 12 world units of a computer is made known to that computer; one
        // light can reach several computers.
        for(int i=0; i<allRoomLights.Length; i++){
            for(int j=0; j<allComputers.Length; j++){
                if(Vector3.Distance(allRoomLights[i].transform.position, allComputers[j].transform.position) <= 12f){
                    allComputers[j].MakeAwareOfRoomLight(allRoomLights[i]);
                }
            }
        }

        float distanceMaxDifference = 0.00f;

        // Search radius between a station and the computers it controls: 20 units on levels 0 and
        // 1, 40 on level 2, 60 beyond.
        switch(playerData.GetLevel()){
            case 0:
            distanceMaxDifference = 20.0f;
            break;
            case 1:
            distanceMaxDifference = 20.0f;
            break;
            case 2:
            distanceMaxDifference = 40;
            break;
            default:
            distanceMaxDifference = 60.0f;
            break;
            
        }
        //Security stations are loaded after computers, computers sometimes not aware of 
        //their station. This bit defines stations computers are aware of industry wide....

            for (int i = 0; i < allSecurityStations.Length; i++)
            {
                allSecurityStations[i].Setup(this);
                

                for (int j = 0; j < allComputers.Length; j++)
                {
					// RegisterAlarmManager runs for every computer inside each station's pass,
					// whatever its distance.
					allComputers[j].RegisterAlarmManager(this);
                    // A computer inside the radius of several stations is tied to each of them; on
                    // level 2, a computer 35 units from one station and 38 from another is alarmed
                    // by both.
                    if(Vector3.Distance(allSecurityStations[i].transform.position, allComputers[j].transform.position) < distanceMaxDifference){
                        allComputers[j].MakeAlarmed(allSecurityStations[i],this);
                        allSecurityStations[i].InfluenceComputer(allComputers[j]);
                    }
                }
            }
    
            // Zeroed so allComputersHacked counts only hacks made after this setup.
            hackedComputerCount = 0;
    }

    public void HackSystem(){
        SystemHacked = true;
    }

    public bool IsAlarmOn(){
        return AlarmOn;
    }

    /// <summary>
    /// The guards run in order. Once the alarm is on, every later call returns here, so it stays on
    /// for the level. A hacked system ignores the call unless overrideHack is true, and a dead
    /// player raises nothing.
    /// </summary>
    public void SetAlarm(bool on, bool overrideHack){
        
        if(AlarmOn){
            return;
        }
        if(SystemHacked && !overrideHack){
            return;
        }
        if(mapObjectSpawner.thePlayer.playerHealth.isDead){
            return;
        }
        AlarmOn = on;
        if(on){
            PlayerTriggeredAlarm = true;
        }
        if(on){
            audio.volume = 1.0f;
            audio.Play();
            // Started by name so the StopCoroutine call in the off branch can stop it; it fades
            // the bells after ten seconds.
            StartCoroutine("StopBells");
            copManager.SpawnCops();
        }else{
            audio.Stop();
            StopCoroutine("StopBells");
        }
        for(int i=0; i<allRoomLights.Length; i++){
            allRoomLights[i].SetAlarmed(true);
        }

        // From level 3 up, exterior doors are forced with false when the alarm sounds, the
        // opposite of the true passed once every station is hacked; destroyed doors are skipped.
        if(playerData.GetLevel()>2){
            for(int i=0; i<allExteriorDoors.Length; i++){
                if(allExteriorDoors[i] != null){
                    allExteriorDoors[i].ForceAction(false);
                }
            }
        }

        AudioController.Play("Spotted",base.transform);
        musicManager.SetAlarmedMusic();
        if(on){
            mouthManager.SetMood(Mood.Upset, 10f);
        }
        foreach (Laser l in allLasers)
            {
        
               l.Activate(true);
        
        }

        // Zoom for the alarmed state: the core level becomes 44 and the camera snaps straight to
        // 40.
        playerCamCommunicator.Target.CoreZoomLevel = 44;
        playerCamCommunicator.Target.SnapZoomTo(40);

    }
    public void RegisterHackedComputer(){
        hackedComputerCount++;
    }

    /// <summary>
    /// False when the scene had no computers, so an empty level never counts as fully hacked.
    /// </summary>
    public bool allComputersHacked(){
        if(allComputers.Length == 0){
            return false;
        }
        if(hackedComputerCount == allComputers.Length){
            return true;
        }else{
            return false;
        }
    }

    public void RegisterHVTkilled(){
        HVTsKilled++;
    }

    public int GetHVTsKilled(){
        return HVTsKilled;
    }

    /// <summary>
    /// Waits ten seconds, then each frame moves the volume 0.3% of the way to zero until it is 0.1
    /// or less; from 1.0 the first frame gives 0.997.
    /// </summary>
    IEnumerator StopBells()
    {
        stopBells = true;
        yield return new WaitForSeconds(10f);
        while(stopBells){
            audio.volume = Mathf.Lerp(audio.volume, 0f, 0.003f);
            if (audio.volume <= 0.1f){
               stopBells = false;}
            yield return null;
        }
    }

    /// <summary>
    /// Checks whether all baddies that can be killed are dead; invincible baddies are not accounted
    /// </summary>
    /// <returns>True if all baddies are dead, false otherwise</returns>
    public bool AreAllEnemiesDead(){
        // Searches the scene on every call; baddies without a health component are passed over
        // like dead ones.
        Baddy[] allbaddies = FindObjectsOfType(typeof(Baddy)) as Baddy[];
		foreach(Baddy b in allbaddies){
            if(b.health != null && !b.health.isDead){
                if(!b.health.isInvincible){
                    return false;
                }else{
                    continue;//If is invincible,then skip this shmuclie...which means it won't tick to fail also
                }
			}
		}
		Debug.Log("All enemies we encountered declared dead!");
		return true;
    }

    public void RegisterSecurityCamera(SecCam s){
        // A camera already in the list is not added a second time.
        if(!allSecurityCameras.Contains(s)){
            allSecurityCameras.Add(s);
        }
    }

    public void RegisterHackedSecStation(){
        HackedSecStations++;
        Debug.Log("Hacked SS: "+HackedSecStations+". Count is "+allSecurityStations.Length);
        // Equality means the shutdown runs only on the call that reaches the station count; with 3
        // stations it fires on the third hack and not again.
        if(allSecurityStations.Length == HackedSecStations){
            AllSecStationsDisabled = true;
            // Marks the system hacked so later SetAlarm calls without overrideHack are ignored.
            HackSystem();
            foreach(SecCam sec in allSecurityCameras){
                if(sec != null){
                    sec.Disable(true);//When you disable the camera, vision cone killed
                }
            }
            foreach(Laser ll in allLasers){
               ll.Activate(false);
            }
            foreach(ElecTrap t in allElecTraps){
                t.Activate(false);
            }
            
            for(int i=0; i<allExteriorDoors.Length; i++){
                if(allExteriorDoors[i] != null){
                    allExteriorDoors[i].ForceAction(true);
                }
            }
            
            //Kill all drones
            FloatingBaddy[] alldronebots = FindObjectsOfType(typeof(FloatingBaddy)) as FloatingBaddy[];
            if(alldronebots != null){
            
                // Friendly drones are left alone; hostile ones lose 100 health and get a random
                // tilt of -30 to 29 degrees.
                foreach(FloatingBaddy db in alldronebots){
                    
                    if(db.friendly){
                        //It is fine for the drone...dude is emp'd already and targeting=dead anyway
                    }else{
                        db.health.ChangeHealth(-100f);//kill and explode, someone must of pressed a killz button
                        db.transform.localEulerAngles = new Vector3(0,0,Random.Range(-30,30));//slight mod so doesnt fly off side
                    }
                }
                
            }
        }
    }

}
