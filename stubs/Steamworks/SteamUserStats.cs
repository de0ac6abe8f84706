// Stands in for Steamworks.NET's SteamUserStats, SteamUtils and SteamFriends, with the ids and
// callback structs the game reads. Stats and achievements are kept for the run. The stand-in has no
// partner site: every achievement name is known, its display name is its API name and it has no
// description. As in Steam, stats are readable and writable only after RequestCurrentStats'
// UserStatsReceived_t has been delivered.
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public enum EResult { k_EResultOK = 1, k_EResultInvalidParam = 8 }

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

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public static class SteamUtils
    {
        /// The id in steam_appid.txt beside the program, as Steam reads it outside the client; 0 without it.
        public static AppId_t GetAppID()
        {
            uint id;
            return new AppId_t(File.Exists("steam_appid.txt") && uint.TryParse(File.ReadAllText("steam_appid.txt").Trim(), out id) ? id : 0);
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return Environment.UserName; }
    }

    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        static readonly HashSet<string> achieved = new HashSet<string>();
        static readonly List<string> unstored = new List<string>();
        static bool received;

        internal static void Clear() { stats.Clear(); achieved.Clear(); unstored.Clear(); received = false; }

        static ulong GameID() { return (ulong)new CGameID(SteamUtils.GetAppID()); }

        public static bool RequestCurrentStats()
        {
            SteamAPI.Post(new UserStatsReceived_t { m_nGameID = GameID(), m_eResult = EResult.k_EResultOK }, () => received = true);
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            if (!received) return false;
            stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            if (!received) return false;
            stats[pchName] = nData;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = received && achieved.Contains(pchName);
            return received;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!received) return false;
            if (achieved.Add(pchName)) unstored.Add(pchName);
            return true;
        }

        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            return pchKey == "name" ? pchName : pchKey == "hidden" ? "0" : "";
        }

        /// Stats are kept already; the results report the store and each newly unlocked achievement.
        public static bool StoreStats()
        {
            if (!received) return false;
            ulong game = GameID();
            SteamAPI.Post(new UserStatsStored_t { m_nGameID = game, m_eResult = EResult.k_EResultOK });
            foreach (string name in unstored)
                SteamAPI.Post(new UserAchievementStored_t { m_nGameID = game, m_rgchAchievementName = name });
            unstored.Clear();
            return true;
        }
    }
}
