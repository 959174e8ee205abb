/*
 * Turns game events into sound playback and BGM control through the SoundManager singleton. On
 * Start it registers its own GameObject with the GameStatus found at "MissionCommon:GameStatus",
 * applies the saved volumes and stops any playing BGM. Some handlers are empty; the others each
 * play one sound by id.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// ゲーム内サウンド集約クラス（ゲーム内BGM・FX等細かい為、SoundManagerを拡張）
/// </summary>
public class SoundController : MonoBehaviour, IComboChangedEvent, IDamageEvent, IRecoverArmorEvent, IRecoverEnergyEvent, IWeaponSelectedEvent, IMissionFailedEvent, IMissionClearEvent, IGetItemEvent, IPauseEvent, IQuestClearEvent, IQuestFailedEvent
{
    #region Event

    /// <summary>
    /// コンボ数更新イベント
    /// </summary>
    public void OnComboChanged(int combo)
    {
    }

    public void OnComboLevelChanged(int combo, int level, int scoreMultiply)
    {
    }

    /// <summary>
    /// ダメージを受けた
    /// </summary>
    public void OnDamage(float from, float to)
    {
        //ダメージのSE再生
        SoundManager.Instance.Play(20000, SoundVerbs.Damage, null);
    }

    /// <summary>
    /// シールド回復
    /// </summary>
    public void OnRecoverArmor(float from, float to)
    {
    }

    /// <summary>
    /// エネルギー回復
    /// </summary>
    public void OnRecoverEnergy(float from, float to, bool emargencyCharge, bool chargeEnd)
    {
        // chargeEnd is checked first, so when both flags are true only the charge-end sound plays;
        // with neither flag set, nothing plays.
        if (chargeEnd)
            SoundManager.Instance.Play(20000, SoundVerbs.ChargeEnd, null);
        else if (emargencyCharge)
            SoundManager.Instance.Play(20000, SoundVerbs.Charge, null);
    }

    /// <summary>
    /// 武器切替
    /// </summary>
    public void OnWeaponSelected(WeaponMasterRecord oldWeapon, WeaponMasterRecord newWeapon)
    {
        //切替音
        SoundManager.Instance.Play(20000, SoundVerbs.ChangeWeapon, null);
    }

    #region MissionClear

    /// <summary>
    /// BGM is stopped before the clear sound starts, so the two do not overlap.
    /// </summary>
    public void OnMissionClear()
    {
        //BGM停止
        SoundManager.Instance.StopBGM();

        //ミッションクリア音
        SoundManager.Instance.Play(11001, null, 1f);
    }

    public void OnMissionEnd()
    {
    }

    #endregion

    #region MissionFailed

    /// <summary>
    /// Unlike the clear handlers, failure leaves the BGM running.
    /// </summary>
    public void OnMissionFailed()
    {
        //ミッション失敗音
        SoundManager.Instance.Play(11002, null, 1f);
    }

    #endregion

    /// <summary>
    /// Quest clear repeats the mission-clear steps and plays the same sound id.
    /// </summary>
    public void OnQuestClear()
    {
        //BGM停止
        SoundManager.Instance.StopBGM();

        //ミッションクリア音
        SoundManager.Instance.Play(11001, null, 1f);
    }

    public void OnQuestEnd()
    {
    }

    public void OnQuestFailed()
    {
        //ミッション失敗音
        SoundManager.Instance.Play(11002, null, 1f);
    }
    #endregion

    void Start()
    {
        var gameStatus = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");

        // If no GameStatus is found, registration is skipped, but the volume setup and BGM stop
        // below still run.
        if (gameStatus != null)
        {
            gameStatus.AddReciever(gameObject);
        }

        //SaveDataからの音量設定の読み込みと設定
        Singleton<SaveData>.Instance.ApplySoundVolumes();

        SoundManager.Instance.StopBGM();

    }

    /// <summary>
    /// アイテム取得
    /// </summary>
    public void OnGetItem(ItemTypes itemType, Vector3 worldPos, int param)
    {
        SoundManager.Instance.Play(50001, null, 1f);
    }

    public void OnPause(bool pause)
    {
        // This sound plays both when pausing and when resuming.
        SoundManager.Instance.Play(50005, null, 1f);

        // Voice is stopped only on pause; resuming does not restart it.
        if (pause) SoundManager.Instance.StopVoice();
    }

}
