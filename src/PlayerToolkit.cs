/*
 * Hold-to-open tool menu for the player. Start reads upgrade levels from PlayerData once into the
 * got flags. Update opens the toolkit menu while Tools or ToolsAlt is held and closes it on
 * release, and closing fires whatever tool the menu has selected. Bullet time runs while the menu
 * is open.
 */
using UnityEngine;

public class PlayerToolkit : MonoBehaviour
{
	private	PlayerData					playerData;
	
	public	SolviLiaCharacterController	characterController;

	private BulletTime       bulletTime;
	
	public ToolkitMenu toolkitMenu;
	public bool			toolkitOpen;
	float				angle;
	
	private ToolkitTools	currentToolkitTool;
	
	public	Goggles			goggles;


	private bool gotGoggles;
	private bool	gotBombs;
	private bool	gotPurge;
	private bool	gotRemoteDetonate;
	private bool	gotBotConfuse;
	private bool	gotBugs;
	private bool	gotLocalEMP;
	public bool gotTeleporter;
	
	public Transform		myTransform;
	
	public ToolkitUI		toolkitUI;
	
	public Transform 		markerUI;
	
	public float			GoldCounter = 1f;
	
	void Start()
	{
		currentToolkitTool = ToolkitTools.None;
		bulletTime = Camera.main.GetComponent<BulletTime>();
		playerData = characterController.playerData;
		
		GotAnyGogglesUpgrades();
		GotBombsUpgrade();
		GotPurgeUpgrade();
		GotRemoteDetonateUpgrade();
		GotBotConfuse();
		GotBugsUpgrade();
		GotLocalEMPUpgrade();
		GotTeleporterUpgrade();
	}

	void Update()
	{
		if (Application.loadedLevelName == "Hub_01") return;
		
		if (PauseManager.Instance.IsPaused()) return;
		
		// GoldCounter decays by 0.05 per second of scaled time and is held within 1 to 2.5, so
		// from 2.0 it reaches 1 after 20 seconds.
		if (GoldCounter > 1f) 
		{
			GoldCounter -= 0.05f * Time.deltaTime;
		}
		if (GoldCounter < 1f) GoldCounter = 1f;
		
		if (GoldCounter > 2.5f) GoldCounter = 2.5f;
 
		// When the player can't interact, an open toolkit is closed, which also fires its selected
		// tool.
		if (!characterController.playerHealth.isInteractable())
		{
			if (toolkitOpen) closeToolkit();
			return;
		}
 
		if ( cInput.GetButton("Tools") || cInput.GetButton("ToolsAlt") ) {
			// Opens once per hold, only with Action not held and the player spawned; while held
			// and already open, nothing more happens here.
			if (!cInput.GetButton("Action") && characterController.mapo.levelStarter.spawnedPlayer && !toolkitOpen) {
				openToolkit();
				return;
			}
		} else {
			if (toolkitOpen) closeToolkit();
		}
	}
	
	private void openToolkit()
	{
		toolkitMenu.Open();
		// Cancel is always the first entry, so a count of one means no tool qualified and the
		// toolkit shuts at once without entering bullet time.
		toolkitMenu.Add("Cancel", "> cancel");
		
		if (gotBombs == true && characterController.playerProjectiles.GetbombCount() > 0)
		{
			toolkitMenu.Add("Bombs", "> bomb");
		}
		
		if (gotPurge == true)
		{
			toolkitMenu.Add("Purge", "> steampurge.EXE");
		}
		if (gotRemoteDetonate == true)
		{
			toolkitMenu.Add("RemoteDet", "> remoteDet.EXE");
		}
		// BotConfuse and EMP are offered only at exactly 100 percent charge, and bombs only with
		// at least one left.
		if (gotBotConfuse == true && characterController.botConfuse.GetPercentCount() == 100)
		{
			toolkitMenu.Add("BotConfuse", "> botConfuse.EXE");
		}
		
		if (gotBugs == true)
		{
			toolkitMenu.Add("Bug", "> bug");
		}
		
		if (gotLocalEMP == true && characterController.EMP.GetPercentCount() == 100)
		{
			toolkitMenu.Add("EMP", "> emp.EXE");
		}
		
		toolkitMenu.selected = 0;
		
		if (toolkitMenu.toolkitItems.Count == 1)
		{
			closeToolkit();
			toolkitMenu.Close();
			return;
		}
		
		toolkitOpen = true;
		bulletTime.EnterBulletTime(0.04f, 0.1f, 0.1f, 999999f);
	}

	public void closeToolkit()
	{
		toolkitMenu.ActionCurrentTool() ;
		toolkitMenu.Close();
		bulletTime.ExitBulletTime();
		toolkitOpen = false;
	}
	
	public ToolkitTools GetCurrentToolkitTool()
	{
		return currentToolkitTool;
	}
	
	public void SetCurrentToolkitTool(ToolkitTools t)
	{
		// Names are compared so the beep plays only on an actual change of tool.
		if (currentToolkitTool.ToString() != t.ToString())
		{
			AudioController.Play("HUD_beep", transform.position);
		}
		
		currentToolkitTool = t;
	}
	
	private void GotAnyGogglesUpgrades()
	{
		// A nonzero level in any one of the four goggle upgrades is enough.
		if (playerData.GetUpgradeLevel("Goggles_Noise") != 0 ||
		playerData.GetUpgradeLevel("Goggles_Computer") != 0 ||
		playerData.GetUpgradeLevel("Goggles_Security") != 0 ||
		playerData.GetUpgradeLevel("Goggles_HVT") != 0)
		{
			gotGoggles = true;
			return;
		}
	}
	
	public bool GetGoggles()
	{
		return gotGoggles;
	}
	
	private void GotBombsUpgrade()
	{
		if (playerData.GetUpgradeLevel("BombCount") != 0)
		{
			gotBombs = true;
		}
	}
	
	private void GotPurgeUpgrade()
	{
		if (playerData.GetUpgradeLevel("SteamPurgeDuration") != 0)
		{
			gotPurge = true;
		}
	}
	
	private void GotRemoteDetonateUpgrade()
	{
		if (playerData.GetUpgradeLevel("RemoteDetonate") != 0)
		{
			gotRemoteDetonate = true;
		}
	}
	
	private void GotBotConfuse()
	{
		if (playerData.GetUpgradeLevel("BotConfuse") != 0)
		{
			gotBotConfuse = true;
		}
	}
	
	private void GotBugsUpgrade()
	{
		if (playerData.GetUpgradeLevel("BugCount") != 0)
		{
			gotBugs = true;
		}
	}
	
	private void GotLocalEMPUpgrade()
	{
		if (playerData.GetUpgradeLevel("LocalEMP") != 0)
		{
			gotLocalEMP = true;
		}
	}
	
	private void GotTeleporterUpgrade()
	{
		if (playerData.GetUpgradeLevel("Teleporter") != 0)
		{
			gotTeleporter = true;
		}
	}
	
	/// <summary>
	/// Flags cleared here stay false for this instance, since only Start sets them true.
	/// </summary>
	public void NoBombsLeft()
	{
		gotBombs = false;
	}
	
	public bool ToolkitThinksItHasBombs()
	{
		return gotBombs;
	}
	
	public bool ToolkitThinksItHasBugs()
	{
		return gotBugs;
	}
	
	public void NoBugsLeft()
	{
		gotBugs = false;
	}
	
	public string GetCurrentToolDisplayName()
	{
		return currentToolkitTool.ToString();
	}
}
