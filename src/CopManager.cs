/*
 * Schedules police arrivals once per level. SpawnCops reads the security level to pick a
 * response-time window, stretches it by the police-interference upgrade, and then starts two
 * timers. The first timer drops a police copter above the map. The second timer, running on half
 * the window, drives a cop van in from each level edge. SpawnBasiliskCops schedules two skull
 * copters on their own short random delays and with randomised attack settings.
 */
using UnityEngine;
using System.Collections;

public class CopManager : MonoBehaviour
{
	private int MaxCops = 10;
	public Baddy PoliceCopterPrefab;
	public Baddy PoliceBotPrefab;
	public Baddy SkullCopter;
	public DTileMap tileMap;
	public PlayerData playerData;
	public BaddyPlacementManager baddyPlacementManager;
	public MapObjectSpawner mapObjectSpawner;
	public LevelStarter levelStarter;
	
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
	
	public AlarmManager alarmMgr;
	public BaddyPlacementManager baddyPlacementMgr;
	
	public int StartingLocation = 0;
	
	public CopVan CopVanPrefab;
	
	private int CopCount = 0;
	public bool SpawnedFloorCops;
	
	private bool spawnedCops;
	
	private int SecLevel;
	private float ResponseTimeMin;
	private float ResponseTimeMax;
	
	private GameObject LeftStart;
	private GameObject RightStart;
	
	/// <summary>
	/// The spawnedCops guard means later calls do nothing, so the response window is worked out
	/// only once.
	/// </summary>
	public void SpawnCops(){
		if (spawnedCops){
			return;
		}
		else {
			spawnedCops = true;
			SecLevel = playerData.GetLevel();
			// A level outside 0 to 5 matches no case, leaving both bounds at their previous
			// values.
			switch (SecLevel){
				case 0 : {
					ResponseTimeMin = 40;
					ResponseTimeMax = 180;
				} break;
				case 1 : {
					ResponseTimeMin = 30;
					ResponseTimeMax = 140;
				} break;
				case 2 : {
					ResponseTimeMin = 30;
					ResponseTimeMax = 100;
				} break;
				case 3 : {
					ResponseTimeMin = 30;
					ResponseTimeMax = 90;
				} break;
				case 4 : {
					ResponseTimeMin = 30;
					ResponseTimeMax = 80;
				} break;
				case 5 : {
					ResponseTimeMin = 8;
					ResponseTimeMax = 10;
				} break;
			}
			
			// For example, level 2 gives 30 to 100 seconds, and interference level 2 turns that
			// into 90 to 200.
			switch (playerData.GetUpgradeLevel("PoliceInterference")){
				case 1 : {
					ResponseTimeMin *= 2f;
					ResponseTimeMax *= 1.5f;
				} break;
				case 2 : {
					ResponseTimeMin *= 3f;
					ResponseTimeMax *= 2f;
				} break;
				case 3 : {
					ResponseTimeMin *= 4f;
					ResponseTimeMax *= 3f;
				} break;
			}
			
			// Show builds override every earlier adjustment with a fixed window of 90 to 110
			// seconds.
			if (playerData.GetIsShowBuild()){
				ResponseTimeMin = 90;
				ResponseTimeMax = 110;
			}
			
			StartCoroutine("WaitForCopter");
			StartCoroutine("WaitForCops");
		}
	}
	
	IEnumerator WaitForCopter(){
		float Seconds = Random.Range(ResponseTimeMin, ResponseTimeMax);
		yield return new WaitForSeconds(Seconds);
		// The copter spawns 50 units above the top edge of the map at its horizontal middle,
		// facing left.
		Baddy c = baddyPlacementManager.PlaceBaddyAt(PoliceCopterPrefab, tileMap.RealWorldPosition(tileMap.size_x / 2, tileMap.size_y) + new Vector3(0, 50, -1), CharacterDirection.Left); 
		c.Setup(tileMap, mapObjectSpawner.thePlayer.playerHealth, levelStarter, alarmMgr, baddyPlacementMgr);
	}
	
	IEnumerator WaitForCops(){
		// Halving both bounds brings the vans in earlier than the copter; a window of 90 to 200
		// gives 45 to 100 seconds.
		float Seconds = Random.Range(ResponseTimeMin / 2, ResponseTimeMax / 2);
		yield return new WaitForSeconds(Seconds);
		
		// The blockers are looked up by name only when the vans spawn, so both objects must exist
		// by then.
		LeftStart = GameObject.Find("LevelBlocker_left");
		RightStart = GameObject.Find("LevelBlocker_right");
		
		// The left van starts 40 units beyond the left blocker and is told to stop 35 units inside
		// it.
		CopVan vanleft = Instantiate(CopVanPrefab, new Vector3((LeftStart.transform.position.x - 40f), (tileMap.groundLevel_left * 4) + 1.6f, 1), Quaternion.identity) as CopVan;
		vanleft.moveTo = LeftStart.transform.position + new Vector3(35f, 0f, 0f);
		vanleft.ourDirection = CharacterDirection.Right;
		vanleft.Setup(this);
		
		// The right van's body is mirrored on X so it faces left, and it drives toward a point 20
		// units past the map's far edge.
		CopVan vanright = Instantiate(CopVanPrefab, new Vector3((RightStart.transform.position.x + 40f), (tileMap.groundLevel_right * 4) - 2, 1), Quaternion.identity) as CopVan;
		vanright.moveTo = new Vector3((tileMap.size_x * 4) + 20, 0f, 0f);
		vanright.ourDirection = CharacterDirection.Left;
		vanright.SetBodyScale(new Vector3(-1f, 1f, 1f));
		vanright.Setup(this);
		
		SpawnedFloorCops = true;
		
	}
	
	public void SpawnBasiliskCops(){
		for (int i = 0; i < 2; i++){
			StartCoroutine("SpawnBasiliskCopter");
		}
	}
	
	IEnumerator SpawnBasiliskCopter(){
		// Integer Random.Range excludes the upper bound, so the delay is a whole number from 5 to
		// 19 seconds.
		float Seconds = Random.Range(5, 20);
		yield return new WaitForSeconds(Seconds);
		Baddy c = baddyPlacementManager.PlaceBaddyAt(SkullCopter, tileMap.RealWorldPosition(Random.Range(0, (tileMap.size_x)-1), tileMap.size_y) + new Vector3(0, 50, -1), CharacterDirection.Left); 
		c.Setup(tileMap, mapObjectSpawner.thePlayer.playerHealth, levelStarter, alarmMgr, baddyPlacementMgr);
		// The cast assumes the SkullCopter prefab's Baddy is a CopterBaddy.
		CopterBaddy x = c as CopterBaddy;
		x.copterAttack.AttackingCooldown = Random.Range(7, 10);
		x.desiredFlightSpeed = Random.Range(1f, 2.5f);
		x.attackTime = Random.Range(0.2f, 0.8f);
		x.prepTime = Random.Range(5, 8);
		x.chanceToHitRegardless = 0f;
	}
	 
}
