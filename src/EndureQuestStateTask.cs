/*
 * Runs an endurance quest in which the player outlasts a countdown. Once a
 * TimeQuestTaskMessages.Start message sets start, Update lowers time each frame; at zero it saves
 * certain medals and switches to the clear state. While the game status is in the Event state, the
 * countdown is held at its full value instead of ticking. Each ticking frame evaluates medal flags
 * for particular quest ids and reports the new and previous time to ITimeQuestEvent receivers.
 * Messages can stop the task, fail it, or forward a TimeQuestClear to the clear stage.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 耐久クエスト用ステートタスク
/// </summary>
public class EndureQuestStateTask : IQuestGameStateTask
{
    /// <summary>
    /// タスク終了までの時間
    /// </summary>
    float time;

    /// <summary>
    /// クエスト情報
    /// </summary>
    QuestData data;

    /// <summary>
    /// カウント
    /// </summary>
    int count;

    /// <summary>
    /// The time before this frame's decrement. It is passed together with time so receivers can see
    /// how much changed.
    /// </summary>
    float oldTime;

    bool start = false;

    bool end = false;

    /// <summary>
    /// Assigned in Start and read by Update for its pause flag, its state and its armor.
    /// </summary>
    GameStatus gameStatus;

    /// <summary>
    /// タイムメダル用idリスト
    /// </summary>
    int[] medalId = new int[] { 1019, 1028, 1032, 1038, 1047, 1058 };

    /// <summary>
    /// 事前処理
    /// </summary>
    public void Awake(QuestGameStatus status, int param)
    {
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
        end = true;
    }

	public void Update(QuestGameStatus status)
    {
        // Only the game-status pause is checked here, not the global Pauser.
        if (gameStatus.IsPausing)
        {
            return;
        }

        if (start && ! end)
        {
            // Ticks only outside the Event state. During an event, the else branch refills time
            // every frame, so the countdown restarts after the event instead of resuming.
            if (gameStatus.State != GameStates.Event)
            {
                oldTime = time;
                time -= Time.deltaTime;

                // Reaching zero clears the quest. The medal checks and the time report below still
                // run in this same frame.
                if (time <= 0)
                {
                    time = 0;
                    end = true;

                    // For id 1049, the armor medal needs zero shots, and the weapon medal needs
                    // BoostCount at most CountMedal.
                    if (data.Id == 1049)
                    {
                        if (status.ShotCount < 1)
                        {
                            Singleton<SaveData>.Instance.SetQuestAromrMedalProgress(data.Id, QuestProgress.QuestClear);
                        }

                        if (status.BoostCount <= data.CountMedal)
                        {
                            Singleton<SaveData>.Instance.SetQuestWeaponMedalProgress(data.Id, QuestProgress.QuestClear);
                        }
                    }

                    if (data.Id == 1022 && status.BoostCount <= data.CountMedal)
                    {
                        Singleton<SaveData>.Instance.SetQuestWeaponMedalProgress(data.Id, QuestProgress.QuestClear);
                    }

                    status.ChageGameStatus(QuestStates.QuestClear);
                    status.SendGameStateTaskMessage(QuestClearStateTaskMessages.QuestEnd);
                }

                // For ids 1002 and 1042, the weapon flag is set once remaining time drops below
                // TimeMedal while armor is at least CountMedal.
                if ((data.Id == 1002) || (data.Id == 1042))
                {
                    if (time < data.TimeMedal)
                    {
                        if (gameStatus.Armor >= data.CountMedal)
                        {
                            status.IsClearWeaponMedal = true;
                        }
                    }
                }

                // For id 1054, the weapon flag is set on any ticking frame where BoostCount is at
                // most CountMedal.
                if (data.Id == 1054)
                {
                    if (status.BoostCount <= data.CountMedal)
                    {
                        status.IsClearWeaponMedal = true;
                    }
                }

                // For ids in medalId, the flag needs elapsed time of at least TimeMedal and armor
                // exactly equal to data.Armor. For example, a limit of 90 with TimeMedal 60
                // qualifies once 30 or fewer seconds remain.
                foreach (int medalID in medalId)
                {
                    if (medalID == data.Id)
                    {
                        if (data.AchievementConditionTime - time >= data.TimeMedal)
                        {
                            if (gameStatus.Armor == data.Armor)
                            {
                                status.IsClearWeaponMedal = true;
                            }
                        }
                    }
                }

                // Sent every ticking frame, with both the current and the previous time.
                status.Execute<ITimeQuestEvent>((recieveTarget, y) =>
                {
                    recieveTarget.OnQuestCheckTime(time, oldTime);
                });
            }
            else
            {
                time = data.AchievementConditionTime;
            }

        }
    }

    /// <summary>
    /// メッセージ受け取り
    /// </summary>
    public void Message(QuestGameStatus status, params object[] param)
    {
        if ((param[0] is TimeQuestTaskMessages))
        {
            if (param[0] is TimeQuestTaskMessages)
            {
                var timeTask = (TimeQuestTaskMessages)param[0];

                switch (timeTask)
                {
                    // Stops ticking. The clear stage is told only if the countdown has already
                    // reached zero.
                    case TimeQuestTaskMessages.TimeQuestClear:
                        end = true;
                        if (time <= 0)
                        {
                            status.SendGameStateTaskMessage(QuestClearStateTaskMessages.TimeQuestClear);
                        }
                        break;
                    // Fails the quest immediately.
                    case TimeQuestTaskMessages.End:
                        end = true;
                        status.ChageGameStatus(QuestStates.QuestFailed);
                        break;
                    case TimeQuestTaskMessages.Start:
                        // Only this message starts the countdown; SetParam leaves start false.
                        start = true;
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
        return 0f;
    }

    /// <summary>
    /// 値をセット
    /// </summary>
    public void SetParam(QuestGameStatus status, int param)
    {
        // count stays 0 and is used only in the start event sent from Awake.
        start = false;
        end = false;
        data = QuestSelectMenuViewModel.questData;
        count = 0;
        time = data.AchievementConditionTime;
        oldTime = data.AchievementConditionTime;
    }

}
