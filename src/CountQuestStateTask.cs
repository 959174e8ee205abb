/*
 * Runs a count quest. Kill messages that arrive through Message raise a counter, and on every
 * frame that is not paused, Update checks whether the counter has reached the quest's
 * AchievementConditionCount. When it has, Update records medal progress and switches the quest to
 * the clear state. Awake calls SetParam, which loads the quest data from QuestSelectMenuViewModel
 * and resets all counters, so Awake has to run before Update or Message. Start has to run before
 * Update, because Update reads the gameStatus field that Start looks up. A SubType of Time or Hit
 * adds a countdown that starts on a TimeStart message and fails the quest at zero. Some medal
 * results are saved directly; others are only flagged on the status for QuestClearGameStateTask to
 * save later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// カウントクエスト用ステートタスク
/// </summary>
public class CountQuestStateTask : IQuestGameStateTask
{
    /// <summary>
    /// 名前
    /// </summary>
    string name = string.Empty;

    /// <summary>
    /// クエスト情報
    /// </summary>
    QuestData data;

    /// <summary>
    /// Number of kills counted so far. SetParam resets it to 0, and it is clamped to
    /// AchievementConditionCount when the quest clears.
    /// </summary>
    int count;

    /// <summary>
    /// Raised by each OneShotCount message. With ThirdType Hit, any nonzero value before the target
    /// count is met fails the quest.
    /// </summary>
    int oneShotCount;

    /// <summary>
    /// Remaining countdown seconds, starting from AchievementConditionTime, so
    /// AchievementConditionTime - time is the elapsed time. For example, 60 - 45 gives 15 seconds
    /// elapsed.
    /// </summary>
    float time;

    /// <summary>
    /// SetParam sets this true; Update does nothing while it is false.
    /// </summary>
    bool start = false;

    /// <summary>
    /// Once this is true, Update stops evaluating. It is set on clear, on failure, or by End.
    /// </summary>
    bool end = false;

    /// <summary>
    /// The countdown only ticks while this is true. A TimeStart message sets it, and it is cleared
    /// when time reaches zero.
    /// </summary>
    bool timeStart = false;

    /// <summary>
    /// Quest ids whose weapon medal is saved when the quest clears within TimeMedal seconds of
    /// elapsed time.
    /// </summary>
    int[] weapomMedalID = new int[] { 1008, 1010, 1015, 1017, 1030, 1036, 1039, 1050, 1059 };

    /// <summary>
    /// アーマー獲得メダルのID
    /// </summary>
    int[] armorMedalID = new int[] { 1012 };

    /// <summary>
    /// Assigned in Start and read by Update for its pause flag and armor, so Start has to run
    /// before the first Update.
    /// </summary>
    GameStatus gameStatus;


    /// <summary>
    /// 事前処理
    /// </summary>
    public void Awake(QuestGameStatus status, int param)
    {
        // SetParam runs first so that the start event carries the freshly reset count (0) and the
        // full starting time.
        SetParam(status, param);

        status.Execute<IQuestEvent>((recieveTarget, y) =>
        {
            recieveTarget.OnStartQuest(status.State, count, time);
        });
    }

    /// <summary>
    /// 開始
    /// </summary>
	public void Start(QuestGameStatus status, int param)
    {
        gameStatus = UiUtil.Find("MissionCommon:GameStatus").GetComponent<GameStatus>();
    }

    /// <summary>
    /// 終了
    /// </summary>
	public void End(QuestGameStatus status)
    {
        // Only stops further evaluation; the quest state is left as it is.
        end = true;
    }

	public void Update(QuestGameStatus status)
    {
        // Either the game-status pause or the global Pauser freezes the task. Time is not
        // decremented on paused frames, so paused time never counts against the countdown.
        if (gameStatus.IsPausing || Pauser.IsPausing)
        {
            return;
        }

        if (start && !end)
        {
            // The clear check comes before the countdown. On a frame where the target is reached
            // and time would also hit zero, the quest clears rather than fails.
            if (count >= data.AchievementConditionCount)
            {
                end = true;
                count = data.AchievementConditionCount;

                status.Execute<ICountQuestEvent>((recieveTarget, y) =>
                {
                    // Unlike the kill reports in Message, the second argument here is the target
                    // count, not the previous count.
                    recieveTarget.OnQuestCheckCount(count, (int)data.AchievementConditionCount, -1);
                });

                // Time medal check. With AchievementConditionTime 60, TimeMedal 20 and 45 seconds
                // left, elapsed is 15, which is at most 20, so an id listed in weapomMedalID gets
                // its weapon medal. The armor list works the same way.
                if (data.AchievementConditionTime - time <= data.TimeMedal)
                {
                    foreach (int weapomID in weapomMedalID)
                    {
                        if (data.Id == weapomID)
                        {
                            Singleton<SaveData>.Instance.SetQuestWeaponMedalProgress(data.Id, QuestProgress.QuestClear);
                        }
                    }

                    foreach (int armorID in armorMedalID)
                    {
                        if (data.Id == armorID)
                        {
                            Singleton<SaveData>.Instance.SetQuestAromrMedalProgress(data.Id, QuestProgress.QuestClear);
                        }
                    }
                }

                // For ids 1011 and 1031, the armor medal needs at most 10 counted shots: a
                // ShotCount of 10 passes and 11 does not.
                if ((data.Id == 1011) || (data.Id == 1031))
                {
                    if (status.ShotCount <= 10)
                    {
                        Singleton<SaveData>.Instance.SetQuestAromrMedalProgress(data.Id, QuestProgress.QuestClear);
                    }
                }

                if (data.Id == 1052)
                {
                    if (status.FastShotTime <= data.TimeMedal)
                    {
                        Singleton<SaveData>.Instance.SetQuestAromrMedalProgress(data.Id, QuestProgress.QuestClear);
                    }
                }

                // For ids 1033 and 1053, the weapon medal needs a ShotCount of zero.
                if ((data.Id == 1033) || (data.Id == 1053))
                {
                    if (status.ShotCount < 1)
                    {
                        Singleton<SaveData>.Instance.SetQuestWeaponMedalProgress(data.Id, QuestProgress.QuestClear);
                    }
                }

                // Switches to the clear state and then sends QuestEnd to the clear task. The
                // return skips the timer and hit checks for this frame.
                status.ChageGameStatus(QuestStates.QuestClear);
                status.SendGameStateTaskMessage(QuestClearStateTaskMessages.QuestEnd);
                return;
            }

            // The Time and Hit sub-types share one countdown, which only ticks after a TimeStart
            // message.
            if (data.SubType != QuestType.None)
            {
                switch (data.SubType)
                {
                    case QuestType.Time:
                    case QuestType.Hit:
                        if (timeStart)
                        {
                            time -= Time.deltaTime;

                            // Reaching zero fails the quest. The medal checks and the time report
                            // below still run in this same frame, with time at 0.
                            if (time <= 0)
                            {
                                time = 0;
                                end = true;
                                timeStart = false;
                                status.ChageGameStatus(QuestStates.QuestFailed);
                            }

                            // For ids 1039 and 1040, the weapon medal flag is set once elapsed
                            // time is at least TimeMedal and armor is at least CountMedal. The
                            // clear stage later turns the flag into saved progress.
                            if ((data.Id == 1039) || (data.Id == 1040))
                            {
                                if (data.AchievementConditionTime - time >= data.TimeMedal)
                                {
                                    if (gameStatus.Armor >= data.CountMedal)
                                    {
                                        status.IsClearWeaponMedal = true;
                                    }
                                }
                            }

                            // For id 1037, the outcome depends on the common armor. If it exceeds
                            // data.Armor, keeping armor at or above ArmorMedal sets the weapon
                            // flag. Otherwise, when ArmorMedal is not -1, having armor at or above
                            // the common value sets the armor flag.
                            if (data.Id == 1037)
                            {
                                if (data.AchievementConditionTime - time >= data.TimeMedal)
                                {
                                    if (SingletonMonoBehaviour<CommonData>.Instance.Armor > data.Armor)
                                    {
                                        if (status.GameStatus.Armor >= data.ArmorMedal)
                                        {
                                            status.IsClearWeaponMedal = true;

                                        }
                                    }
                                    else if ((SingletonMonoBehaviour<CommonData>.Instance.Armor <= data.Armor) && (data.ArmorMedal != -1))
                                    {
                                        if (status.GameStatus.Armor >= SingletonMonoBehaviour<CommonData>.Instance.Armor)
                                        {
                                            // アーマーを受けずに指定分敵を倒した
                                            status.IsClearArmorMedal = true;
                                        }
                                    }
                                }
                            }

                            // While the countdown runs, this reports the remaining time to
                            // ICountQuestEvent receivers on every unpaused frame.
                            status.Execute<ICountQuestEvent>((recieveTarget, y) =>
                            {
                                recieveTarget.OnCountQuestTime(time);
                            });
                        }
                        break;
                }
            }

            // For ThirdType Hit, on every id except 1052, any counted one-shot while the target
            // count is unmet fails the quest.
            if (data.ThirdType != QuestType.None)
            {
                switch (data.ThirdType)
                {
                    case QuestType.Hit:
                        if (data.Id != 1052)
                        {
                            if (count < data.AchievementConditionCount)
                            {
                                if (oneShotCount >= 1)
                                {
                                    end = true;
                                    status.ChageGameStatus(QuestStates.QuestFailed);
                                }
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// メッセージ受け取り
    /// </summary>
    public void Message(QuestGameStatus status, params object[] param)
    {
        if ((param[0] is CountQuestTaskMessages) || (param[0] is TimeQuestTaskMessages))
        {
            if (param[0] is CountQuestTaskMessages)
            {
                // Count messages are acted on only while QuestSelectMenuViewModel.questFlag is
                // set.
                if (QuestSelectMenuViewModel.questFlag)
                {
                    var countTask = (CountQuestTaskMessages)param[0];

                    switch (countTask)
                    {
                        case CountQuestTaskMessages.AddCount:
                            // With an EnemyDesignation other than "None", a kill counts only if
                            // its name (param[1]) differs from the previous AddCount name and
                            // contains the designation. The same name twice in a row therefore
                            // counts once. The stored name is updated even when it does not match.
                            if (data.EnemyDesignation != "None")
                            {
                                if ((string)param[1] != name)
                                {
                                    name = (string)param[1];

                                    if (param[1].ToString().Contains(data.EnemyDesignation))
                                    {
                                        // The pre-change value is kept so that receivers get both
                                        // the new and the old count.
                                        var oldCount = count;

                                        if (count > data.AchievementConditionCount)
                                        {
                                            count = (int)data.AchievementConditionCount;
                                        }
                                        else if (count <= data.AchievementConditionCount)
                                        {
                                            count++;
                                        }

                                        Debug.LogFormat("Kill {0} / {1} / {2}", count, data.AchievementConditionCount, param[1]);

                                        status.Execute<ICountQuestEvent>((recieveTarget, y) =>
                                        {
                                            recieveTarget.OnQuestCheckCount(count, oldCount, -1);
                                        });

                                        // For ids 1011 and 1031, the weapon flag needs remaining
                                        // time of at least TimeMedal and a count of at least
                                        // CountMedal.
                                        if ((data.Id == 1011) || (data.Id == 1031))
                                        {
                                            if (time >= data.TimeMedal)
                                            {
                                                if (count >= data.CountMedal)
                                                {
                                                    status.IsClearWeaponMedal = true;
                                                }
                                            }
                                        }

                                        // In a rescue quest, a Vector3 passed as the third
                                        // parameter goes to InfoManager.OnRescue. The weapon flag
                                        // is set when TimeMedal and CountMedal are both configured
                                        // (not -1) and both are met.
                                        if (status.State == QuestStates.RescueQuest)
                                        {
                                            if (param.Length > 2 && param[2] is Vector3)
                                            {
                                                status.InfoManager.OnRescue((Vector3)param[2]);
                                            }

                                            if (data.TimeMedal != -1)
                                            {
                                                if (data.CountMedal != -1)
                                                {
                                                    if (time >= data.TimeMedal)
                                                    {
                                                        if (count >= data.CountMedal)
                                                        {
                                                            status.IsClearWeaponMedal = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without a designation, every AddCount message counts, with no
                                // name filter and no medal checks.
                                var oldCount = count;
                                count++;
                                Debug.LogFormat("Kill {0} / {1} / {2}", count, data.AchievementConditionCount, param[1]);
                                status.Execute<ICountQuestEvent>((recieveTarget, y) =>
                                {
                                    recieveTarget.OnQuestCheckCount(count, oldCount, -1);
                                });
                            }
                            break;
                        // Starts the countdown from the full AchievementConditionTime; a second
                        // TimeStart restarts it from the full value.
                        case CountQuestTaskMessages.TimeStart:
                            timeStart = true;
                            time = data.AchievementConditionTime;
                            break;
                        case CountQuestTaskMessages.OneShotCount:
                            oneShotCount++;
                            break;
                        // If playing time is still below the "FastShooting" label time, an End
                        // message is sent back through the status, and the End case below then
                        // fails the quest.
                        case CountQuestTaskMessages.FastShooting:
                            if (status.MainTimeManager.GetPlayingTime() < status.MainTimeManager.GetLabelTime("FastShooting"))
                            {
                                status.SendGameStateTaskMessage(CountQuestTaskMessages.End, 0);
                            }
                            break;
                        // Fails the quest immediately, whatever the count is.
                        case CountQuestTaskMessages.End:
                            end = true;
                            status.ChageGameStatus(QuestStates.QuestFailed);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// コントロールフラグ
    /// </summary>
    public bool IsControllable
    {
        // Constant; this task never grants control or shooting, and always lets the pause UI show.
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
        // Ignores index and returns a boxed 0f.
        return 0f;
    }

    /// <summary>
    /// 値をセット
    /// </summary>
    public void SetParam(QuestGameStatus status, int param)
    {
        // Resets all per-run state. Because start is set true here, Update begins checking the
        // count as soon as Start has supplied gameStatus.
        start = true;
        end = false;
        timeStart = false;
        // Read from the static quest selection and dereferenced on the next lines, so a quest has
        // to be selected before this task awakens.
        data = QuestSelectMenuViewModel.questData;
        count = 0;
        oneShotCount = 0;
        time = data.AchievementConditionTime;
        name = string.Empty;
    }

}
