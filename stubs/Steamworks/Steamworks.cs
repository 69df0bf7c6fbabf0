// Stand-in for Steamworks.NET and the Steam client: achievements kept for the run (until Shutdown), stored lists what StoreStats sent, callbacks queued and delivered by RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8,
	}

	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct CGameID
	{
		public ulong m_GameID;

		public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }

		public static explicit operator ulong(CGameID id) { return id.m_GameID; }
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		public static Callback<T> Create(DispatchDelegate func)
		{
			SteamAPI.handlers.Add(new KeyValuePair<Type, Action<object>>(typeof(T), o => func((T)o)));
			return new Callback<T>();
		}
	}

	public static class SteamAPI
	{
		internal static readonly List<KeyValuePair<Type, Action<object>>> handlers = new List<KeyValuePair<Type, Action<object>>>();
		internal static readonly List<object> queue = new List<object>();

		public static bool Init()
		{
			// Always true here; Steamworks returns false when Steam cannot start, such as with no
			// client running.
			return true;
		}

		public static void Shutdown()
		{
			handlers.Clear();
			queue.Clear();
			SteamUserStats.Clear();
		}

		public static void RunCallbacks()
		{
			object[] due = queue.ToArray();
			queue.Clear();
			foreach (object callback in due)
				foreach (KeyValuePair<Type, Action<object>> handler in handlers.ToArray())
					if (handler.Key == callback.GetType())
						handler.Value(callback);
		}
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID()
		{
			return new AppId_t(480);
		}
	}

	public static class SteamUserStats
	{
		static readonly Dictionary<string, bool> achieved = new Dictionary<string, bool>();
		static readonly List<string> unsent = new List<string>();
		public static readonly List<string> stored = new List<string>();

		internal static void Clear()
		{
			achieved.Clear();
			unsent.Clear();
			stored.Clear();
		}

		static ulong GameID { get { return (ulong)new CGameID(SteamUtils.GetAppID()); } }

		public static bool RequestCurrentStats()
		{
			SteamAPI.queue.Add(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			// Unknown names give not achieved and true here; Steam returns false for achievements
			// the app lacks.
			achieved.TryGetValue(pchName, out pbAchieved);
			return true;
		}

		public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
		{
			// Gives the API name for the name key here, where Steam returns the achievement's
			// display text.
			return pchKey == "name" ? pchName : "";
		}

		public static bool SetAchievement(string pchName)
		{
			achieved[pchName] = true;
			unsent.Add(pchName);
			return true;
		}

		public static bool StoreStats()
		{
			stored.AddRange(unsent);
			unsent.Clear();
			SteamAPI.queue.Add(new UserStatsStored_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			if (bAchievementsToo)
				achieved.Clear();
			return true;
		}
	}
}
