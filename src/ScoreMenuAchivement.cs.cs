/*
 * Decides whether a given achievement is unlocked by checking saved progress and play records
 * against fixed conditions. Mission-clear achievements ask SaveData.GetProgress for a difficulty
 * and a mission number from 1 to 6, and count as unlocked when the result is missionClear; the
 * extra missions use the Hell difficulty. Through-clear achievements combine the CommonData
 * all-clear flag with its current difficulty. Lab achievements compare armor, max combo and weapon
 * collection percentage with thresholds. Any achievement not listed returns false.
 */
using UnityEngine;

/// <summary>
/// 研究室実績リストで参照される実績の達成状況を判定する
/// </summary>
public static class ScoreMenuAchivement
{
    /// <summary>
    /// 訓練された兵の数
    /// </summary>
	const int trainingCount = 60;

    /// <summary>
    /// 実績が達成されているか
    /// </summary>
    public static bool IsUnlocked(Achievements achievement, CommonData commonData = null)
    {
        // When no CommonData is passed, the singleton instance is used. Only the through-clear and
        // combo checks read it; every other check reads SaveData.
        if (commonData == null)
            commonData = SingletonMonoBehaviour<CommonData>.Instance;

        // Mission-clear, armor and weapon checks read the SaveData singleton, whatever CommonData
        // was passed.
        SaveData saveData = Singleton<SaveData>.Instance;

       
        switch (achievement)
        {
            // 通常作戦:イージーモード
            case Achievements.ClearEasyMission1:
                {
                    // Only the exact missionClear period counts; any other progress value for the
                    // mission, including one reached further into the mission, returns false.
                    return saveData.GetProgress(Difficulties.Easy, 1) == Periods.missionClear;
                }
                
            case Achievements.ClearEasyMission2:
                {
                    return saveData.GetProgress(Difficulties.Easy, 2) == Periods.missionClear;
                }
            case Achievements.ClearEasyMission3:
                {
                    return saveData.GetProgress(Difficulties.Easy, 3) == Periods.missionClear;
                }
            case Achievements.ClearEasyMission4:
                {
                    return saveData.GetProgress(Difficulties.Easy, 4) == Periods.missionClear;
                }
            case Achievements.ClearEasyMission5:
                {
                    return saveData.GetProgress(Difficulties.Easy, 5) == Periods.missionClear;
                }
            case Achievements.ClearEasyMission6:
                {
                    return saveData.GetProgress(Difficulties.Easy, 6) == Periods.missionClear;
                }
            
            // 通常作戦:ノーマルモード
            case Achievements.ClearNormalMission1:
                {
                    // Each difficulty block repeats the same check for missions 1 to 6, with the
                    // difficulty as the only change.
                    return saveData.GetProgress(Difficulties.Normal, 1) == Periods.missionClear;
                }
            case Achievements.ClearNormalMission2:
                {
                    return saveData.GetProgress(Difficulties.Normal, 2) == Periods.missionClear;
                }
            case Achievements.ClearNormalMission3:
                {
                    return saveData.GetProgress(Difficulties.Normal, 3) == Periods.missionClear;
                }
            case Achievements.ClearNormalMission4:
                {
                    return saveData.GetProgress(Difficulties.Normal, 4) == Periods.missionClear;
                }
            case Achievements.ClearNormalMission5:
                {
                    return saveData.GetProgress(Difficulties.Normal, 5) == Periods.missionClear;
                }
            case Achievements.ClearNormalMission6:
                {
                    return saveData.GetProgress(Difficulties.Normal, 6) == Periods.missionClear;
                }
            
            // 通常作戦:ハードモード
            case Achievements.ClearHardMission1:
                {
                    return saveData.GetProgress(Difficulties.Hard, 1) == Periods.missionClear;
                }
            case Achievements.ClearHardMission2:
                {
                    return saveData.GetProgress(Difficulties.Hard, 2) == Periods.missionClear;
                }
            case Achievements.ClearHardMission3:
                {
                    return saveData.GetProgress(Difficulties.Hard, 3) == Periods.missionClear;
                }
            case Achievements.ClearHardMission4:
                {
                    return saveData.GetProgress(Difficulties.Hard, 4) == Periods.missionClear;
                }
            case Achievements.ClearHardMission5:
                {
                    return saveData.GetProgress(Difficulties.Hard, 5) == Periods.missionClear;
                }
            case Achievements.ClearHardMission6:
                {
                    return saveData.GetProgress(Difficulties.Hard, 6) == Periods.missionClear;
                }
                
            // 通常作戦:ヘルモード
            case Achievements.ClearHardestMission1:
                {
                    return saveData.GetProgress(Difficulties.Hardest, 1) == Periods.missionClear;
                }
            case Achievements.ClearHardestMission2:
                {
                    return saveData.GetProgress(Difficulties.Hardest, 2) == Periods.missionClear;
                }
            case Achievements.ClearHardestMission3:
                {
                    return saveData.GetProgress(Difficulties.Hardest, 3) == Periods.missionClear;
                }
            case Achievements.ClearHardestMission4:
                {
                    return saveData.GetProgress(Difficulties.Hardest, 4) == Periods.missionClear;
                }
            case Achievements.ClearHardestMission5:
                {
                    return saveData.GetProgress(Difficulties.Hardest, 5) == Periods.missionClear;
                }
            case Achievements.ClearHardestMission6:
                {
                    return saveData.GetProgress(Difficulties.Hardest, 6) == Periods.missionClear;
                }
            
            // 通常作戦:インフェルモード
            case Achievements.ClearInfernoMission1:
                {
                    return saveData.GetProgress(Difficulties.Inferno, 1) == Periods.missionClear;
                }
            case Achievements.ClearInfernoMission2:
                {
                    return saveData.GetProgress(Difficulties.Inferno, 2) == Periods.missionClear;
                }
            case Achievements.ClearInfernoMission3:
                {
                    return saveData.GetProgress(Difficulties.Inferno, 3) == Periods.missionClear;
                }
            case Achievements.ClearInfernoMission4:
                {
                    return saveData.GetProgress(Difficulties.Inferno, 4) == Periods.missionClear;
                }
            case Achievements.ClearInfernoMission5:
                {
                    return saveData.GetProgress(Difficulties.Inferno, 5) == Periods.missionClear;
                }
            case Achievements.ClearInfernoMission6:
                {
                    return saveData.GetProgress(Difficulties.Inferno, 6) == Periods.missionClear;
                }

            // 特殊作戦:イージーモード
            case Achievements.ThroughClearEasy:
                // Through-clear depends on CommonData's current difficulty, not on a
                // per-difficulty record. An all-clear on Normal reports ThroughClearNormal as
                // unlocked and every other through-clear as locked.
                return commonData.IsAllGameClear && commonData.Difficulty == Difficulties.Easy;
                
            case Achievements.ThroughClearNormal:
                return commonData.IsAllGameClear && commonData.Difficulty == Difficulties.Normal;
                
            case Achievements.ThroughClearHard:
                return commonData.IsAllGameClear && commonData.Difficulty == Difficulties.Hard;
                
            case Achievements.ThroughClearHardest:
                return commonData.IsAllGameClear && commonData.Difficulty == Difficulties.Hardest;
                
            case Achievements.ThroughClearInferno:
                return commonData.IsAllGameClear && commonData.Difficulty == Difficulties.Inferno;
                
            case Achievements.ClearExtraMission1:
                {
                    // Extra missions are recorded under the Hell difficulty, separate from the
                    // Hardest and Inferno blocks.
                    return saveData.GetProgress(Difficulties.Hell, 1) == Periods.missionClear;
                }
            case Achievements.ClearExtraMission2:
                {
                    return saveData.GetProgress(Difficulties.Hell, 2) == Periods.missionClear;
                }
            case Achievements.ClearExtraMission3:
                {
                    return saveData.GetProgress(Difficulties.Hell, 3) == Periods.missionClear;
                }
            case Achievements.ClearExtraMission4:
                {
                    return saveData.GetProgress(Difficulties.Hell, 4) == Periods.missionClear;
                }
            case Achievements.ClearExtraMission5:
                {
                    return saveData.GetProgress(Difficulties.Hell, 5) == Periods.missionClear;
                }
            case Achievements.ClearExtraMission6:
                {
                    return saveData.GetProgress(Difficulties.Hell, 6) == Periods.missionClear;
                }

            // The extra through-clear uses the same all-clear flag, paired with the Hell
            // difficulty.
            case Achievements.ThroughClearExtra:
                return commonData.IsAllGameClear && commonData.Difficulty == Difficulties.Hell;
                
            // 研究室
            case Achievements.Armor150:
                // Armor thresholds are inclusive, so exactly 150 unlocks Armor150.
                return saveData.Armor >= 150;
            case Achievements.Armor200:
                return saveData.Armor >= 200;
            case Achievements.Combo1000:
                // Combo thresholds compare the highest recorded combo, inclusive of the boundary
                // value.
                return commonData.MaxCombo >= 1000;
            case Achievements.Combo2000:
                return commonData.MaxCombo >= 2000;
            case Achievements.WeaponPercent10:
                // The collection rate is a whole-number percentage, so each weapon threshold is
                // compared after truncation.
                return GetWeaponCollectionRate(saveData) >= 10;
            case Achievements.WeaponPercent50:
                return GetWeaponCollectionRate(saveData) >= 50;
            case Achievements.WeaponPercent80:
                return GetWeaponCollectionRate(saveData) >= 80;
            case Achievements.WeaponPercent100:
                return GetWeaponCollectionRate(saveData) >= 100;
            case Achievements.Beginner:
                return GetTrainingClearCount(saveData) >= 1;
            case Achievements.Intermediate:
                return GetTrainingClearCount(saveData) >= 30;
            case Achievements.Advanced:
                return GetTrainingClearCount(saveData) >= trainingCount;
                
            // Any achievement not handled above reports locked.
            default:
                return false;
        }
    }
    
    static int GetTotalWeaponCount()
    {
        return trainingCount;
    }
    
    static int GetWeaponCollectionRate(SaveData sd)
    {
        // Owned weapons times 100, divided by the total with integer division. With the total of
        // 60: 48 owned gives 4800/60 = 80, which unlocks WeaponPercent80; 47 gives 4700/60 = 78,
        // which does not. The multiplication comes first so the result is not truncated to 0.
        return sd.GetOwnWeaponCount() * 100 / GetTotalWeaponCount();
    }
    
    static int GetTrainingClearCount(SaveData sd)
    {
        return -1;
    }
}
