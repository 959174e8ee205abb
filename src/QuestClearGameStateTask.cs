/*
 * Runs the quest-clear stage. Start slows time to half speed, sets the fade canvas to a clear
 * fade, and saves the quest and its earned medals through SaveData. After 2 seconds it notifies
 * IQuestClearEvent receivers and restores normal speed. A QuestEnd message from a quest task
 * pauses the game and announces the end after `time` seconds, then sets end. Update waits for
 * IsEnd, and on Submit fades, records a Clear result and loads the "MenuManager" scene. GetValue
 * exposes IsEnd.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class QuestClearGameStateTask : IQuestGameStateTask
{
    /// <summary>
    /// 終了したかどうか
    /// </summary>
    bool end;

    /// <summary>
    /// スキップしたかどうか
    /// </summary>
    bool skip;

    /// <summary>
    /// Delay in seconds for each of the three QuestEnd callbacks.
    /// </summary>
    float time = 1.0f;

    /// <summary>
    /// Accumulates Time.deltaTime on every Update. When skip is set, IsEnd turns true once this
    /// exceeds 5.
    /// </summary>
    float skipTime;

    QuestData data;

    /// <summary>
    /// 事前処理
    /// </summary>
    public void Awake(QuestGameStatus status, int param)
    {
       
    }

    /// <summary>
    /// 開始
    /// </summary>
	public void Start(QuestGameStatus status, int param)
    {
        // Tells ITraining_FastShot receivers on the game status OnTime(false).
        status.GameStatus.Execute<ITraining_FastShot>((recieveTarget, y) =>
        {
            recieveTarget.OnTime(false);
        });

        status.questFadeCanvas.GetComponent<FadeImage>().Type = FadeType.ClearFade;
        status.questFadeCanvas.GetComponent<Fade>().cutoutRange = 0.0f;
        // After 2 seconds, announces the clear and restores the 1.0 time scale that was halved
        // just below.
        DOVirtual.DelayedCall(2.0f, () =>
        {
            status.Execute<IQuestClearEvent>((recieveTarget, y) =>
            {
                recieveTarget.OnQuestClear();
            });

            Time.timeScale = 1.0f;
        });
        end = false;
        Time.timeScale = 0.5f;
        // skip is set from param before the quest data is loaded, and IsClear reads that data.
        SetParam(status, param);
        data = QuestSelectMenuViewModel.questData;
        IsClear(status);
    }

    /// <summary>
    /// クエストクリア達成条件チェック
    /// </summary>
    private void IsClear(QuestGameStatus status)
    {
        // The quest itself is marked cleared first; each medal rule below can add progress, and
        // SaveUser at the end persists it all.
        Singleton<SaveData>.Instance.SetQuestProgress(data.Id, QuestProgress.QuestClear);

        // For id 1018, ShotCount is compared against TimeMedal.
        if (data.Id == 1018)
        {
            if (status.ShotCount < data.TimeMedal)
            {
                Singleton<SaveData>.Instance.SetQuestWeaponMedalProgress(data.Id, QuestProgress.QuestClear);
            }
        }

        if ((data.WeaponMedal1 != -1 && data.WeaponMedal2 != -1 && status.GameStatus.WeaponIds[0] == data.WeaponMedal1 && status.GameStatus.WeaponIds[1] == data.WeaponMedal2)
            || (status.GameStatus.WeaponIds[0] == data.WeaponMedal2 && status.GameStatus.WeaponIds[1] == data.WeaponMedal1))
        {
            Singleton<SaveData>.Instance.SetQuestWeaponMedalProgress(data.Id, QuestProgress.QuestClear);
        }

        // Medal flags set by the quest tasks during play become saved progress only here.
        if (status.IsClearWeaponMedal)
        {
            Singleton<SaveData>.Instance.SetQuestWeaponMedalProgress(data.Id, QuestProgress.QuestClear);
        }

        if (status.IsClearArmorMedal)
        {
            Singleton<SaveData>.Instance.SetQuestAromrMedalProgress(data.Id, QuestProgress.QuestClear);
        }

        // Applies only when ArmorMedal is not -1. If ArmorMedal is below Armor, ending with at
        // least ArmorMedal armor wins: Armor 100 and ArmorMedal 50 succeeds with 60 left.
        // Otherwise, the player must have taken no damage.
        if (data.ArmorMedal != -1)
        {
            if (data.ArmorMedal < data.Armor)
            {
                if (status.GameStatus.Armor >= data.ArmorMedal)
                {
                    Singleton<SaveData>.Instance.SetQuestAromrMedalProgress(data.Id, QuestProgress.QuestClear);
                }
            }
            else if (data.ArmorMedal >= data.Armor)
            {
                if (status.IsDamege == false)
                {
                    Singleton<SaveData>.Instance.SetQuestAromrMedalProgress(data.Id, QuestProgress.QuestClear);
                }
            }
        }

        Singleton<SaveData>.Instance.SaveUser();
    }

    /// <summary>
    /// 終了
    /// </summary>
	public void End(QuestGameStatus status)
    {
        // Restores normal speed in case the task ends before the delayed restore has run.
        Time.timeScale = 1.0f;
    }

    private bool IsEnd
    {
        // True once the QuestEnd callback sets end, or, with skip, once skipTime passes 5.
        get { return end || (skip && (5.0f < skipTime)); }
    }

	public void Update(QuestGameStatus status)
    {
        skipTime += Time.deltaTime;

        if (IsEnd)
        {
            // Input is ignored until IsEnd is true.
            if (SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Submit))
            {
                // Fades over 0.7 seconds, then stops voice playback, stores the Clear result, and
                // loads the menu scene 0.1 seconds later.
                status.questFadeCanvas.GetComponent<Fade>().FadeIn(0.7f, () =>
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.StopVoice();
                    SingletonMonoBehaviour<CommonData>.Instance.QuestResult = MissionResuts.Clear;
                    DOVirtual.DelayedCall(0.1f, () =>
                    {
                        SystemManager.Instance.LoadScene("MenuManager");
                    });
                });
            }
        }
    }

    /// <summary>
    /// メッセージ受け取り
    /// </summary>
    public void Message(QuestGameStatus status, params object[] param)
    {
        if (param[0] is QuestClearStateTaskMessages)
        {
            if (param[0] is QuestClearStateTaskMessages)
            {
                var questClear = (QuestClearStateTaskMessages)param[0];

                switch (questClear)
                {
                    case QuestClearStateTaskMessages.QuestEnd:
                        // Three separate callbacks share the same delay: pause, announce
                        // OnQuestEnd, then set end so that Update accepts Submit.
                        DOVirtual.DelayedCall(time, () =>
                        {
                            Pauser.Pause();
                        });

                        DOVirtual.DelayedCall(time, () =>
                        {
                            status.Execute<IQuestClearEvent>((recieveTarget, y) =>
                            {
                                recieveTarget.OnQuestEnd();
                            });
                        });

                        DOVirtual.DelayedCall(time, () =>
                        {
                            end = true;
                        });
                        break;
                    case QuestClearStateTaskMessages.TimeQuestClear:
                        // Sent by the endure task when its time is up. The clear is announced and
                        // normal speed restored after 4 seconds, end is reset now, and
                        // OnBossBigDamage(false) is sent immediately and again 1 second later.
                        DOVirtual.DelayedCall(4.0f, () =>
                        {
                            status.Execute<IQuestClearEvent>((recieveTarget, y) =>
                            {
                                recieveTarget.OnQuestClear();
                            });

                            Time.timeScale = 1.0f;
                        });
                         end = false;
                        status.Execute<IBossBigDamageEvent>((recieveTarget, y) =>
                        {
                            recieveTarget.OnBossBigDamage(false);
                        });
                        DOVirtual.DelayedCall(1.0f, () =>
                        {
                            status.Execute<IBossBigDamageEvent>((recieveTarget, y) =>
                            {
                                recieveTarget.OnBossBigDamage(false);
                            });
                        });
                        break;
                }
            }
        }
    }

    /// <summary>
    /// コントロールフラグ
    /// </summary>
    public bool IsControllable
    {
        get { return false; }
    }

    /// <summary>
    /// ショットボタン押すフラグ
    /// </summary>
    public bool IsShottable
    {
        get { return false; }
    }

    /// <summary>
    /// UIのPause表示を許可するフラグ
    /// </summary>
    public bool IsUIVisible
    {
        get { return true; }
    }

    /// <summary>
    /// 値取得
    /// </summary>
    public object GetValue(QuestGameStatus status, int index)
    {
        // Ignores index and returns IsEnd, boxed as an object.
        return IsEnd;
    }

    /// <summary>
    /// 値をセット
    /// </summary>
    public void SetParam(QuestGameStatus status, int param)
    {
        // A param of 1 enables the timed end; any other value disables it.
        skip = param == 1 ? true : false;
    }

}
