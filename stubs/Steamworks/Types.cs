// Stand-in for Steamworks.NET (headless): handle types, enums and the callback structures.
using System;

namespace Steamworks
{
    /// <summary>
    /// Imitates the Steamworks.NET handle types, enums and callback structures; each handle is a
    /// plain wrapper whose equality compares only its raw value. The enums keep just a few members,
    /// so EResult and EPersonaState lack most of the values the real library defines.
    /// </summary>
    public enum EResult { k_EResultNone = 0, k_EResultOK = 1, k_EResultFail = 2, k_EResultNoConnection = 3 }
    public enum EPersonaState { k_EPersonaStateOffline = 0, k_EPersonaStateOnline = 1, k_EPersonaStateBusy = 2, k_EPersonaStateAway = 3 }
    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodNone = 0, k_ELeaderboardUploadScoreMethodKeepBest = 1, k_ELeaderboardUploadScoreMethodForceUpdate = 2 }
    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal = 0, k_ELeaderboardDataRequestGlobalAroundUser = 1, k_ELeaderboardDataRequestFriends = 2 }

    public struct AppId_t : IEquatable<AppId_t>
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public override string ToString() => m_AppId.ToString();
        public override bool Equals(object other) => other is AppId_t o && this == o;
        public override int GetHashCode() => m_AppId.GetHashCode();
        public bool Equals(AppId_t other) => m_AppId == other.m_AppId;
        public static bool operator ==(AppId_t x, AppId_t y) => x.m_AppId == y.m_AppId;
        public static bool operator !=(AppId_t x, AppId_t y) => !(x == y);
    }

    /// <summary>
    /// Only the raw value is held; the real CSteamID also offers accessors such as IsValid, which
    /// are absent here.
    /// </summary>
    public struct CSteamID : IEquatable<CSteamID>
    {
        public ulong m_SteamID;
        public CSteamID(ulong ulSteamID) { m_SteamID = ulSteamID; }
        public override string ToString() => m_SteamID.ToString();
        public override bool Equals(object other) => other is CSteamID o && this == o;
        public override int GetHashCode() => m_SteamID.GetHashCode();
        public bool Equals(CSteamID other) => m_SteamID == other.m_SteamID;
        public static bool operator ==(CSteamID x, CSteamID y) => x.m_SteamID == y.m_SteamID;
        public static bool operator !=(CSteamID x, CSteamID y) => !(x == y);
    }

    public struct CGameID : IEquatable<CGameID>
    {
        public ulong m_GameID;
        public CGameID(ulong GameID) { m_GameID = GameID; }
        public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }
        public override string ToString() => m_GameID.ToString();
        public override bool Equals(object other) => other is CGameID o && this == o;
        public override int GetHashCode() => m_GameID.GetHashCode();
        public bool Equals(CGameID other) => m_GameID == other.m_GameID;
        public static bool operator ==(CGameID x, CGameID y) => x.m_GameID == y.m_GameID;
        public static bool operator !=(CGameID x, CGameID y) => !(x == y);
        public static explicit operator ulong(CGameID that) => that.m_GameID;
    }

    public struct SteamAPICall_t : IEquatable<SteamAPICall_t>
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
        public override string ToString() => m_SteamAPICall.ToString();
        public override bool Equals(object other) => other is SteamAPICall_t o && this == o;
        public override int GetHashCode() => m_SteamAPICall.GetHashCode();
        public bool Equals(SteamAPICall_t other) => m_SteamAPICall == other.m_SteamAPICall;
        public static bool operator ==(SteamAPICall_t x, SteamAPICall_t y) => x.m_SteamAPICall == y.m_SteamAPICall;
        public static bool operator !=(SteamAPICall_t x, SteamAPICall_t y) => !(x == y);
    }

    public struct SteamLeaderboard_t : IEquatable<SteamLeaderboard_t>
    {
        public ulong m_SteamLeaderboard;
        public SteamLeaderboard_t(ulong value) { m_SteamLeaderboard = value; }
        public override string ToString() => m_SteamLeaderboard.ToString();
        public override bool Equals(object other) => other is SteamLeaderboard_t o && this == o;
        public override int GetHashCode() => m_SteamLeaderboard.GetHashCode();
        public bool Equals(SteamLeaderboard_t other) => m_SteamLeaderboard == other.m_SteamLeaderboard;
        public static bool operator ==(SteamLeaderboard_t x, SteamLeaderboard_t y) => x.m_SteamLeaderboard == y.m_SteamLeaderboard;
        public static bool operator !=(SteamLeaderboard_t x, SteamLeaderboard_t y) => !(x == y);
    }

    public struct SteamLeaderboardEntries_t : IEquatable<SteamLeaderboardEntries_t>
    {
        public ulong m_SteamLeaderboardEntries;
        public SteamLeaderboardEntries_t(ulong value) { m_SteamLeaderboardEntries = value; }
        public override string ToString() => m_SteamLeaderboardEntries.ToString();
        public override bool Equals(object other) => other is SteamLeaderboardEntries_t o && this == o;
        public override int GetHashCode() => m_SteamLeaderboardEntries.GetHashCode();
        public bool Equals(SteamLeaderboardEntries_t other) => m_SteamLeaderboardEntries == other.m_SteamLeaderboardEntries;
        public static bool operator ==(SteamLeaderboardEntries_t x, SteamLeaderboardEntries_t y) => x.m_SteamLeaderboardEntries == y.m_SteamLeaderboardEntries;
        public static bool operator !=(SteamLeaderboardEntries_t x, SteamLeaderboardEntries_t y) => !(x == y);
    }

    /// <summary>
    /// Lacks the m_hUGC field of the real structure.
    /// </summary>
    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
        public int m_cDetails;
    }

    // ---- callback and call-result structures (k_iCallback as in the Steam headers) ----
    public struct UserStatsReceived_t
    {
        public const int k_iCallback = 1101;
        public ulong m_nGameID;
        public EResult m_eResult;
        public CSteamID m_steamIDUser;
    }

    public struct UserStatsStored_t
    {
        public const int k_iCallback = 1102;
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct LeaderboardFindResult_t
    {
        public const int k_iCallback = 1104;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public const int k_iCallback = 1105;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public const int k_iCallback = 1106;
        public byte m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public int m_nScore;
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
        public int m_nGlobalRankPrevious;
    }

    public struct GameOverlayActivated_t
    {
        public const int k_iCallback = 331;
        public byte m_bActive;
    }
}
