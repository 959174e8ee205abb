/*
 * Holds the state that one play session carries across scene changes: which scene to load next,
 * the chosen difficulty, the mission and period being played and the ones the run began at, plus
 * score, combo and loot gathered during a mission. Equipment, colours and armor are not stored
 * here but read and written straight through to the SaveData singleton. StartMission or StartQuest
 * resets the per-mission counters, gameplay code then feeds AddScore, AddBootyWeapon,
 * IncrementBootyItem and MaxCombo, and ClearMission or RetireMission turns the results into saved
 * progress, weapons and armor. MissionResult and QuestResult both write one result field and also
 * pick the next scene.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// シーン遷移で共通して使うデータやメソッドの置き場。
/// </summary>
public class CommonData : SingletonMonoBehaviour<CommonData> {

    /// <summary>
    /// Upper bound for both the total and the mission score in AddScore; for example 9999999990
    /// plus 50 is clamped to 9999999999.
    /// </summary>
    private const long scoreLimite = 9999999999;

    private TransitionTo transitionTo = TransitionTo.MenuHeadquarter;
    private int startMissionNo;
    private Periods startPeriod;
    private int missionNo;
    private Periods period = Periods.none;
    private Difficulties difficulty = Difficulties.None;
    private MissionResuts missionResult;
    private long missionScore;
    private long totalScore;
    private int maxCombo;
    private List<int> bootyWeaponsIds = new List<int>();
    /// <summary>
    /// One counter per item type, indexed by (int)ItemTypes, so every ItemTypes value used here
    /// must cast to 0 through 3.
    /// </summary>
    private int[] bootyItemCounts = new int[4];
    private int prevArmor;

    #region シーン遷移

    public TransitionTo TransitionTo {
        get {
            return this.transitionTo;
        }
        set {
            this.transitionTo = value;
        }
    }

    public Difficulties Difficulty {
        get {
            return this.difficulty;
        }
        set {
            this.difficulty = value;
        }
    }

    public int StartMissionNo {
        get {
            return this.startMissionNo;
        }
        set {
            this.startMissionNo = value;
        }
    }

    public Periods StartPeriod {
        get {
            return this.startPeriod;
        }
        set {
            this.startPeriod = value;
        }
    }

    public int MissionNo {
        get {
            return this.missionNo;
        }
        set {
            this.missionNo = value;
        }
    }

    public Periods Period { 
        get {
            return this.period;
        }
        set {
            this.period = value;
        }
    }

    /// <summary>
    /// Passes straight through to SaveData, so the value is shared with the save file rather than
    /// held in this object; the same holds for Weapon2ID, Color1, Color2 and Armor.
    /// </summary>
    public int Weapon1ID {
        get {
            return Singleton<SaveData>.Instance.Weapon1ID;
        }
        set {
            Singleton<SaveData>.Instance.Weapon1ID = value;
        }
    }

    public int Weapon2ID {
        get {
            return Singleton<SaveData>.Instance.Weapon2ID;
        }
        set {
            Singleton<SaveData>.Instance.Weapon2ID = value;
        }
    }

    public Color Color1 {
        get {
            return Singleton<SaveData>.Instance.Color1;
        }
        set {
            Singleton<SaveData>.Instance.Color1 = value;
        }
    }

    public Color Color2 {
        get {
            return Singleton<SaveData>.Instance.Color2;
        }
        set {
            Singleton<SaveData>.Instance.Color2 = value;
        }
    }

    public MissionResuts MissionResult {
        get {
            return this.missionResult;
        }
        // Setting the result also chooses the next scene: Clear goes to the result menu, Exit and
        // Failed to the headquarter menu, Retry to loading; any other value leaves TransitionTo as
        // it was.
        set {
            this.missionResult = value;
            switch (this.missionResult) {
                case MissionResuts.Clear:
                    this.TransitionTo = TransitionTo.MenuResult;
                break;

                case MissionResuts.Exit:
                    this.TransitionTo = TransitionTo.MenuHeadquarter;
                break;

                case MissionResuts.Failed:
                    this.TransitionTo = TransitionTo.MenuHeadquarter;
                break;

                case MissionResuts.Retry:
                    this.TransitionTo = TransitionTo.Loading;
                break;
            }
        }
    }

    /// <summary>
    /// Read-only from outside; only AddScore raises it and StartMission or StartQuest set it back
    /// to 0.
    /// </summary>
    public long MissionScore {
        get {
            return this.missionScore;
        }
    }

    public long TotalScore {
        get {
            return this.totalScore;
        }
        set {
            this.totalScore = value;
        }
    }

    public List<int> BootyWeaponsIds {
        get {
            return this.bootyWeaponsIds;
        }
        set {
            this.bootyWeaponsIds = value;
        }
    }

    #endregion


    #region クエスト用

    public MissionResuts QuestResult {
        get {
            return this.missionResult;
        }
        // Shares the missionResult field with MissionResult, so reading either property returns
        // whichever was set last; only the chosen scene differs, with every result except Retry
        // returning to quest select.
        set {
            this.missionResult = value;
            switch (this.missionResult) {
                case MissionResuts.Clear:
                case MissionResuts.Failed:
                case MissionResuts.Exit:
                    this.TransitionTo = TransitionTo.QuestSelect;
                    break;

                case MissionResuts.Retry:
                    this.TransitionTo = TransitionTo.Loading;
                    break;
            }
        }
    }

    #endregion

    #region お宝要素

    public int Armor {
        get {
            return Singleton<SaveData>.Instance.Armor;
        }
        set {
            Singleton<SaveData>.Instance.Armor = value;
        }
    }

    /// <summary>
    /// Armor as it was when StartMission or StartQuest ran, so it can be compared with Armor after
    /// ApplyBootyArmorToArmor.
    /// </summary>
    public int PrevArmor {
        get {
            return this.prevArmor;
        }
    }

    public int MaxCombo {
        get {
            return this.maxCombo;
        }
        // Keeps the highest value seen: setting 5 and then 3 leaves 5, and only StartMission or
        // StartQuest lower it back to 0.
        set {
            this.maxCombo = Mathf.Max(this.maxCombo, value);
        }
    }

    public int GetItemCount(ItemTypes item) {
        return this.bootyItemCounts[(int)item];
    }

    #endregion

    /// <summary>
    /// ミッション開始時に呼び出す
    /// </summary>
    public void StartMission() {
        // The total is cleared only when the mission being started is the one the run began at, so
        // a run that moves on to later missions keeps adding to the same total; MissionNo and
        // Period must already be set before this call.
        if (this.startMissionNo == this.missionNo && this.startPeriod == this.period) {
            this.totalScore = 0L;
        }
        // Both equipped weapons are flagged as used in the save data as soon as they are taken
        // into a mission.
        Singleton<SaveData>.Instance.SetWeaponState(this.Weapon1ID, SaveData.WeaponStates.used);
        Singleton<SaveData>.Instance.SetWeaponState(this.Weapon2ID, SaveData.WeaponStates.used);

        this.missionScore = 0;
        this.bootyWeaponsIds = new List<int>();
        this.bootyItemCounts = new int[4];
        this.maxCombo = 0;
        this.prevArmor = this.Armor;
    }

    /// <summary>
    /// クエスト開始時に呼び出す
    /// </summary>
    public void StartQuest() {
        this.totalScore = 0L;
        Singleton<SaveData>.Instance.SetWeaponState(this.Weapon1ID, SaveData.WeaponStates.used);
        Singleton<SaveData>.Instance.SetWeaponState(this.Weapon2ID, SaveData.WeaponStates.used);
        // Reads the static quest selection, so a quest must have been chosen in the quest select
        // menu before this is called.
        Singleton<SaveData>.Instance.SetQuestLevelState(QuestSelectMenuViewModel.questData.Rank, SaveData.QuestLevelStates.selected);

        this.missionScore = 0;
        this.bootyWeaponsIds = new List<int>();
        this.bootyItemCounts = new int[4];
        this.maxCombo = 0;
        this.prevArmor = this.Armor;
    }

    /// <summary>
    /// スコアを加算する
    /// </summary>
    /// <param name="score"></param>
    public void AddScore(long score) {
        // The running total is recorded under mission slot 0 and the mission's own score under
        // MissionNo, both for the current difficulty.
        this.totalScore = Math.Min(scoreLimite, (this.totalScore + score));
        Singleton<SaveData>.Instance.SetHighScore(this.Difficulty, 0, this.totalScore);

        this.missionScore = Math.Min(scoreLimite, (this.missionScore + score));
        Singleton<SaveData>.Instance.SetHighScore(this.Difficulty, this.MissionNo, this.missionScore);
    }

    public void AddBootyWeapon(int weaponId) {
        this.bootyWeaponsIds.Add(weaponId);
    }

    public void IncrementBootyItem(ItemTypes item) {
        this.bootyItemCounts[(int)item]++;
    }

    public bool IsAllGameClear {
        get {
            return IsGameClear &&
                StartMissionNo == 1 &&
                StartPeriod == Periods.begining;
        }
    }

    public bool IsGameClear {
        get {
            return MissionResult == MissionResuts.Clear &&
                MissionNo == 6;
        }
    }

    public bool IsQuestClear {
        get {
            return QuestResult == MissionResuts.Clear;
        }
    }
    
    #region 終了処理

    /// <summary>
    /// Turns each weapon pickup counted during the mission into a weapon id by weighted random
    /// choice from the reward record for this mission and difficulty.
    /// </summary>
    private void SelectBootyWeapons(WeaponRewardMaster rewardMaster) {
        var rewardRecord = rewardMaster.FirstOrDefault(w => {
            return this.MissionNo == w.MissionNo && w.Difficulty == this.Difficulty;
        });

        // With no matching record the method returns before clearing BootyWeaponsIds, so the list
        // and the weapon pickup count stay as they were and no special weapon is added.
        if (rewardRecord == null) {
            Debug.LogError("No Weapon Reward!");
            return;
        }

        this.BootyWeaponsIds.Clear();

        for (var i = 0; i < this.bootyItemCounts[(int)ItemTypes.Weapon]; ++i) {
            // Weighted pick: with slot rates 50, 30 and 20 the roll lies in 0 to 100; a roll of 65
            // is above 50, so 50 is subtracted, and the remaining 15 is within 30, which selects
            // slot 1.
            var rand = UnityEngine.Random.Range(0f, rewardRecord.GetTotalRate());

            for (var c = 0; c < rewardRecord.GetCount(); ++c) {
                if (rand <= rewardRecord.GetRate(c)) {
                    this.BootyWeaponsIds.Add(rewardRecord.GetWeaponId(c));
                    break;
                } else {
                    rand -= rewardRecord.GetRate(c);
                }
            }
        }
        // 全クリ後にクリアしても武器を入手できないように
        this.bootyItemCounts[(int)ItemTypes.Weapon] = 0;

        // Clearing the final mission also grants the first weapon of the record stored for this
        // difficulty under mission number 0.
        if (IsGameClear) {
            rewardRecord = rewardMaster.FirstOrDefault(i => i.Difficulty == Difficulty && i.MissionNo == 0);
            if (rewardRecord != null) {
                UnityEngine.Debug.LogFormat("GET SPECIAL WEAPON ! {0}", rewardRecord.WeaponID1);

                this.BootyWeaponsIds.Add(rewardRecord.WeaponID1);
            }
        }
    }

    /// <summary>
    /// Adds every selected booty weapon to the save data; SelectBootyWeapons must run first or the
    /// list may be stale.
    /// </summary>
    private void ApplyBootyWeaponsToSaveData(WeaponRewardMaster rewardMaster) {
        var saveData = Singleton<SaveData>.Instance;

        foreach (var weaponId in this.BootyWeaponsIds) {
            saveData.GiveWeapon(weaponId);
        }
    }

    public void ApplyBootyArmorToArmor(bool isRetire) {
        if(isRetire) {
            // Retiring keeps a third of the armor pickups, rounded down by integer division, so 7
            // pickups add 2.
            this.Armor += bootyItemCounts[(int)ItemTypes.Armor] / 3;
        } else {
            this.Armor += bootyItemCounts[(int)ItemTypes.Armor];
        }
    }

    /// <summary>
    /// クリア時の終了処理
    /// </summary>
    public void ClearMission(WeaponRewardMaster rewardMaster) {
        // The result is set first so that IsGameClear is already true inside SelectBootyWeapons
        // and the next scene becomes the result menu.
        this.MissionResult = MissionResuts.Clear;

        this.SelectBootyWeapons(rewardMaster);
        this.ApplyBootyWeaponsToSaveData(rewardMaster);
        this.ApplyBootyArmorToArmor(false);

        // Records the mission as cleared in progress before SaveUser writes everything, including
        // the new weapons and armor, to storage.
        this.RetireMission(Periods.missionClear);
        Singleton<SaveData>.Instance.SaveUser();
    }

    public void RetireMission(Periods period) {
        this.Period = period;
        // Stores how far this mission got for the current difficulty; the loop below only logs the
        // cleared state of missions 1 to 6.
        Singleton<SaveData>.Instance.SetProgress(this.Difficulty, this.MissionNo, this.Period);
        for (var i = 1; i <= 6; ++i) {
            UnityEngine.Debug.LogFormat("{2} Mission {0} Clear {1}", i, Singleton<SaveData>.Instance.IsMissionCleared(this.Difficulty, i), this.Difficulty);
        }
    }

    #endregion
}
