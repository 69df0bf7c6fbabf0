/*
 * Populates a finished tile map with its interactive objects, its two level exits, the player and
 * the follow-on placement systems, once per level. Update polls until the tile map reports it is
 * finished, then runs SetUpObjects a single time, guarded by isFinished, and follows it with
 * background and sky setup. SetUpObjects reseeds Unity's random generator from the map seed, walks
 * every tile to spawn objects, registers both exits, puts the player at whichever exit the level
 * starter picked, and then hands off to baddy, hazard, shutter and alarm setup. On levels other
 * than the top security level, a coroutine keeps scattering gold through ScatterGold until at
 * least 100 worth has been placed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MapObjectSpawner : MonoBehaviour 
{
	public bool isFinished;
	public DTileMap 							tileMap;
	public PlayerData 					playerData;
	public LayerMask 					    mask;
	public CameraManager				cameraManager;
	public SolviLiaCharacterController		PlayerPrefab;
	public InteriorDoor 					InteriorDoor;
	public ExteriorDoor						ExteriorDoor;
	public Computer							Computer;
	public Window							Window;
	public Transform						Exit;
	public Spikes							Spikes;
	public ElecTrap							ElecTrap;
	public Transform						Frazzler;
	public Transform						Cover;
	public SecurityStation					SecurityStation;
	public Basilisk 						DevilsBasilisk;
	public Transform 						Laser;
	public Transform 						Gold;
	public AlarmManager						alarmManager;
	public BaddyPlacementManager			baddyPlacementManager;
	public HazardPlacementManager			hazardPlacementManager;
	public BackgroundGenerator				backgroundGenerator;
	public WeatherManager 					weatherManager;
	public RooftopManager					roofManager;
	public PlayerNameUI						playerNameUI;
	public LightningBlackoutManager			lighningBlackoutManager;
	public ToolkitUI						toolkitUI;
	public Transform						MarkerUI;
	public ScoresheetManager				scoresheetManager;
	public UseProgressUI					useUI;
	public SecurityShutterManager 			secShutterManager;
	public HighlighterGUI					highlighterGUI;
	public TutorialTrigger					tutTriggerPrefab;
	/// <summary>
	/// Running total of the worth of every computer and gold piece spawned here; nothing in this
	/// class resets it.
	/// </summary>
	public int								TotalLevelWorth;
	public GoldLabel						goldLabelSystem;
	/// <summary>
	/// Z depth used only for doors; the other spawned objects pass 0, -0.1 or 1 directly.
	/// </summary>
	private		float		standardObjectDepth	= 0.6f;	
	public 		float		standardCharacterDepth = 0.4f;						
	private		bool		spawnedSecurityStation;
	public SolviLiaCharacterController 	thePlayer;
	public LevelStarter					levelStarter;
	public List<GoldPool>				GoldPool;	
	/// <summary>
	/// Assigned only at level 0, for an exterior-door tile in column 0 that gets turned into an
	/// interior door.
	/// </summary>
	public InteriorDoor					frontDoor;
	/// <summary>
	/// Counts only gold placed by ScatterGold. Computers add to TotalLevelWorth but not to this, so
	/// the 100 target in GuaranteeHundredGold is met by gold alone.
	/// </summary>
	private int							TotalCashWorth;
	void Start ()
	{
	}

	/// <summary>
	/// Runs every frame but does its work only once. The tileMap check must come first because
	/// SetUpObjects reads map_data, and isFinished blocks every later frame.
	/// </summary>
	void Update ()
	{		
		//wait for the map to finish setting up!
		if (!tileMap.isFinished) return;
		
		//make sure to only do this once
		if (isFinished)	return;		
		
		//set up all the objects in our level
		SetUpObjects();
		
		//set up the levels backgrounds and skies
		backgroundGenerator.SetupBackgrounds();
		backgroundGenerator.SetupSky();
		
		//ok now we're done!
		isFinished = true;
		// Forces a full garbage collection right after the one-off burst of instantiation.
		GC.Collect();
	}
		
	void SetUpObjects ()
	{
		// From here on, the door, trap and gold rolls follow from the map's seed. A Random call
		// placed before this line would not be covered by that seed.
		UnityEngine.Random.seed = tileMap.SeedActual;
		// Only the Cover and Danger cases assign this, so those objects can be parented under the
		// spawner after the switch.
		GameObject TempObject = null;
		// cycle through the whole map and do stuff with certain tileTypes
		for (int x = 0; x < tileMap.size_x; x++)
		{
			for (int y = 0; y < tileMap.size_y; y++)
	        {
				// Each object is placed at its tile index times GetColliderSize. For example, with
				// a collider size of 2, tile (3,5) is placed at (6,10).
				switch (tileMap.map_data[x,y].GetTileType())
				{
				case TileType.InteriorDoor:
					// At level 0 every door stays an interior door.
					if (playerData.GetLevel() == 0) 
					{										
						InteriorDoor newDoor = Instantiate(InteriorDoor, new Vector3(x*tileMap.GetColliderSize(),y*tileMap.GetColliderSize(), standardObjectDepth), Quaternion.identity) as InteriorDoor;	
						newDoor.Setup(tileMap, x, y, this);
						tileMap.map_data[x,y].interiorDoor = newDoor;
					}
					else 
					{
						// The chance of turning the door into an exterior door grows with level.
						// At level 2 it is 2/7, about 0.29; from level 7 up it reaches 1, so every
						// such door converts.
						if (UnityEngine.Random.Range(0.0f,1.0f) <= (float)playerData.GetLevel()/7.0f)
						{
							ExteriorDoor newExteriorDoor = Instantiate(ExteriorDoor, new Vector3(x*tileMap.GetColliderSize(),y*tileMap.GetColliderSize(), standardObjectDepth), Quaternion.identity) as ExteriorDoor;	
							newExteriorDoor.Setup(tileMap, x, y, this);
							tileMap.map_data[x,y].exteriorDoor = newExteriorDoor;
							// The tile type is rewritten so that later readers of map_data see an
							// exterior door here.
							tileMap.map_data[x,y].SetTileType(TileType.ExteriorDoor);
						}
						else 
						{
							InteriorDoor newInteriorDoor = Instantiate(InteriorDoor, new Vector3(x*tileMap.GetColliderSize(),y*tileMap.GetColliderSize(), standardObjectDepth), Quaternion.identity) as InteriorDoor;	
							newInteriorDoor.Setup(tileMap, x, y, this);
							tileMap.map_data[x,y].interiorDoor = newInteriorDoor;
						}
					}
					tileMap.map_data[x,y].SetToMaxHeatLevel();
					break;			
				case TileType.ExteriorDoor:
					// At level 0 exterior doors are downgraded to interior doors, the reverse of
					// the case above.
					if (playerData.GetLevel() == 0) 
					{										
						InteriorDoor newDoor = Instantiate(InteriorDoor, new Vector3(x*tileMap.GetColliderSize(),y*tileMap.GetColliderSize(), standardObjectDepth), Quaternion.identity) as InteriorDoor;	
						tileMap.map_data[x,y].interiorDoor = newDoor;	
						tileMap.map_data[x,y].SetTileType(TileType.InteriorDoor);
						newDoor.Setup(tileMap, x, y, this);
						if(x == 0)
						{	
							frontDoor = newDoor;
						}
					} 
					else 
					{
						ExteriorDoor newExteriorDoor = Instantiate(ExteriorDoor, new Vector3(x*tileMap.GetColliderSize(),y*tileMap.GetColliderSize(), standardObjectDepth), Quaternion.identity) as ExteriorDoor;	
						tileMap.map_data[x,y].exteriorDoor = newExteriorDoor;
						newExteriorDoor.Setup(tileMap, x, y, this);
					}
					tileMap.map_data[x,y].SetToMaxHeatLevel();
					break;
				case TileType.Computer:
					Computer newComputer = Instantiate(Computer, new Vector3(x*tileMap.GetColliderSize(), y*tileMap.GetColliderSize(), 0), Quaternion.identity) as Computer;		
					newComputer.Setup(playerData, goldLabelSystem, alarmManager);
					// Adds the computer's declared worth to the level total, but not to
					// TotalCashWorth.
					TotalLevelWorth += newComputer.DeclareWorth();
					tileMap.map_data[x,y].SetToMaxHeatLevel();
					break;		
				case TileType.Window:
					Window newWindow = Instantiate(Window, new Vector3(x*tileMap.GetColliderSize(), y*tileMap.GetColliderSize(), 0), Quaternion.identity) as Window;	
					newWindow.Setup(playerData);
					newWindow.SetDirection(tileMap.map_data[x,y].GetDirection());
					if (tileMap.map_data[x,y].isReinforced)
					{
						newWindow.Reinforce(1);
					}
					break;		
				case TileType.Skylight:
					// Skylights reuse the Window prefab, rotated 90 degrees about Z, and get no
					// direction.
					Window newSkylight = Instantiate(Window, new Vector3(x*tileMap.GetColliderSize(), y*tileMap.GetColliderSize(), 0), Quaternion.Euler(new Vector3(0,0,90))) as Window;	
					newSkylight.Setup(playerData);
					if (tileMap.map_data[x,y].isReinforced)
					{
						newSkylight.Reinforce(1);
					}
					tileMap.map_data[x,y].SetToMaxHeatLevel();	
					break;						
				case TileType.Spikes:
					// ElecTrap appears only from level 3 up, and only when Random.value exceeds
					// this threshold. That gives a 0.6 chance at level 3 and from level 5 up, and
					// a 0.35 chance at level 4.
					float probabilityElectricity = 0.4f;
					if (playerData.GetLevel() == 4)
						probabilityElectricity = 0.65f;
					if (playerData.GetLevel() >=3 && UnityEngine.Random.value > probabilityElectricity)
					{
						ElecTrap newTrap = Instantiate(ElecTrap, new Vector3(x*tileMap.GetColliderSize(), y*tileMap.GetColliderSize(), 0), Quaternion.identity) as ElecTrap;	
						tileMap.map_data[x,y].SetToMaxHeatLevel();	
						newTrap.Setup(tileMap, x, y, levelStarter);
						// Both branches read the tile at y-1, so spike tiles are expected above
						// row 0.
						newTrap.TileUnder = tileMap.map_data[x,y-1];
					}
					else
					{
						Spikes newSpikes = Instantiate(Spikes, new Vector3(x*tileMap.GetColliderSize(), y*tileMap.GetColliderSize(), 0), Quaternion.identity) as Spikes;	
						tileMap.map_data[x,y].SetToMaxHeatLevel();									
						newSpikes.Setup(tileMap, x, y);
						// Spikes are parented to the tile beneath them, so they follow that tile's
						// transform.
						newSpikes.transform.SetParent(tileMap.map_data[x,y-1].myTransform);
					}
					break;		
				case TileType.Cover:	
					TempObject = Instantiate(Cover.gameObject, new Vector3(x*tileMap.GetColliderSize(), y*tileMap.GetColliderSize(), 0), Quaternion.identity) as GameObject;	
					break;							
				case TileType.SecurityStation:						
					SecurityStation newStation = Instantiate(SecurityStation, new Vector3(x*tileMap.GetColliderSize(), y*tileMap.GetColliderSize(), 0), Quaternion.identity) as SecurityStation;	
					newStation.name = "SecurityStation";
					spawnedSecurityStation = true;
					newStation.ourTile = tileMap.map_data[x,y];
					tileMap.map_data[x,y].SetToMaxHeatLevel();	
					// Right-facing stations are mirrored with a negative X scale.
					if (tileMap.map_data[x,y].GetDirection() == ObjectDirection.Right)
					newStation.transform.localScale = new Vector3(-1,1,1);
					break;							
				case TileType.Danger:	
					TempObject = Instantiate(Frazzler.gameObject, new Vector3(x*tileMap.GetColliderSize(), y*tileMap.GetColliderSize(), -0.1f), Quaternion.identity) as GameObject;	
					tileMap.map_data[x,y].SetToMaxHeatLevel();	
					break;				
				case TileType.DevilsBasilisk:	
					Basilisk newBasilisk = Instantiate(DevilsBasilisk, new Vector3(x*tileMap.GetColliderSize(), y*tileMap.GetColliderSize(), 1), Quaternion.identity) as Basilisk;	
					newBasilisk.name = "DevilsBasilisk";
					newBasilisk.Setup(alarmManager);
					tileMap.map_data[x,y].SetToMaxHeatLevel();	
					break;
				}			
				
				if (TempObject != null)
				{
					TempObject.transform.parent = this.gameObject.transform;
				}
			}
		}
		
		//set up our LEVEL STARTS
		Vector3 pos = new Vector3(tileMap.GetColliderSize()*-8, tileMap.groundLevel_left*tileMap.GetColliderSize(), 1);
		// Each exit sits eight tiles beyond its edge of the map, at that side's ground height, and
		// the left exit is registered first.
		GameObject newExit = Instantiate(Exit.gameObject, pos, Quaternion.identity) as GameObject;
		levelStarter.RegisterStartingLocation(newExit.transform);
		Vector3 right_pos = new Vector3(tileMap.GetColliderSize()*(tileMap.size_x+8), tileMap.groundLevel_right*tileMap.GetColliderSize(), 1);
		GameObject newRightExit = Instantiate(Exit.gameObject, right_pos, Quaternion.identity) as GameObject;
		levelStarter.RegisterStartingLocation(newRightExit.transform);
		// Go runs after both locations are registered; the player spawn below reads the
		// positionInList it leaves.
		levelStarter.Go();
				
		//early levels, make sure there is 100 gold, otherwise there is no point!
		if (playerData.GetLevel() != tileMap.maxSecurityLevel)
			StartCoroutine("GuaranteeHundredGold");
		
		//spawn the player to suit
		Vector3 StartPosition = new Vector3(pos.x, pos.y, 0.4f);
		// positionInList 1 is the second location registered, the right exit. Any other value
		// spawns the player at the left exit, at Z 0.4.
		if (levelStarter.positionInList == 1)
			StartPosition = new Vector3(right_pos.x, right_pos.y, 0.4f);
		// The player has to exist before the UI and toolkit links below, because all of them read
		// thePlayer.
		thePlayer = Instantiate(PlayerPrefab, StartPosition, Quaternion.identity) as SolviLiaCharacterController;	
		thePlayer.Setup(this);
		thePlayer.gameObject.name = "Player";
		thePlayer.insideOutside.Setup(weatherManager);
		playerNameUI.SetData(playerData.GetCharacterName(), playerData.GetCurrentRun(), thePlayer.transform);
		toolkitUI.FindPlayer(thePlayer.myTransform);
		thePlayer.playerToolkit.toolkitUI = toolkitUI;
		thePlayer.playerToolkit.markerUI  = MarkerUI;
		
		//now the important things like baddies and hazards!
		baddyPlacementManager.SetupBaddySystem();
		hazardPlacementManager.PlaceHazards();
		
		// Shutters are placed from level 2 up, or at any level in a show build. DoShutters itself
		// places none at level 5.
		if (playerData.GetLevel() >= 2 || playerData.GetIsShowBuild())
		{
			secShutterManager.DoShutters();
		}	
		
		alarmManager.Setup();
	}
	
	/// <summary>
	/// Each frame, sweeps the map's interior, two tiles in from every edge, and calls ScatterGold
	/// for each tile. The sweep repeats every frame until placed gold reaches 100.
	/// </summary>
	IEnumerator GuaranteeHundredGold()
	{
		while (TotalCashWorth < 100)
		{
			for (int x = 2; x < tileMap.size_x-2; x++)
			{
				for (int y = 2; y < tileMap.size_y-2; y++)
				{
					ScatterGold(x,y);
				}
			}
			yield return null;
		}					
	}		
	
	void ScatterGold(int x, int y)
	{
		// The roll is drawn before the checks, so every tile visited uses up one random value even
		// when the method returns early.
		float rando = UnityEngine.Random.Range(0.0f,1.0f);
			
		//looking for empty tiles
		if (tileMap.map_data[x,y].GetTileType() != TileType.Empty)
			return;
		
		//looking for the heatiest of floors!
		if (tileMap.map_data[x, y-1].GetTileType() == TileType.Wall && tileMap.map_data[x, y-1].isCoolEnough(1))
		{
			//throw some gold in!
			if (rando < Maths.GetFloatAsBetween(playerData.GetLevel(), 0, 10, 0.2f, 0.05f))
			{													
				// Gold prefabs come from the pool entry indexed by the player's level. An empty
				// list places nothing and also skips the heat increase below.
				int gLength = GoldPool[playerData.GetLevel()].LevelGoldTypes.Count;
				if (gLength == 0)
					return;
				// GetFloorPosition drops the gold straight down from the tile's world position
				// onto the surface below.
				Gold newGold = Instantiate(GoldPool[playerData.GetLevel()].LevelGoldTypes[UnityEngine.Random.Range(0, gLength)], GetFloorPosition(tileMap.RealWorldPosition(x,y)), Quaternion.identity) as Gold;
				newGold.transform.parent = transform;
				newGold.Setup(playerData, alarmManager, goldLabelSystem);
				int goldWorth = newGold.GetWorth();
				TotalLevelWorth += goldWorth;
				TotalCashWorth += goldWorth;
			}
			// The empty tile's heat is raised whether or not gold spawned, provided the floor
			// check above passed.
			tileMap.map_data[x,y].AddToHeatLevel(1);
		}		
	}
	
	/// <summary>
	/// Casts straight down against mask with no length limit. It returns the hit point only when
	/// the first collider hit is not a trigger, and Vector3.zero otherwise.
	/// </summary>
	public Vector3 GetFloorPosition (Vector3 fromPos)
	{
		RaycastHit hit;		
		if (Physics.Raycast(fromPos, -Vector3.up, out hit, Mathf.Infinity, mask))
		{
			if (!hit.collider.isTrigger)
			{
				return hit.point; 
			}
		}
		return Vector3.zero;
	}
			
	void AddArrayship ()
	{	
	}
}

/// <summary>
/// Per-level list of gold prefabs; ScatterGold indexes the surrounding list by the player's level.
/// </summary>
[System.Serializable]
public class GoldPool
{
	public List<Gold>			LevelGoldTypes;
}
