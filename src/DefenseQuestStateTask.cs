/*
 * Runs a defense quest. The count starts at AchievementConditionCount and each RemoveCount message
 * lowers it, while a countdown runs from AchievementConditionTime. Update clears the quest when
 * the countdown reaches zero with count still at or above limitCount (data.Count). It fails the
 * quest on any frame where count is below limitCount. Nothing ticks until a
 * CountQuestTaskMessages.TimeStart message sets start. Start has to run before that first tick,
 * because Update reads gameStatus.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 防衛クエスト用ステートタスク
/// </summary>
public class DefenseQuestStateTask : IQuestGameStateTask
{
    /// <summary>
    /// クエスト情報
    /// </summary>
    QuestData data;

    /// <summary>
    /// 倒す予定の敵の数
    /// </summary>
    int count;

    /// <summary>
    /// 倒すリミットの敵の数
    /// </summary>
    int limitCount;

    /// <summary>
    /// 残り時間
    /// </summary>
    float time;

    /// <summary>
    /// タスク開始フラグ
    /// </summary>
    bool start = false;


    /// <summary>
    /// タスクの終了フラグ
    /// </summary>
    bool end = false;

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
            // Ticks every unpaused frame once start is set. Pause uses the same two flags as the
            // count quest.
            time -= Time.deltaTime;

            if (time <= 0)
            {
                time = 0;
                end = true;

                // Clear happens only at time zero. For example, count 5 with limitCount 3 clears,
                // and for id 1048 the armor medal is saved if ShotCount is below CountMedal.
                if (count >= limitCount)
                {
                    if (data.Id == 1048)
                    {
                        if (status.ShotCount < data.CountMedal)
                        {
                            Singleton<SaveData>.Instance.SetQuestAromrMedalProgress(data.Id, QuestProgress.QuestClear);
                        }
                    }
                    status.ChageGameStatus(QuestStates.QuestClear);
                    status.SendGameStateTaskMessage(QuestClearStateTaskMessages.QuestEnd);
                }
            }

            // Checked every frame, so falling below the limit fails the quest before time runs
            // out: limitCount 3 and count 2 fails at once. At time zero with too low a count, the
            // clear branch does nothing and this is the path that fails the quest.
            if (count < limitCount)
            {
                end = true;
                status.ChageGameStatus(QuestStates.QuestFailed);
            }

            // Reports the remaining time every ticking frame, including the final frame at 0.
            status.Execute<ICountQuestEvent>((recieveTarget, y) =>
            {
                recieveTarget.OnCountQuestTime(time);
            });
        }
    }

    /// <summary>
    /// メッセージ受け取り
    /// </summary>
    public void Message(QuestGameStatus status, params object[] param)
    {
        if ((param[0] is DefenseQuestTaskMessages) || (param[0] is CountQuestTaskMessages))
        {
            if (param[0] is DefenseQuestTaskMessages)
            {
                var defenseTask = (DefenseQuestTaskMessages)param[0];

                switch (defenseTask)
                {
                    case DefenseQuestTaskMessages.RemoveCount:
                        if (param[1].ToString().Contains(data.EnemyDesignation) || param[1].ToString() != "None")
                        {
                            var oldCount = count;
                            // The count never goes below zero. At 0 the message leaves it at 0 but
                            // still notifies receivers.
                            if (count <= 0)
                            {
                                count = 0;
                            }
                            else
                            {
                                count--;
                            }

                            Debug.LogFormat("Kill {0} / {1} / {2}", count, data.AchievementConditionCount, param[1]);

                            status.Execute<ICountQuestEvent>((recieveTarget, y) =>
                            {
                                recieveTarget.OnQuestCheckCount(count, oldCount, -1);
                            });
                        }
                        break;
                    // Only refills the time; it does not set start.
                    case DefenseQuestTaskMessages.TimeStart:
                        time = data.AchievementConditionTime;
                        break;
                }
            }
            else if (param[0] is CountQuestTaskMessages)
            {
                var countTask = (CountQuestTaskMessages)param[0];

                switch (countTask)
                {
                    // This is the only place that sets start, so the countdown depends on a
                    // count-type TimeStart message.
                    case CountQuestTaskMessages.TimeStart:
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
        // Unlike the count quest, start begins false, and count begins at the full
        // AchievementConditionCount instead of 0.
        start = false;
        end = false;
        data = QuestSelectMenuViewModel.questData;
        count = (int)data.AchievementConditionCount;
        limitCount = data.Count;
        time = data.AchievementConditionTime;
    }

}
