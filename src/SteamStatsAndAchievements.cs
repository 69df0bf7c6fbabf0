/*
 * Keeps a local copy of the player's Steam achievements and sends unlocks to Steam. Init registers
 * the Steam callbacks and clears the cache flags. Update then asks for the current stats until the
 * request is accepted, and waits for OnUserStatsReceived to load each achievement's unlocked state
 * and display text. Once that has happened, Update tests achievements that have a test delegate
 * and submits pending changes through StoreStats. UnlockAchievement marks an achievement by id and
 * flags it for the next submit. OnUserStatsStored reloads everything from Steam when Steam rejects
 * submitted values.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Steamworks;


//-----------------------------------------------------------------------------
// Purpose: Achievement data with progress bar
//-----------------------------------------------------------------------------
public class Achievement_t
{
	/// <summary>
	/// Steam API name of the achievement. It is the key for SetAchievement, GetAchievement and the
	/// display-attribute lookups, and UnlockAchievement matches it exactly.
	/// </summary>
	public string m_strAchievementID;
	/// <summary>
	/// The constructor's name and description hold only until stats arrive. OnUserStatsReceived
	/// then replaces them with Steam's "name" and "desc" display attributes.
	/// </summary>
	public string m_strName;
	public string m_strDescription;
	/// <summary>
	/// Local unlocked flag. It is filled from Steam on receipt, and set true by Update or
	/// UnlockAchievement, so the same achievement is not sent twice.
	/// </summary>
	public bool m_bAchieved;
	
	//-----------------------------------------------------------------------------
	// Purpose: function definition to the eval function
	//-----------------------------------------------------------------------------
	public delegate bool del(SteamStatsAndAchievements stats);
	
	/// <summary>
	/// When this is null, Update never tests the entry, and it can only be unlocked through
	/// UnlockAchievement.
	/// </summary>
	public del EvaluateAchievement; // function to execute to validate the achievement
	
	//-----------------------------------------------------------------------------
	// Purpose: Achievement constructor
	//-----------------------------------------------------------------------------
	public Achievement_t(string achievementID, string name, string desc, del func)
	{
		m_strAchievementID = achievementID;
		m_strName = name;
		m_strDescription = desc;
		m_bAchieved = false;
		EvaluateAchievement = func;
	}
}


//-----------------------------------------------------------------------------
// Purpose: Tracks game stats & achievements 
//-----------------------------------------------------------------------------
public class SteamStatsAndAchievements : MonoBehaviour
{


	// Game stats
	private int m_nTotalNumWins;
	private float m_flTotalFeetTraveled;
	
	private CGameID m_GameID; // Our GameID
	/// <summary>
	/// True once RequestCurrentStats has accepted the request. While it is false, Update retries
	/// the request every frame.
	/// </summary>
	private bool m_bRequestedStats;
	/// <summary>
	/// Set only after a successful stats-received callback. Until then, Update neither tests nor
	/// stores anything.
	/// </summary>
	private bool m_bStatsValid;
	/// <summary>
	/// Dirty flag for pending changes. Update clears it only when StoreStats returns true, so a
	/// submit that is not accepted is retried on the next frame.
	/// </summary>
	private bool m_bStoreStats;

	//-----------------------------------------------------------------------------
	// Purpose: User Stats Received callback
	//-----------------------------------------------------------------------------
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	/// <summary>
	/// Both registrations are created in Init and kept in fields, so they stay referenced for as
	/// long as the component lives.
	/// </summary>
	protected Callback<UserStatsStored_t> m_UserStatsStored;

	//-----------------------------------------------------------------------------
	// Purpose: Array of game achievements
	//-----------------------------------------------------------------------------
	private Achievement_t[] m_Achievements = new Achievement_t[] { 
		new Achievement_t("AffrontDoor", "Affront Door", "Kill a guard by barging through a door.", null),
		new Achievement_t("SoClose", "So Close", "Die on a heist with 100% of the loot.",null),
		new Achievement_t("CawBlimey", "Caw, Blimey!", "Smash a crow through a window.",null),
		new Achievement_t("YoureAMeanOne", "You're a Mean One", "Clear out a poor person's house on Christmas Eve.",null),
		new Achievement_t("MannersCostNothing", "Manners Cost Nothing", "At the peak of your career, take a day out to victimise a poor person but politely shut their front door on the way out.",null),
		new Achievement_t("ByGeorge","By George!", "Visit an address numbered 1138.",null),
		new Achievement_t("TheGhost", "The Ghost", "Ghost a Bank and kill every enemy.",null),
		new Achievement_t("MoneyBags", "MoneyBags", "Have £5 Million sitting in your bank account.",null),
		new Achievement_t("ButterFingers", "Butter Fingers", "Set off all the alarms because you're rubbish at hacking.",null),
		new Achievement_t("LuckyStreak", "Lucky Streak", "Start a thief's 10th successful heist.",null),
		new Achievement_t("MineFurore", "Mine Furore", "Have a CubeBot set off a mine.",null),
		new Achievement_t("SmashGrab", "Smash & Grab", "[THE BANKS] Alert an enemy within 30 seconds of starting and escape with >50% of the cash.",null),
		new Achievement_t("TheHardWay", "The Hard Way", "Complete the game without purchasing the Teleporter.",null),
		new Achievement_t("StolenTime", "Stolen Time", "Complete the game within the 100 day limit.",null),
		new Achievement_t("SpringHeeledJack", "Spring-Heeled Jack", "Complete the game with your starting thief.",null)
	};

	//-----------------------------------------------------------------------------
	// Purpose: Game stats
	//-----------------------------------------------------------------------------
	public int TotalNumWins
	{
		get
		{
			return m_nTotalNumWins;
		}
		set
		{
			m_nTotalNumWins = value;
			// Any assignment, even of the same value, marks the stats for submission on the next
			// Update.
			m_bStoreStats = true;
		}
	}
	
	public float TotalFeetTraveled
	{
		get
		{
			return m_flTotalFeetTraveled;
		}
		set
		{
			m_flTotalFeetTraveled = value;
			m_bStoreStats = true;
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Get the current values for the Steam stats
	//-----------------------------------------------------------------------------
	private void GetStats()
	{
	
	}

	//-----------------------------------------------------------------------------
	// Purpose: Update the current values for the Steam stats
	//-----------------------------------------------------------------------------
	private void SetStats()
	{

	}
	
	public Achievement_t[] Achievements
	{
		get
		{
			// Returns the live array, so callers read and change the entries in place.
			return m_Achievements;
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Initialize stats and achievements
	//-----------------------------------------------------------------------------
	public void Init()
	{
		// Nothing is registered while the Steam client is not initialized. Update makes the same
		// check each frame.
		if (!SteamManager.Initialized)
			return;

		// Cache the GameID for use in the Callbacks
		m_GameID = new CGameID(SteamUtils.GetAppID());

		// Steam invokes these handlers when a stats request completes and when a StoreStats
		// completes. Both handlers compare the game id cached above and ignore results for any
		// other app.
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);


		// Invalidate our stat cache
		m_bRequestedStats = false;

		// Clearing both flags makes Update request fresh stats and hold off testing until the
		// callback arrives.
		m_bStatsValid = false;
		
		
	}
	
	//-----------------------------------------------------------------------------
	// Purpose: 
	//-----------------------------------------------------------------------------
	private void Update()
	{
		if (!SteamManager.Initialized)
			return;

		// refresh the stats
		if (!m_bRequestedStats)
		{
			// We have to wait until we've received our initial stats callback to do this
			//   we can identify that we've received it through the STeamCallbacks cstub
			m_bRequestedStats = SteamUserStats.RequestCurrentStats();
		}
		
		// Nothing is tested or stored before the unlocked states are loaded, so an achievement
		// already unlocked on Steam is not set a second time.
		if (!m_bStatsValid) return;
		
		
		// evaluate achievements
		foreach (Achievement_t achievement in m_Achievements)
		{		
			// Entries without a test delegate are skipped here.
			if (achievement.EvaluateAchievement == null)
				continue;
				
			if (achievement.m_bAchieved)
				continue; // already achieved, no need to check it
				
			// The delegate receives this component so that it can read stat properties such as
			// TotalNumWins.
			if (achievement.EvaluateAchievement(this))
			{
				// the achievement has triggered!
				achievement.m_bAchieved = true;
				
				// unlock achievement in Steam
				// NOTE: we're not actually going to submit these changes until
				// we call StoreStats(), below
				SteamUserStats.SetAchievement(achievement.m_strAchievementID);
				
				// we want to submit these stats updates next time we are able to
				m_bStoreStats = true;
			}
		}
			
		// Unlocks from the loop above and from UnlockAchievement are submitted together in one
		// StoreStats call. If StoreStats returns false, the flag stays set and the submit repeats
		// next frame.
		if (m_bStoreStats)
		{
			SetStats();

			// submit any changes
			m_bStoreStats = !SteamUserStats.StoreStats();
		}

	}
	
	/// <summary>
	/// Unlocks the entry whose id matches exactly, for example "SoClose". An unknown id changes
	/// nothing, and an entry already marked achieved is not sent again. SetAchievement stays local
	/// until Update calls StoreStats, which happens only after stats have been received.
	/// </summary>
	public void UnlockAchievement(string achievementId)
	{
		if ( !SteamManager.Initialized)
			return;
		
		foreach (Achievement_t achievement in m_Achievements)
		{		
			if (achievement.m_strAchievementID != achievementId)
				continue;
				
			if (achievement.m_bAchieved == false) {
				achievement.m_bAchieved = true;
				SteamUserStats.SetAchievement(achievement.m_strAchievementID);
				m_bStoreStats = true; // we want to submit these stats updates next time we are able to
			}

			// The search stops at the first matching id, whether or not that entry was already
			// achieved.
			break;
		}
		
	}
	
	//-----------------------------------------------------------------------------
	// Purpose: Reset stats & achievements
	//-----------------------------------------------------------------------------
	public void ResetAllStatsAndAchievements()
	{
		// Passing true clears achievements on Steam as well as stats. The local m_bAchieved flags
		// are left as they are here; they are refreshed when the re-requested stats arrive.
		SteamUserStats.ResetAllStats(true);
		m_bRequestedStats = false;
		m_bStatsValid = false;
	}
	
	//-----------------------------------------------------------------------------
	// Purpose: We have stats data from steam for our user
	//-----------------------------------------------------------------------------
	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		// Results for other app ids are ignored. m_GameID was cached in Init.
		if ((ulong)m_GameID != pCallback.m_nGameID)	return;
		
		if (pCallback.m_eResult == EResult.k_EResultOK)
		{
			// load achievements
			foreach (Achievement_t ach in m_Achievements)
			{
				// GetAchievement writes the unlocked state straight into the entry through out. It
				// returns false for an id Steam does not know, and in that case the constructor's
				// text is kept.
				bool ret = SteamUserStats.GetAchievement(ach.m_strAchievementID, out ach.m_bAchieved);
				if (ret)
				{
					ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_strAchievementID, "name");
					ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_strAchievementID, "desc");
				}
				else
				{
					Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_strAchievementID + "\nIs it registered in the Steam Partner site?");
				}
			}
						
			// load stats
			GetStats();
			
			// Update starts testing and storing only after every entry has been loaded.
			m_bStatsValid = true;
		}
		else
		{
			// A failed result leaves m_bStatsValid false, so Update keeps skipping tests and
			// submits.
			Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Our stats data was stored!
	//-----------------------------------------------------------------------------
	private void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		if ((ulong)m_GameID != pCallback.m_nGameID)	return;
		
		// A successful store needs no further action.
		if (pCallback.m_eResult == EResult.k_EResultOK)
		{
		}
		else if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
		{
			// One or more stats we set broke a constraint. They've been reverted,
			// and we should re-iterate the values now to keep in sync.
			Debug.LogWarning("StoreStats - some failed to validate");
			// Fake up a callback here so that we re-load the values.
			UserStatsReceived_t callback = new UserStatsReceived_t();
			// This synthesized OK result carries our own game id, so it passes the checks in
			// OnUserStatsReceived. Every achievement state is then reread from Steam's reverted
			// values.
			callback.m_eResult = EResult.k_EResultOK;
			callback.m_nGameID = (ulong)m_GameID;
			OnUserStatsReceived(callback);
		}
		else
		{
			// Other failures are only logged. m_bStoreStats was already cleared when StoreStats
			// returned true, so these changes are not sent again.
			Debug.LogWarning("StoreStats - failed, " + pCallback.m_eResult);
		}
	} 
}
