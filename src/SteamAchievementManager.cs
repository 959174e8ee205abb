/*
 * Unlocks Steam achievements from game progress. OnEnable registers a stats-received callback, and
 * Update asks Steam for the current stats until the request goes through. Once the callback
 * reports success for this app, it marks the stats valid and loads each achievement's earned flag,
 * name and description. From then on, every frame tests all fifty entries against SaveData and
 * CommonData and sets newly met ones on Steam. StoreStats runs at the end of the frame and is
 * retried on later frames while storing fails; nothing happens while SteamManager is not
 * initialized.
 */
using Steamworks;
using System;
using UnityEngine;

public class SteamAchievementManager : SingletonMonoBehaviour<SteamAchievementManager>
{
    /// <summary>
    /// One achievement's local record. Its enum value's name, through ToString, is the API name
    /// sent to Steam.
    /// </summary>
    public class Achievement_t
    {
        public Achievements m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        /// <summary>
        /// Mirrors Steam's earned state after the stats callback, and also stops UnlockAchievement
        /// from setting the same achievement twice.
        /// </summary>
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
        /// </summary>
        /// <param name="achievement">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
        /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
        /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
        public Achievement_t(Achievements achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            // Starts unearned; OnUserStatsReceived replaces it with the value Steam reports.
            m_bAchieved = false;
        }
    }

    // Our GameID
    private CGameID m_GameID;

    // Did we get the stats from Steam?
    private bool m_bRequestedStats;

    /// <summary>
    /// Set only when a successful stats callback for this app arrives. Until then, Update stops
    /// before any achievement check, so an entry still holding its initial false flag is not set
    /// again.
    /// </summary>
    private bool m_bStatsValid;

    // Should we store stats this frame?
    private bool m_bStoreStats;

    /// <summary>
    /// Holds the registration made in OnEnable so it stays referenced while this component lives.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;

    /// <summary>
    /// Fifty entries, one for each achievement Update tests. Names and descriptions start empty and
    /// are filled from Steam's display attributes once stats arrive. An entry missing from this
    /// array is never checked, and an entry without a case in Update's switch is never unlocked.
    /// </summary>
    private Achievement_t[] m_Achievements = new Achievement_t[] {
       new Achievement_t(Achievements.ClearEasyMission1, String.Empty, String.Empty ),
       new Achievement_t(Achievements.ClearEasyMission2, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearEasyMission3, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearEasyMission4, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearEasyMission5, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearEasyMission6, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearNormalMission1, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearNormalMission2, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearNormalMission3, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearNormalMission4, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearNormalMission5, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearNormalMission6, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearHardMission1, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearHardMission2, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearHardMission3, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearHardMission4, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearHardMission5, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearHardMission6, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearHardestMission1, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearHardestMission2, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearHardestMission3, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearHardestMission4, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearHardestMission5, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearHardestMission6, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearInfernoMission1, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearInfernoMission2, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearInfernoMission3, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearInfernoMission4, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearInfernoMission5, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearInfernoMission6, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ThroughClearEasy, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ThroughClearNormal, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ThroughClearHard, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ThroughClearHardest, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ThroughClearInferno, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearExtraMission1, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearExtraMission2, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearExtraMission3, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearExtraMission4, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearExtraMission5, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ClearExtraMission6, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.ThroughClearExtra, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.Armor150, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.Armor200, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.Combo1000, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.Combo2000, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.WeaponPercent10, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.WeaponPercent50, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.WeaponPercent80, String.Empty, String.Empty  ),
       new Achievement_t(Achievements.WeaponPercent100, String.Empty, String.Empty  ),
    };

    /// <summary>
    /// If Steam is not initialized, this returns before registering the callback, so the stats
    /// never become valid and Update stays idle.
    /// </summary>
    private void OnEnable()
    {
        // Cache the GameID for use in the Callbacks
        if (!SteamManager.Initialized) { return; }

        // The app ID is kept so OnUserStatsReceived can ignore callbacks for other games.
        m_GameID = new CGameID(SteamUtils.GetAppID());

        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);

        // These need to be reset to get the stats upon an Assembly reload in the Editor.
        m_bRequestedStats = false;
        m_bStatsValid = false;
    }

    private void Update()
    {
        // Every Steam call below needs an initialized SteamManager; otherwise the component does
        // nothing this frame.
        if (!SteamManager.Initialized)
        {
            return;
        }

        // Get info from Steam
        if (!m_bRequestedStats)
        {
            // Is Steam Loaded? if no, can't get stats, done
            if (!SteamManager.Initialized)
            {
                m_bRequestedStats = true;
                return;
            }

            // If yes, request our stats

            bool bSuccess = SteamUserStats.RequestCurrentStats();

            // This function should only return false if we weren't logged in, and we already checked that.
            // But handle it being false again anyway, just ask again later.
            m_bRequestedStats = bSuccess;
        }

        // Every frame stops here until OnUserStatsReceived has loaded Steam's earned flags.
        if (!m_bStatsValid) { return; }

        // Both singletons are read again each frame, so changes to save data or to current-run
        // data are picked up on the next Update.
        var commonData = SingletonMonoBehaviour<CommonData>.Instance;
        var sd = Singleton<SaveData>.Instance;

        // achievement
        foreach (var achievement in m_Achievements)
        {
            // Each case maps one achievement to a condition. UnlockAchievement ignores entries
            // that are already earned, so a condition that stays true costs no further Steam
            // calls.
            switch (achievement.m_eAchievementID)
            {
                // Mission clears need GetProgress for a difficulty and a mission number from 1 to
                // 6 to return missionClear. For example, clearing Hard mission 4 unlocks
                // ClearHardMission4 on the next frame.
                case Achievements.ClearEasyMission1:
                    if (sd.GetProgress(Difficulties.Easy, 1) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearEasyMission2:
                    if (sd.GetProgress(Difficulties.Easy, 2) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearEasyMission3:
                    if (sd.GetProgress(Difficulties.Easy, 3) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearEasyMission4:
                    if (sd.GetProgress(Difficulties.Easy, 4) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearEasyMission5:
                    if (sd.GetProgress(Difficulties.Easy, 5) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearEasyMission6:
                    if (sd.GetProgress(Difficulties.Easy, 6) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearNormalMission1:
                    if (sd.GetProgress(Difficulties.Normal, 1) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearNormalMission2:
                    if (sd.GetProgress(Difficulties.Normal, 2) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearNormalMission3:
                    if (sd.GetProgress(Difficulties.Normal, 3) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearNormalMission4:
                    if (sd.GetProgress(Difficulties.Normal, 4) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearNormalMission5:
                    if (sd.GetProgress(Difficulties.Normal, 5) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearNormalMission6:
                    if (sd.GetProgress(Difficulties.Normal, 6) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearHardMission1:
                    if (sd.GetProgress(Difficulties.Hard, 1) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearHardMission2:
                    if (sd.GetProgress(Difficulties.Hard, 2) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearHardMission3:
                    if (sd.GetProgress(Difficulties.Hard, 3) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearHardMission4:
                    if (sd.GetProgress(Difficulties.Hard, 4) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearHardMission5:
                    if (sd.GetProgress(Difficulties.Hard, 5) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearHardMission6:
                    if (sd.GetProgress(Difficulties.Hard, 6) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearHardestMission1:
                    if (sd.GetProgress(Difficulties.Hardest, 1) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearHardestMission2:
                    if (sd.GetProgress(Difficulties.Hardest, 2) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearHardestMission3:
                    if (sd.GetProgress(Difficulties.Hardest, 3) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearHardestMission4:
                    if (sd.GetProgress(Difficulties.Hardest, 4) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearHardestMission5:
                    if (sd.GetProgress(Difficulties.Hardest, 5) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearHardestMission6:
                    if (sd.GetProgress(Difficulties.Hardest, 6) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearInfernoMission1:
                    if (sd.GetProgress(Difficulties.Inferno, 1) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearInfernoMission2:
                    if (sd.GetProgress(Difficulties.Inferno, 2) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearInfernoMission3:
                    if (sd.GetProgress(Difficulties.Inferno, 3) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearInfernoMission4:
                    if (sd.GetProgress(Difficulties.Inferno, 4) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearInfernoMission5:
                    if (sd.GetProgress(Difficulties.Inferno, 5) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearInfernoMission6:
                    if (sd.GetProgress(Difficulties.Inferno, 6) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // Full-run clears read CommonData rather than save data. IsAllGameClear must be
                // set while Difficulty is the matching level, so a clear counts only for the
                // difficulty being played at that moment.
                case Achievements.ThroughClearEasy:
                    if (commonData.IsAllGameClear && commonData.Difficulty == Difficulties.Easy)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ThroughClearNormal:
                    if (commonData.IsAllGameClear && commonData.Difficulty == Difficulties.Normal)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ThroughClearHard:
                    if (commonData.IsAllGameClear && commonData.Difficulty == Difficulties.Hard)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ThroughClearHardest:
                    if (commonData.IsAllGameClear && commonData.Difficulty == Difficulties.Hardest)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ThroughClearInferno:
                    if (commonData.IsAllGameClear && commonData.Difficulty == Difficulties.Inferno)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // Extra missions read their progress under Difficulties.Hell.
                case Achievements.ClearExtraMission1:
                    if (sd.GetProgress(Difficulties.Hell, 1) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearExtraMission2:
                    if (sd.GetProgress(Difficulties.Hell, 2) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearExtraMission3:
                    if (sd.GetProgress(Difficulties.Hell, 3) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearExtraMission4:
                    if (sd.GetProgress(Difficulties.Hell, 4) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearExtraMission5:
                    if (sd.GetProgress(Difficulties.Hell, 5) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.ClearExtraMission6:
                    if (sd.GetProgress(Difficulties.Hell, 6) == Periods.missionClear)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // Unlocked when a full run is cleared on Hell, the same level the extra missions
                // above use.
                case Achievements.ThroughClearExtra:
                    if (commonData.IsAllGameClear && commonData.Difficulty == Difficulties.Hell)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // Thresholds are inclusive, so an Armor of exactly 150 unlocks Armor150.
                case Achievements.Armor150:
                    if (sd.Armor >= 150)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // Checked on its own, so an armor that jumps straight to 200 unlocks both armor
                // achievements in the same frame.
                case Achievements.Armor200:
                    if (sd.Armor >= 200)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // MaxCombo comes from CommonData: 1500 unlocks only Combo1000, while 2000 or more
                // unlocks both.
                case Achievements.Combo1000:
                    if (commonData.MaxCombo >= 1000)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievements.Combo2000:
                    if (commonData.MaxCombo >= 2000)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // The rate is an integer percentage, recomputed for each weapon entry.
                case Achievements.WeaponPercent10:
                    if (GetWeaponCollectionRate(sd) >= 10)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // 50 percent means 30 of the 60 weapons, since 30 * 100 / 60 = 50.
                case Achievements.WeaponPercent50:
                    if (GetWeaponCollectionRate(sd) >= 50)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // 80 percent needs 48 weapons: 48 * 100 / 60 = 80, while 47 gives 4700 / 60 = 78.
                case Achievements.WeaponPercent80:
                    if (GetWeaponCollectionRate(sd) >= 80)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // Because the division truncates, 100 needs every weapon; 59 owned gives 5900 / 60
                // = 98.
                case Achievements.WeaponPercent100:
                    if (GetWeaponCollectionRate(sd) >= 100)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
            }
        }

        // Store stats in the Steam database if necessary
        if (m_bStoreStats)
        {
            // already set any achievements in UnlockAchievement

            bool bSuccess = SteamUserStats.StoreStats();

            // A failed store leaves the flag set, so StoreStats is tried again on the next frame;
            // a successful one clears it until the next unlock.
            m_bStoreStats = !bSuccess;
        }
    }

    /// <summary>
    /// Returns a fixed 60, the denominator of the collection rate; an owned count above 60 would
    /// give rates over 100.
    /// </summary>
    private static int GetTotalWeaponCount()
    {
        // wvc pvc pvd
        return 20 * 3;
    }

    /// <summary>
    /// Integer percentage of owned weapons, truncated toward zero. For example, 6 owned gives 600 /
    /// 60 = 10, which reaches WeaponPercent10, and 5 owned gives 8, which does not.
    /// </summary>
    private static int GetWeaponCollectionRate(SaveData sd)
    {
        return sd.GetOwnWeaponCount() * 100 / GetTotalWeaponCount();
    }

    //-----------------------------------------------------------------------------
    // Purpose: Unlock this achievement
    //-----------------------------------------------------------------------------
    private void UnlockAchievement(Achievement_t achievement)
    {
        // Repeated calls from Update's per-frame checks return here after the first.
        if (achievement.m_bAchieved) { return; }

        // Set locally first so later frames skip this entry.
        achievement.m_bAchieved = true;

        // mark it down
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

        // Store stats end of frame
        m_bStoreStats = true;
    }

    //-----------------------------------------------------------------------------
    // Purpose: We have stats data from Steam. It is authoritative, so update
    //			our data with those results now.
    //-----------------------------------------------------------------------------
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized) { return; }

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // Only an OK result marks the stats as valid. Any other result is just logged, and
            // because m_bRequestedStats stays set, no new request is made.
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                // Set before the achievement loop, so Update starts checking on its next call even
                // if some GetAchievement lookups fail.
                m_bStatsValid = true;

                // load achievements
                foreach (Achievement_t ach in m_Achievements)
                {
                    // Steam's earned value overwrites the local flag through the out parameter.
                    bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
                    if (ret)
                    {
                        // The display attributes are read with the keys "name" and "desc" and
                        // replace the empty strings set at construction.
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");

                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
                    }
                }

            }
            else
            {
                // The result code is logged, and m_bStatsValid keeps its previous value.
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }
}
