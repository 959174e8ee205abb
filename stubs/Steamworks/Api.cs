// Stand-in for Steamworks.NET (headless): one signed-in local user, in-memory achievements and leaderboards, one DLC not installed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    /// <summary>
    /// Keeps all of the client's state in static memory: one fixed local user, boards ranked with
    /// the highest score first, and achievements and downloads kept until Reset. Results go through
    /// Dispatcher, so they arrive only when callbacks are run on a later frame.
    /// </summary>
    internal static class SteamState
    {
        internal const ulong LocalUser = 76561198000000001UL;
        internal const string LocalName = "Player";
        internal static readonly AppId_t App = new AppId_t(2000000);
        internal static readonly AppId_t Dlc = new AppId_t(2000001);
        internal const string DlcName = "Additional Content";

        internal static bool initialized;
        internal static string language;
        internal static EPersonaState personaState;
        internal static bool statsReceived;
        internal static readonly HashSet<uint> dlcInstalled = new HashSet<uint>();
        internal static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        internal static readonly Dictionary<ulong, string> names = new Dictionary<ulong, string>();
        internal static readonly List<Board> boards = new List<Board>();
        internal static readonly Dictionary<ulong, Download> downloads = new Dictionary<ulong, Download>();
        internal static long uploadSeq;
        internal static ulong nextDownload;

        static SteamState() => Reset();

        internal static void Reset()
        {
            language = "english";
            personaState = EPersonaState.k_EPersonaStateOnline;
            statsReceived = false;
            dlcInstalled.Clear(); achievements.Clear(); names.Clear(); boards.Clear(); downloads.Clear();
            uploadSeq = 0; nextDownload = 1;
            Dispatcher.Clear();
        }

        internal static Board FindOrCreate(string name)
        {
            var b = boards.Find(x => x.name == name);
            if (b == null) { b = new Board { name = name, handle = (ulong)boards.Count + 1 }; boards.Add(b); }
            return b;
        }
        internal static Board ByHandle(SteamLeaderboard_t h)
            => h.m_SteamLeaderboard >= 1 && h.m_SteamLeaderboard <= (ulong)boards.Count ? boards[(int)h.m_SteamLeaderboard - 1] : null;

        internal sealed class Entry { public ulong user; public int score; public int[] details; public long seq; }
        internal sealed class Board
        {
            public string name; public ulong handle;
            public readonly Dictionary<ulong, Entry> entries = new Dictionary<ulong, Entry>();
            /// <summary>Entries by score, highest first; equal scores keep upload order. Rank = index + 1.</summary>
            public List<Entry> Ranked() => entries.Values.OrderByDescending(e => e.score).ThenBy(e => e.seq).ToList();
            public int RankOf(ulong user) { var r = Ranked(); int i = r.FindIndex(e => e.user == user); return i + 1; }
        }
        internal sealed class Download { public LeaderboardEntry_t[] rows; public int[][] details; }
    }

    public static class SteamUser
    {
        /// <summary>
        /// Always the same fixed ID, as this stub has one signed-in user.
        /// </summary>
        public static CSteamID GetSteamID() => new CSteamID(SteamState.LocalUser);
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() => SteamState.App;
    }

    public static class SteamFriends
    {
        public static EPersonaState GetPersonaState() => SteamState.personaState;
        /// <summary>Name of a known user (the local one or one added by a test), else "[unknown]".</summary>
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            if (steamIDFriend.m_SteamID == SteamState.LocalUser) return SteamState.LocalName;
            return SteamState.names.TryGetValue(steamIDFriend.m_SteamID, out var n) ? n : "[unknown]";
        }

        /// <summary>Test hook: the user's online state (offline shows as a network error in the rankings).</summary>
        public static void SetPersonaStateForTest(EPersonaState state) => SteamState.personaState = state;
    }

    public static class SteamApps
    {
        public static int GetDLCCount() => 1;

        public static bool BGetDLCDataByIndex(int iDLC, out AppId_t pAppID, out bool pbAvailable, out string pchName, int cchNameBufferSize)
        {
            pAppID = default; pbAvailable = false; pchName = string.Empty;
            if (iDLC != 0) return false;
            pAppID = SteamState.Dlc;
            pbAvailable = true; // on sale in the store; installed or not is BIsDlcInstalled
            int max = Math.Max(0, cchNameBufferSize - 1);
            pchName = SteamState.DlcName.Length > max ? SteamState.DlcName.Substring(0, max) : SteamState.DlcName;
            return true;
        }

        /// <summary>False unless a test installed the content with SetDlcInstalledForTest.</summary>
        public static bool BIsDlcInstalled(AppId_t appID) => SteamState.dlcInstalled.Contains(appID.m_AppId);

        public static string GetCurrentGameLanguage() => SteamState.language;

        /// <summary>Test hook only: marks downloadable content installed or not. Nothing else may call it.</summary>
        public static void SetDlcInstalledForTest(AppId_t appID, bool installed)
        {
            if (installed) SteamState.dlcInstalled.Add(appID.m_AppId); else SteamState.dlcInstalled.Remove(appID.m_AppId);
        }

        /// <summary>Test hook: the game language Steam reports ("english" until set).</summary>
        public static void SetCurrentGameLanguageForTest(string language) => SteamState.language = language ?? "english";
    }

    public static class SteamUserStats
    {
        /// <summary>Asks for the user's stats; UserStatsReceived_t follows on the next frame.</summary>
        public static bool RequestCurrentStats()
        {
            Dispatcher.Post(new UserStatsReceived_t { m_nGameID = SteamState.App.m_AppId, m_eResult = EResult.k_EResultOK, m_steamIDUser = SteamUser.GetSteamID() },
                () => SteamState.statsReceived = true);
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamState.statsReceived) return false;
            Dispatcher.Post(new UserStatsStored_t { m_nGameID = SteamState.App.m_AppId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            // Any non-empty name is accepted here, whereas the real client returns false for an
            // achievement name that is not defined for the app.
            if (!SteamState.statsReceived || string.IsNullOrEmpty(pchName)) return false;
            SteamState.achievements[pchName] = true;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            // An unknown name gives true with pbAchieved false here, where the real client returns
            // false.
            if (!SteamState.statsReceived || string.IsNullOrEmpty(pchName)) return false;
            SteamState.achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        /// <summary>"name" gives the API name (no display texts are held), "desc" "", "hidden" "0".</summary>
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            switch (pchKey)
            {
                case "name": return pchName ?? string.Empty;
                case "hidden": return "0";
                default: return string.Empty;
            }
        }

        /// <summary>Finds the board by name, creating it when missing; LeaderboardFindResult_t follows.</summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            var r = new LeaderboardFindResult_t();
            // A missing board is created here, as FindOrCreateLeaderboard would do; the real
            // FindLeaderboard reports m_bLeaderboardFound 0 for a board that does not exist.
            if (!string.IsNullOrEmpty(pchLeaderboardName))
            {
                r.m_hSteamLeaderboard = new SteamLeaderboard_t(SteamState.FindOrCreate(pchLeaderboardName).handle);
                r.m_bLeaderboardFound = 1;
            }
            return Dispatcher.Call(r);
        }

        /// <summary>Stores the user's score (KeepBest keeps a higher old one); an unknown board gives an invalid call.</summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            var b = SteamState.ByHandle(hSteamLeaderboard);
            if (b == null) return SteamAPICall_t.Invalid;
            ulong me = SteamState.LocalUser;
            int prevRank = b.RankOf(me);
            b.entries.TryGetValue(me, out var old);
            // A higher score always counts as better here, since boards have no sort method; on a
            // real board sorted ascending, KeepBest keeps the lower score.
            bool change = old == null
                || (eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest ? nScore > old.score : nScore != old.score);
            if (change)
            {
                // Details are cut only to the array's length, without the real client's cap of 64
                // details.
                int n = Math.Clamp(cScoreDetailsCount, 0, pScoreDetails?.Length ?? 0);
                b.entries[me] = new SteamState.Entry { user = me, score = nScore, details = pScoreDetails == null ? new int[0] : pScoreDetails.Take(n).ToArray(), seq = ++SteamState.uploadSeq };
            }
            return Dispatcher.Call(new LeaderboardScoreUploaded_t
            {
                m_bSuccess = 1, m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore,
                m_bScoreChanged = (byte)(change ? 1 : 0), m_nGlobalRankNew = b.RankOf(me), m_nGlobalRankPrevious = prevRank,
            });
        }

        /// <summary>
        /// Global: ranks start..end (1-based). GlobalAroundUser: offsets from the user's rank, the window shifted
        /// to stay inside the board; nothing when the user has no score. Friends: the user only (no friends).
        /// </summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            var b = SteamState.ByHandle(hSteamLeaderboard);
            if (b == null) return SteamAPICall_t.Invalid;
            var ranked = b.Ranked();
            int count = ranked.Count, lo = 1, hi = 0;
            ulong me = SteamState.LocalUser;
            switch (eLeaderboardDataRequest)
            {
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal:
                    lo = Math.Max(1, nRangeStart); hi = Math.Min(count, nRangeEnd);
                    break;
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser:
                    int mine = b.RankOf(me);
                    if (mine == 0) break;
                    lo = mine + Math.Min(nRangeStart, nRangeEnd); hi = mine + Math.Max(nRangeStart, nRangeEnd);
                    if (lo < 1) { hi += 1 - lo; lo = 1; }
                    if (hi > count) { lo = Math.Max(1, lo - (hi - count)); hi = count; }
                    break;
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends:
                    lo = hi = b.RankOf(me);
                    if (lo == 0) hi = -1;
                    break;
            }
            var rows = new List<LeaderboardEntry_t>();
            var det = new List<int[]>();
            for (int rank = lo; rank <= hi && rank >= 1; rank++)
            {
                var e = ranked[rank - 1];
                rows.Add(new LeaderboardEntry_t { m_steamIDUser = new CSteamID(e.user), m_nGlobalRank = rank, m_nScore = e.score, m_cDetails = e.details.Length });
                det.Add(e.details);
            }
            ulong id = SteamState.nextDownload++;
            SteamState.downloads[id] = new SteamState.Download { rows = rows.ToArray(), details = det.ToArray() };
            return Dispatcher.Call(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = hSteamLeaderboard, m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(id), m_cEntryCount = rows.Count,
            });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = default;
            if (!SteamState.downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out var d) || index < 0 || index >= d.rows.Length) return false;
            pLeaderboardEntry = d.rows[index];
            if (pDetails != null)
                for (int i = 0; i < d.details[index].Length && i < cDetailsMax && i < pDetails.Length; i++) pDetails[i] = d.details[index][i];
            return true;
        }

        /// <summary>Test hook: puts another user's score on a board (created if missing).</summary>
        public static void AddEntryForTest(string board, ulong steamId, string name, int score)
        {
            var b = SteamState.FindOrCreate(board);
            b.entries[steamId] = new SteamState.Entry { user = steamId, score = score, details = new int[0], seq = ++SteamState.uploadSeq };
            if (name != null) SteamState.names[steamId] = name;
        }
    }
}
