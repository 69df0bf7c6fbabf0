/*
 * Drives the in-run heads-up text for the player. Once Activate hands it the character's
 * subsystems, Update rewrites the haul, bank, tool, charge and building readouts and rebuilds the
 * bug status list on every 31st frame. PostLoad needs player data to be ready, because it destroys
 * the widgets for upgrades whose level is zero. Activate also starts two coroutines over
 * allLegacyBugs: one pays earning legacy bugs into the bank each second, and the other may mark
 * them discovered every 40 seconds. StopBugCash halts both coroutines and stops every registered
 * bug leeching.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class ActivePrograms : MonoBehaviour
{

	private bool isActive;

	public Text ourLabel;

	/// <summary>
	/// Character subsystems copied from the controller in Activate; HandleTexts returns early while
	/// playerToolkit is still null, so no readouts are written before activation.
	/// </summary>
	private PlayerProjectiles playerProjectiles;
	private BugRigging playerBugs;
	private SteamPurge playerSteamPurge;
	private PlayerToolkit playerToolkit;
	private BotConfuse playerBotConfuse;
	private LocalEMP playerEMP;


	public PlayerData playerData;

	public GoldLabel goldLabel;

	public AlarmManager alarmManager;

	/// <summary>
	/// Live bugs registered through AddBug and removed through RemoveBug; they are listed in the
	/// bug panel and stopped by StopBugCash.
	/// </summary>
	public List<Bug> allBugs;

	/// <summary>
	/// Read by the payout coroutine, the discovery coroutine and the bug panel, and each of those
	/// checks it for null first, so it may stay unassigned.
	/// </summary>
	public List<LegacyBug> allLegacyBugs;

	public Text bugInfo;

	public HouseNumber thisAddress;

	private bool PrevAutoPurgeState;

	public Text HaulText;
	public Text BankText;
	public Text ToolText;
	public Text botConfuseChargeUI;
	public Text EMPchargeUI;
	public Text steamPurgeChargeUI;
	public Text autoSteamPurgeUI;
	public Text buildingDataUI;
	public Text SecStationsRemainingText;

	public Image botConfuseChargeUIimage;
	public Image EMPchargeUIimage;
	public Image steamPurgeChargeUIimage;
	public Image buildingDataUIimage;
	public Image SecStationsRemainingImage;

	private List<UIElement> financialElements;
	public Transform FinanacialHolder;
	public UIElement uiElementPrefab;

	/// <summary>
	/// Frame counter that throttles the text refresh in Update.
	/// </summary>
	private int updateCount;


	// Use this for initialization
	void Start ()
	{
		// Start always sets a fresh empty list, replacing any contents already present.
		allBugs = new List<Bug>();
	}

	public void PostLoad()
	{
		//check upgrade levels
		if (playerData.GetUpgradeLevel("BotConfuse") == 0)
		{
			Destroy(botConfuseChargeUIimage.gameObject);
		}
		if (playerData.GetUpgradeLevel("LocalEMP") == 0)
		{
			Destroy(EMPchargeUIimage.gameObject);
		}
		if (playerData.GetUpgradeLevel("SteamPurgeDuration") == 0)
		{
			Destroy(steamPurgeChargeUIimage.gameObject);
		}
		if (playerData.GetUpgradeLevel("Goggles_CashRemaining") == 0)
		{
			Destroy(buildingDataUIimage.gameObject);
			Destroy(SecStationsRemainingImage.gameObject);
		}
		if (playerData.GetUpgradeLevel("AutoSteamPurge") == 0)
		{
			Destroy(autoSteamPurgeUI.transform.parent.gameObject);
		}

		thisAddress.Setup();
	}

	public void AddBug(Bug b)
	{
		// Covers AddBug being called before Start has created the list.
		if (allBugs == null)
		{
			allBugs = new List<Bug>();
		}
		allBugs.Add(b);
	}

	public void RemoveBug(Bug b)
	{
		allBugs.Remove(b);
	}

	private void Update ()
	{
		updateCount++;
		// Counts up to 31, then refreshes and resets, so at 60 fps the panels update about twice a
		// second.
		if (updateCount > 30)
		{
			updateCount = 0;
			HandleTexts();
			HandleBugInfo();
		}
	}

	private void HandleTexts()
	{
		if (playerToolkit == null)
		{
			return;
		}

		// No readouts are written in the hub scene.
		if (Application.loadedLevelName == "Hub_01")
		{
			return;
		}

		HaulText.text = "> HAUL: £" + playerData.GetGoldCount().ToString().ToUpper();
		BankText.text = "> BANK: £" + playerData.GetBankCount();
		ToolText.text = "> TOOL: " + playerToolkit.GetCurrentToolDisplayName().ToUpper();
		// The bomb and bug tools append their remaining count in brackets, for example " [3]".
		if (playerToolkit.GetCurrentToolkitTool() == ToolkitTools.Bombs)
		{
			ToolText.text += " [" + playerProjectiles.GetbombCount() + "]";
		}

		if (playerToolkit.GetCurrentToolkitTool() == ToolkitTools.Bug)
		{
			ToolText.text += " [" + playerBugs.GetBugCount() + "]";
		}

		if (playerData.GetUpgradeLevel("BotConfuse") > 0)
		{
			botConfuseChargeUI.text = "> BotConfuse_charge = " + playerBotConfuse.GetPercentCount() + "%";
			// The image is red while the charge is below 100% and black once it is full.
			if (playerBotConfuse.GetPercentCount() < 100)
			{
				botConfuseChargeUIimage.color = Color.red;
			} else
			{
				botConfuseChargeUIimage.color = Color.black;
			}
		}

		if (playerData.GetUpgradeLevel("LocalEMP") > 0)
		{
			EMPchargeUI.text = "> EMP_charge = " + playerEMP.GetPercentCount() + "%";
			if (playerEMP.GetPercentCount() < 100)
			{
				EMPchargeUIimage.color = Color.red;
			}
			else
			{
				EMPchargeUIimage.color = Color.black;
			}
		}

		// This block is gated on the purge's maximum duration rather than on an upgrade level.
		if (playerSteamPurge.GetMaxDuration() > 0)
		{
			steamPurgeChargeUI.text = "> SteamPurge = " + playerSteamPurge.GetPercentage() + "%";
			if (playerSteamPurge.GetPercentage() < 100)
			{
				steamPurgeChargeUIimage.color = Color.red;
			}
			else
			{
				steamPurgeChargeUIimage.color = Color.black;
			}
		}

		// Destroys the auto-purge row's parent once auto purge is unavailable; Unity reports a
		// destroyed Text as null, so the null check stops this from repeating.
		if (!playerSteamPurge.IsAutoSteamPurgeAvailable() && autoSteamPurgeUI != null)
		{
			Destroy(autoSteamPurgeUI.transform.parent.gameObject);
		}

		if (playerData.GetUpgradeLevel("Goggles_CashRemaining") != 0)
		{
			buildingDataUI.text = "> Property.Cash = £" + goldLabel.GetCashAvailable().ToString() + "\n";
			// Remaining stations are total stations minus hacked ones, for example 5 - 2 = 3.
			SecStationsRemainingText.text = "> SecurityStations.Count = " + 
				(alarmManager.allSecurityStations.Length - alarmManager.HackedSecStations) + "\n";
		}
	}

	public void StopBugCash()
	{
		// Activate started these by name, so they have to be stopped by the same names.
		StopCoroutine("LegacyCash");
		StopCoroutine("LegacyCashDiscoverer");
		foreach (Bug b in allBugs)
		{
			b.StopLeeching();
		}
	}

	private IEnumerator LegacyCash()
	{
		// While the list is null, it waits one frame and checks again. Otherwise it sums cashFlow
		// over Earning bugs and banks that total once per second; for example, two earning bugs at
		// 5 and 3 add 8 per second.
		while (true)
		{
			if (allLegacyBugs == null)
			{
				yield return null;
			}
			else
			{
				int total = 0;
				for (int i = 0; i < allLegacyBugs.Count; i++)
				{
					if (allLegacyBugs[i].bugStatus == BugStatus.Earning)
					{
						total += allLegacyBugs[i].cashFlow;
					}
				}
				playerData.AddToBank(total);
				yield return new WaitForSeconds(1f);
			}
		}
	}

	private IEnumerator LegacyCashDiscoverer()
	{
		// The first discovery check comes 40 seconds after activation, then one follows every 40
		// seconds.
		yield return new WaitForSeconds(40f);
		while (true)
		{
			if (allLegacyBugs != null)
			{
				for (int i = 0; i < allLegacyBugs.Count; i++)
				{
					// The integer Range gives 0 to 119, so a ChanceOfDiscovery of 12 is caught
					// with probability 12/120 = 10% per check; only Earning bugs switch to
					// Discovered.
					int roll = UnityEngine.Random.Range(0, 120);
					if (roll < allLegacyBugs[i].ChanceOfDiscovery)
					{
						if (allLegacyBugs[i].bugStatus == BugStatus.Earning)
						{
							Debug.Log("A bug with a COD of " + allLegacyBugs[i].ChanceOfDiscovery + " was discovered because I rolled a " + roll);
							allLegacyBugs[i].bugStatus = BugStatus.Discovered;
						}
					}
				}
			}
			yield return new WaitForSeconds(40f);
		}
	}

	public void Activate(SolviLiaCharacterController c)
	{
		playerProjectiles = c.playerProjectiles;
		playerToolkit = c.playerToolkit;
		playerSteamPurge = c.steamPurge;
		playerBotConfuse = c.botConfuse;
		playerBugs = c.bugRigging;
		playerEMP = c.EMP;
		// Started by name so that StopBugCash can stop them with StopCoroutine(string).
		StartCoroutine("LegacyCash");
		StartCoroutine("LegacyCashDiscoverer");
		isActive = true;
	}

	private void HandleBugInfo()
	{

		if (Application.loadedLevelName == "Hub_01")
		{
			return;
		}
		
		string extraInfo = string.Empty;

		extraInfo += "\n<color=#ffffffff>> Current Property: " + thisAddress.GetFullAddress() + "</color>";

		//add the bugs
		for (int i = 0; i < allBugs.Count; i++)
		{
			// Any status not listed here adds no line for that bug.
			switch (allBugs[i].bugStatus)
			{
				case BugStatus.Earning:
					extraInfo += "\n<color=#ffffffff>> BUG at [" + allBugs[i].Address + "] is earning £" + allBugs[i].GetCashPerSec() + "/second</color>";
					break;
				case BugStatus.EarningNothing:
					extraInfo += "\n<color=#ff0000ff>> ERROR! BUG at [" + allBugs[i].Address + "] is too far from a computer!</color>";
					break;
				case BugStatus.Discovered:
					extraInfo += "\n<color=#ff0000ff>> BUG at [" + allBugs[i].Address + "] was discovered!</color>";
					break;
				case BugStatus.Destroyed:
					extraInfo += "\n<color=#ff0000ff>> BUG at [" + allBugs[i].Address + "] was destroyed!</color>";
					break;
				case BugStatus.Waiting:
					extraInfo += "\n<color=#ff0000ff>> BUG at [" + allBugs[i].Address + "] is waiting for the computer to be refilled</color>";
					break;
			}
		}

		//add legacy bugs
		if (allLegacyBugs != null)
		{
			for (int i = 0; i < allLegacyBugs.Count; i++)
			{
				// Every legacy bug that is not Earning is reported as discovered.
				if (allLegacyBugs[i].bugStatus == BugStatus.Earning)
				{
					extraInfo += "\n<color=#ffffffff>> BUG at [" + allLegacyBugs[i].Address + "] is earning £" + allLegacyBugs[i].cashFlow + "/second</color>";
				}
				else
				{
					extraInfo += "\n<color=#ff0000ff>> BUG at [" + allLegacyBugs[i].Address + "] was discovered!</color>";
				}
			}
		}

		// Strips the leading newline from the first entry; the property line always makes the
		// string longer than 3.
		if (extraInfo.Length > 3)
		{
			extraInfo = extraInfo.Remove(0, 1);
		}
		bugInfo.text = extraInfo;
	}
}
