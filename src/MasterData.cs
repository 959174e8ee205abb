/*
 * Holds the serialized master tables and, once Init runs with a difficulty and a mission number,
 * builds int-keyed dictionaries of the rows that apply to that play. The Raw properties hand out
 * the tables as assigned in the inspector. The dictionary properties return whatever the last Init
 * built and are null before the first call. Callers must run Init before reading any dictionary,
 * and run it again whenever the difficulty or mission changes.
 */
using UnityEngine;

using System.Collections.Generic;

public class MasterData : MonoBehaviour
{
    [SerializeField]
    private EnemyMaster enemyMaster;

    [SerializeField]
    private EnemyShotMaster enemyShotMaster;

    [SerializeField]
    private WeaponMaster weaponMaster;

    [SerializeField]
    private BossMaster bossMaster;

    [SerializeField]
    private ShootUpTimeMaster shootUpTimeMaster;

    [SerializeField]
    private ShootUpTimeRewardMaster shootUpTimeRewardMaster;

    [SerializeField]
    private WeaponRewardMaster weaponRewardMaster;

    [SerializeField]
    private BossCallMaster bossCallMaster;

    [SerializeField]
    private RecoveryMaster recoveryMaster;

    private Dictionary<int, EnemyMasterRecord> enemyMasterDic;
    private Dictionary<int, EnemyShotMasterRecord> enemyShotMasterDic;
    private Dictionary<int, BossMasterRecord> bossMasterDic;
    private Dictionary<int, WeaponMasterRecord> weaponMasterDic;
    private Dictionary<int, ShootUpTimeMasterRecord> shootUpTimeMasterDic;
    private Dictionary<int, ShootUpTimeRewardMasterRecord> shootUpTimeRewardMasterDic;
    private Dictionary<int, BossCallMasterRecord> bossCallMasterDic;

    public EnemyMaster RawEnemyMaster
    {
        get { return enemyMaster; }
    }

    public EnemyShotMaster RawEnemyShotMaster
    {
        get { return enemyShotMaster; }
    }

    public WeaponMaster RawWeaponMaster
    {
        get { return weaponMaster; }
    }

    public BossMaster RawBossMaster
    {
        get { return bossMaster; }
    }

    public ShootUpTimeMaster RawShootUpTimeMaster
    {
        get { return shootUpTimeMaster; }
    }

    public WeaponRewardMaster WeaponRewardMaster
    {
        get { return weaponRewardMaster; }
    }

    public RecoveryMaster RecoveryMaster
    {
        get { return recoveryMaster; }
    }

    public Dictionary<int, EnemyMasterRecord> EnemyMaster
    {
        get { return enemyMasterDic; }
    }

    public Dictionary<int, EnemyShotMasterRecord> EnemyShotMaster
    {
        get { return enemyShotMasterDic; }
    }

    public Dictionary<int, BossMasterRecord> BossMaster
    {
        get { return bossMasterDic; }
    }

    public Dictionary<int, WeaponMasterRecord> WeaponMaster
    {
        get { return weaponMasterDic; }
    }

    public Dictionary<int, ShootUpTimeMasterRecord> ShootUpTimeMaster
    {
        get { return shootUpTimeMasterDic; }
    }

    public Dictionary<int, ShootUpTimeRewardMasterRecord> ShootUpTimeRewardMaster
    {
        get { return shootUpTimeRewardMasterDic; }
    }

    public Dictionary<int, BossCallMasterRecord> BossCallMaster
    {
        get { return bossCallMasterDic; }
    }

    /// <summary>
    /// Every filter lambda returns the row ID for rows that apply and 0 for the rest, so all
    /// rejected rows share key 0 and a real ID of 0 cannot be told apart from a rejected row.
    /// </summary>
    public void Init(Difficulties difficulty, int missionNo)
    {
        // 敵キャラ情報マスタ用インデックス作成、
        // はじめにミッション指定なしの敵を入れて
        enemyMasterDic = enemyMaster.MakeIndex(r => r.Difficulty == difficulty && r.Mission == 0 ? r.ID : 0);
        // ミッション指定の敵で上書き
        Dictionary<int, EnemyMasterRecord> dic = enemyMaster.MakeIndex(r => r.Difficulty == difficulty && r.Mission == missionNo ? r.ID : 0);
        // キーの値で引いてきて上書き
        foreach (var item in dic)
        {
            // Indexer assignment adds new keys and replaces existing ones, so a mission row wins
            // over a generic row with the same ID: if ID 12 has a Mission 0 row and a Mission 3
            // row, Init with missionNo 3 keeps the Mission 3 row.
            enemyMasterDic[item.Key] = item.Value;
        }

        // Shot rows marked Disabled are left out, so lookups treat their IDs as absent.
        enemyShotMasterDic = enemyShotMaster.MakeIndex(r => r.Difficulty == difficulty && r.ShotType != EnemyShotType.Disabled ? r.ID : 0);
        // Unlike enemies, bosses get no generic fallback; only rows of exactly this mission and
        // difficulty are kept.
        bossMasterDic = bossMaster.MakeIndex(r => r.Difficulty == difficulty && r.Mission == missionNo ? r.ID : 0);
        // Weapons ignore difficulty and mission, and every row is keyed by its own ID.
        weaponMasterDic = weaponMaster.MakeIndex(r => r.ID);
        shootUpTimeMasterDic = shootUpTimeMaster.MakeIndex(r => r.Difficulty == difficulty ? r.ID : 0);
        // These two filter by mission only, so the same rows apply on every difficulty.
        shootUpTimeRewardMasterDic = shootUpTimeRewardMaster.MakeIndex(r => r.MissionNo == missionNo ? r.ID : 0);
        bossCallMasterDic = bossCallMaster.MakeIndex(r => r.MissionNo == missionNo ? r.ID : 0);
    }
}
