/*
 * Routes enemy shot requests to the weapon manager for each shot type. Shot looks the preset id up
 * in the enemy shot master table, checks the game state, then calls the manager that managerDic
 * maps to the record's ShotType. Start builds both managers, used for clearing all shots, and
 * managerDic, so Shot and ClearAll depend on Start having run. Boss phase events clear all shots,
 * not immediately while the phase is changing and immediately once it has changed. Also answers
 * aim and record lookups for a preset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// 弾の種類ごとのマネージャへ発弾を振り分けます。
/// </summary>
/// <remarks>
/// 敵の弾マネージャ
/// </remarks>
public class EnemyShotManager : MonoBehaviour, IBossPhaseChangedEvent {
    [SerializeField]
    private MasterData masterData;
    [SerializeField]
    private EnemyNormalShotManager normalShot;
    [SerializeField]
    private EnemyThreadManager thread;
    [SerializeField]
    private EnemyNormalShotManager threadShot;
    [SerializeField]
    private EnemyNormalShotManager needleShot;
    [SerializeField]
    private EnemyThunderManager thunderShot;
    [SerializeField]
    private EnemyHomingThunderManager homingThunderShot;
    [SerializeField]
    private EnemyNormalShotManager thunderBallShot;
    [SerializeField]
    private EnemyEnergyShotManager energyShot;
    [SerializeField]
    private EnemyLaserBeamManager laserBeam;
    [SerializeField]
    private EnemyNormalShotManager panelShot;
    [SerializeField]
    private EnemyHomingThunderManager homingLaser;
    [SerializeField]
    private EnemyLaserBeamManager genocideLaser;
    [SerializeField]
    private EnemyNormalShotManager cannonShot;
    [SerializeField]
    private EnemyHomingThunderManager cannonLaser;
    [SerializeField]
    private EnemyNormalShotManager greenShot;
    [SerializeField]
    private EnemyEventShotManager eventNeedle;
    [SerializeField]
    private MotherShipCoreShotManager msCoreShot;
    [SerializeField]
    private MotherShipCoreShotManager msCoreShot2;
    [SerializeField]
    private EnemyNormalShotManager hectorThunderShot;
    [SerializeField]
    private HectorLaserBeamManager hectorLaserBeam;
    [SerializeField]
    private EnemyHomingCannonManager homingCannon;
    [SerializeField]
    private EnemyNormalShotManager vehicleLaserShot;
    [SerializeField]
    private EnemyNormalShotManager vehicleThunderShot;
    [SerializeField]
    private EnemyNormalShotManager vehicleThunderBombShot;
    [SerializeField]
    private EnemyNormalShotManager vehicleThunderHarfShot;
    [SerializeField]
    private EnemyNormalShotManager hectorCannonShot;
    [SerializeField]
    private EnemyNormalShotManager hectorGreenShot;
    [SerializeField]
    private EnemyNormalShotManager shieldBearerShot;
    [SerializeField]
    private ShieldBearerThunderManager shieldBearerThunder;

    [SerializeField]
    private GameStatus gameStatus;

    /// <summary>
    /// 弾マネージャの一覧
    /// </summary>
    private List<IWeaponManage> managers;
    /// <summary>
    /// 敵の弾タイプからマネージャを取得する
    /// </summary>
    private Dictionary<EnemyShotType, IWeaponManage> managerDic;

    /// <summary>
    /// Static and reset to true by Start; while false, every shot is refused during the ShootUp
    /// state.
    /// </summary>
    public static bool ShootUpTimeShot { get; set; }

    /// <summary>
    /// Clears every manager's shots immediately.
    /// </summary>
    public void Init() {
        ClearAll();

    }
    void Start() {
        ShootUpTimeShot = true;
        // Lists each serialized manager once; ClearAll walks this list in order.
        managers = new List<IWeaponManage> { normalShot, thread, threadShot, needleShot, thunderShot, homingThunderShot, thunderBallShot, energyShot,
            laserBeam, panelShot, homingLaser, genocideLaser, cannonShot, cannonLaser, greenShot, eventNeedle, msCoreShot, msCoreShot2, hectorThunderShot, hectorLaserBeam, homingCannon, vehicleLaserShot, vehicleThunderShot,
            vehicleThunderBombShot, vehicleThunderHarfShot, hectorCannonShot, hectorGreenShot,shieldBearerShot, shieldBearerThunder };
        // Several shot types share a manager, such as AntShot and QueenShot both using normalShot;
        // a ShotType missing from this map makes Shot throw KeyNotFoundException.
        managerDic = new Dictionary<EnemyShotType, IWeaponManage>();
        managerDic[EnemyShotType.AntShot] = normalShot;
        managerDic[EnemyShotType.QueenShot] = normalShot;
        managerDic[EnemyShotType.SpiderThread] = thread;
        managerDic[EnemyShotType.SpiderShot] = threadShot;
        managerDic[EnemyShotType.HugeSpiderShot] = threadShot;
        managerDic[EnemyShotType.Needle] = needleShot;
        managerDic[EnemyShotType.KillerQueenNeedle] = needleShot;
        managerDic[EnemyShotType.Thunder] = thunderShot;
        managerDic[EnemyShotType.HomingThunder] = homingThunderShot;
        managerDic[EnemyShotType.ThunderShot] = thunderBallShot;
        managerDic[EnemyShotType.EnergyShot] = energyShot;
        managerDic[EnemyShotType.LaserBeam] = laserBeam;
        managerDic[EnemyShotType.PanelShot] = panelShot;
        managerDic[EnemyShotType.HomingLaser] = homingLaser;
        managerDic[EnemyShotType.GenocideLaser] = genocideLaser;
        managerDic[EnemyShotType.CannonShot] = cannonShot;
        managerDic[EnemyShotType.CannonLaser] = cannonLaser;
        managerDic[EnemyShotType.GreenShot] = greenShot;
        managerDic[EnemyShotType.EventNeedle] = eventNeedle;
        managerDic[EnemyShotType.MSCoreShot] = msCoreShot;
        managerDic[EnemyShotType.MSCoreShot2] = msCoreShot2;
        managerDic[EnemyShotType.HectorThunderShot] = hectorThunderShot;
        managerDic[EnemyShotType.HectorLaser] = hectorLaserBeam;
        managerDic[EnemyShotType.HomingCannon] = homingCannon;
        managerDic[EnemyShotType.VehicleLaserShot] = vehicleLaserShot;
        managerDic[EnemyShotType.VehicleThunderShot] = vehicleThunderShot;
        managerDic[EnemyShotType.VehicleThunderBombShot] = vehicleThunderBombShot;
        managerDic[EnemyShotType.VehicleThunderHarfShot] = vehicleThunderHarfShot;
        managerDic[EnemyShotType.HectorCannonShot] = hectorCannonShot;
        managerDic[EnemyShotType.HectorGreenShot] = hectorGreenShot;
        managerDic[EnemyShotType.ShieldBearerShot] = shieldBearerShot;
        managerDic[EnemyShotType.ShieldBearerThunder] = shieldBearerThunder;
    }

    /// <summary>
    /// 弾を発射する
    /// </summary>
    /// <param name="presetId"></param>
    /// <param name="shotPosition"></param>
    /// <param name="rotation"></param>
    /// <param name="time"></param>
    public void Shot(Transform transform, int presetId, Vector3 shotPosition, Quaternion rotation, int localTime = 0, int time = 0) {
        // Logs every request, including those refused below.
        Debug.LogFormat("Shot {0}", presetId);
        if (!IsShotAvailable(presetId)) {
            return;
        }

        EnemyShotMasterRecord esmr;
        if(!masterData.EnemyShotMaster.TryGetValue(presetId, out esmr)){
            return;
        }
        // While GameStatus is not shottable, only EventNeedle and Thunder shots still fire.
        if(!gameStatus.IsShottable&&esmr.ShotType!=EnemyShotType.EventNeedle&&esmr.ShotType!=EnemyShotType.Thunder){
            return;
        }
        // A shot is silently dropped when its manager's game object is inactive in the hierarchy.
        if(((Component)managerDic[esmr.ShotType]).gameObject.activeInHierarchy){
            managerDic[esmr.ShotType].Shot(transform, presetId, shotPosition, rotation, localTime, time);
        }
    }

    /// <summary>
    /// 敵が発射している弾をすべて消す
    /// </summary>
    public void ClearAll(bool immediately = true) {
        foreach (var m in managers) {
            // Casting to UnityEngine.Object uses Unity's equality, so unassigned or destroyed
            // managers are skipped.
            if ((m as UnityEngine.Object) != null) {
                m.DestroyAll(immediately);
            }
        }
    }

    /// <summary>
    /// Passes false to clear shots while the boss phase is changing, and true once it has changed.
    /// </summary>
    public void OnBossPhaseChanging(int phase,int maxPhase) {
        this.ClearAll(false);
    }

    public void OnBossPhaseChanged(int phase, int maxPhase) {
        this.ClearAll(true);
    }

    /// <summary>
    /// 利用可能な弾かを返す
    /// </summary>
    /// <param name="shotId"></param>
    /// <returns></returns>
    public bool IsShotAvailable(int shotId) {
        // Unknown ids are also unavailable, because the key check follows.
        if (!ShootUpTimeShot&&gameStatus.State==GameStates.ShootUp) {
            return false;
        }

        
        return masterData.EnemyShotMaster.ContainsKey(shotId);
    }

    /// <summary>
    /// 狙い方を返す
    /// </summary>
    /// <param name="shotId"></param>
    /// <returns></returns>
    public EnemyShotAim GetShotAim(int shotId) {
        // Unknown ids give EnemyShotAim.None.
        if (!masterData.EnemyShotMaster.ContainsKey(shotId)) {
            return EnemyShotAim.None;
        }
        return masterData.EnemyShotMaster[shotId].Aim;
    }

    /// <summary>
    /// 弾情報を返す
    /// </summary>
    /// <param name="shotId"></param>
    /// <returns></returns>
    public EnemyShotMasterRecord FindShotInfo(int shotId) {
        // Unknown ids give null.
        if (!masterData.EnemyShotMaster.ContainsKey(shotId)) {
            return null;
        }
        return masterData.EnemyShotMaster[shotId];
    }
}
