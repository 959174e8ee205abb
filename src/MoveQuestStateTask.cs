/*
 * Runs a move quest. Each AddCount message whose name contains EnemyDesignation raises a counter,
 * and Update clears the quest once the counter reaches AchievementConditionCount. A SubType of
 * Time adds a countdown that starts on a TimeStart message and fails the quest at zero. Awake
 * calls SetParam, which loads the quest from QuestSelectMenuViewModel and resets the state. Start
 * supplies the gameStatus that Update needs for its pause check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// マップ移動クエスト用ステートタスク
/// </summary>
public class MoveQuestStateTask : IQuestGameStateTask
{
    /// <summary>
    /// クエスト情報
    /// </summary>
    QuestData data;

    /// <summary>
    /// カウント
    /// </summary>
    int count;

    /// <summary>
    /// Remaining countdown seconds, starting from AchievementConditionTime;
    /// AchievementConditionTime - time is the elapsed time.
    /// </summary>
    float time;

    bool start = false;

    bool end = false;

    /// <summary>
    /// The countdown ticks only while this is true. It is set by TimeStart and cleared when time
    /// reaches zero.
    /// </summary>
    bool timeStart = false;

    /// <summary>
    /// Assigned in Start and read by Update for its pause flag.
    /// </summary>
    GameStatus gameStatus;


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
        if (gameStatus.IsPausing || Pauser.IsPausing)
        {
            return;
        }

        if (start && !end)
        {
            // The clear check comes before the countdown. Count is clamped to the target before it
            // is reported.
            if (count >= data.AchievementConditionCount)
            {
                end = true;
                count = data.AchievementConditionCount;

                status.Execute<ICountQuestEvent>((recieveTarget, y) =>
                {
                    recieveTarget.OnQuestCheckCount(count, data.AchievementConditionCount, -1);
                });

                // For id 1057, the armor medal needs at most 10 counted shots.
                if (data.Id == 1057)
                {
                    if (status.ShotCount <= 10)
                    {
                        Singleton<SaveData>.Instance.SetQuestAromrMedalProgress(data.Id, QuestProgress.QuestClear);
                    }
                }

                // Switches to the clear state and sends QuestEnd to the clear task. The return
                // skips the countdown this frame.
                status.ChageGameStatus(QuestStates.QuestClear);
                status.SendGameStateTaskMessage(QuestClearStateTaskMessages.QuestEnd);
                return;
            }

            // Only the Time sub-type has handling here; other sub-types add nothing.
            if (data.SubType != QuestType.None)
            {
                switch (data.SubType)
                {
                    case QuestType.Time:
                        if (timeStart)
                        {
                            time -= Time.deltaTime;

                            // Reaching zero fails the quest, and the time report below still sends
                            // 0.
                            if (time <= 0)
                            {
                                time = 0;
                                end = true;
                                timeStart = false;
                                status.ChageGameStatus(QuestStates.QuestFailed);
                            }

                            status.Execute<ICountQuestEvent>((recieveTarget, y) =>
                            {
                                recieveTarget.OnCountQuestTime(time);
                            });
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
        if ((param[0] is CountQuestTaskMessages))
        {
            if (param[0] is CountQuestTaskMessages)
            {
                if (QuestSelectMenuViewModel.questFlag)
                {
                    var countTask = (CountQuestTaskMessages)param[0];

                    switch (countTask)
                    {
                        case CountQuestTaskMessages.AddCount:
                            // There is no "None" special case and no repeated-name filter: every
                            // AddCount whose name contains EnemyDesignation counts.
                            if (param[1].ToString().Contains(data.EnemyDesignation))
                            {
                                var oldCount = count;
                                count++;

                                // Weapon flag when elapsed time is at most TimeMedal and count is
                                // at least CountMedal. Before TimeStart, time equals the full
                                // value, so elapsed is 0 and only the count matters.
                                if (data.AchievementConditionTime - time <= data.TimeMedal)
                                {
                                    if (count >= data.CountMedal)
                                    {
                                        status.IsClearWeaponMedal = true;
                                    }
                                }

                                Debug.LogFormat("Kill {0} / {1} / {2}", count, data.AchievementConditionCount, param[1]);

                                status.Execute<ICountQuestEvent>((recieveTarget, y) =>
                                {
                                    recieveTarget.OnQuestCheckCount(count, oldCount, -1);
                                });
                            }
                            break;
                        case CountQuestTaskMessages.TimeStart:
                            // Starts the countdown from the full AchievementConditionTime; a
                            // repeat restarts it.
                            timeStart = true;
                            time = data.AchievementConditionTime;
                            break;
                        case CountQuestTaskMessages.End:
                            // Fails the quest immediately.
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
        // start is true from the outset, so Update checks the count as soon as Start has run.
        start = true;
        end = false;
        timeStart = false;
        data = QuestSelectMenuViewModel.questData;
        count = 0;
        time = data.AchievementConditionTime;
    }

}
