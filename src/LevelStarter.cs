/*
 * Places the player at the start of a level. Go chooses one of the registered starting locations
 * and moves the camera there. When the fade-in canvas drops to half alpha, Update calls
 * DoTeleport. That drops a teleporter from above, starts the music and level timer, and removes
 * the unused starting locations. Update also keeps a smoothed frame time and turns off the lens
 * effect when the frame rate falls below 30.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelStarter : MonoBehaviour
{
	private List<Transform> startingLocations;
	public int positionInList = 0;
	public DTileMap tileMap;
	public bool spawnedPlayer;
	private bool spawnedTeleporter;
	public GameObject PlayerPrefab;
	private Vector3 StartingPosCameraOffset;
	public bool AutoTeleport = true;
	public bool HubAutoSpawn;
	
	public CanvasGroup FadeInCanvas;
	private bool fadedIn;
	
	private Color fadeInEndColour;
	
	public Teleporter Teleporter;
	
	public AlarmManager alarmManager;
	
	public MapObjectSpawner mapObjectSpawner;
	
	public GameObject AudioControllerPrefab;
	
	void Awake(){
		GameObject AC = Instantiate(AudioControllerPrefab, transform.position, Quaternion.identity) as GameObject;
		AC.name = "_AudioController";
	}
	
	public void Go(){
		StartingPosCameraOffset = new Vector3(0, 8f, 0);
		PrepToTeleport();
	}

	
	/// <summary>
	/// Locations must be registered before Go runs, because PrepToTeleport indexes into this list.
	/// </summary>
	public void RegisterStartingLocation(Transform t){
		if (startingLocations == null){
			startingLocations = new List<Transform>();
		}
		startingLocations.Add(t);
	}
	
	public MusicManager musicManager;
	
	public ScoresheetManager scoreSheetManager;
	
	public SystemData systemData;
	
	private void PrepToTeleport(){
		// The random pick is overridden to index 0 for show builds and for players with fewer than
		// 15 completed heists.
		positionInList = UnityEngine.Random.Range(0, startingLocations.Count);
		if (mapObjectSpawner.playerData.GetIsShowBuild()){
			positionInList = 0;
		}
		if (mapObjectSpawner.playerData.TotalCompletedHeists < 15){
			positionInList = 0;
		}
		Vector3 targetPos = startingLocations[positionInList].position;
		SetCameraPos(targetPos, 40f, 100f, 500f);
		
		// The camera's depth is kept, and only X and Y jump to the start point.
		Camera.main.transform.position = new Vector3(targetPos.x, targetPos.y, Camera.main.transform.position.z);
	}
	
	
	public SENaturalBloomAndDirtyLens lensFX;
	
	private float fpsDeltaTime = 0.0f;
	
	private void DoTeleport(){
		spawnedTeleporter = true;
		mapObjectSpawner.thePlayer.transform.localPosition = startingLocations[positionInList].position;
		Vector3 pos = startingLocations[positionInList].position;
		pos.z = 0.4f;
		// The teleporter spawns 50 units above the start point, tilted -4 degrees, and is launched
		// downward at 50 units per second.
		Teleporter t = Instantiate(this.Teleporter, new Vector3(pos.x, pos.y + 50f, 1), Quaternion.Euler(new Vector3(0f, 0f, -4f))) as Teleporter;
		t.rigidbody.velocity = new Vector3(0f, -50f, 0f);
		t.Setup(mapObjectSpawner);
		musicManager.PlayMusic();
		scoreSheetManager.SetLevelTimer(true);
		// The cop manager's StartingLocation keeps its default of 0 when index 0 was chosen.
		if (positionInList > 0){
			alarmManager.copManager.StartingLocation = positionInList;
		}
		for (int ab = 0; ab < startingLocations.Count; ab++){
			if (ab != positionInList){
				// After this, only the chosen location's object remains.
				Destroy(startingLocations[ab].gameObject);
			}
		}
	}
	
	void Update()
	{
		// This fires once, whatever AutoTeleport is set to, so the fade must go below 0.5 after Go
		// has picked a location.
		if (!fadedIn && FadeInCanvas.alpha <= 0.5f){
			fadedIn = true;
			DoTeleport();
		}
		// Each frame moves the smoothed value a tenth of the way toward the latest frame time.
		fpsDeltaTime += (Time.deltaTime - fpsDeltaTime) * 0.1f;
		float ms = fpsDeltaTime * 1000.0f;
		float fps = 1 / fpsDeltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.0} fps)", ms, fps);
		// Nothing shown here turns the lens effect back on once it has been disabled.
		if (fps < 30f && lensFX.enabled){
			lensFX.enabled = false;
		}
		if (spawnedPlayer){
			return;
		}
		if (spawnedTeleporter){
			return;
		}
		// The manual path below runs only when auto-teleport is off and no teleport has happened
		// yet.
		if (AutoTeleport){
			return;
		}
		if (startingLocations.Count <= 0){
			return;
		}
		if (cInput.GetKeyDown("Action") || cInput.GetKeyDown("Jump") || HubAutoSpawn){
			DoTeleport();
		}
	}
	
	private void SetCameraPos(Vector3 p, float zoom, float zoomspeed, float movespeed){
		CutsceneTarget c = new CutsceneTarget();
		c.TargetPosition = p;
		c.ZoomTarget = zoom;
		c.ZoomSpeed = zoomspeed;
		c.MoveSpeed = movespeed;
	}

		
}
