/*
 * Runs a combo quest, in which the player must reach a target count, with a time limit when the
 * quest's SubType is Time. Awake resets the counters from the selected quest data and shows them.
 * Start looks up the scene's GameStatus. Message raises or sets the count and can start the
 * countdown, and Update checks each frame for the goal or the timeout. Reaching the count moves
 * the quest to the clear state, running out of time moves it to the failed state, and End sets a
 * flag that stops all further checking.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ComboQuestStateTask : IQuestGameStateTask
{

	QuestData data;
	int count;
	float time;

	bool start;
	bool end;
	bool timeStart;

	int oldCount;

	GameStatus gameStatus;

	public void Awake(QuestGameStatus status, int param)
	{
		
		SetParam(status,param);

		//カウント数と、残り時間の表示を開始
		status.Execute<IQuestEvent>(recieveTarget =>
			{
				recieveTarget.OnStartQuest(status.State,count,time);
			});
	}

	public void Start(QuestGameStatus status, int param)
	{
		// Start must run before the first Update, which reads gameStatus to skip paused frames.
		gameStatus = UiUtil.Find("MissionCommon:GameStatus").GetComponent<GameStatus>();
	}

	public void End(QuestGameStatus status)
	{
		//カウント処理を止める
		end = true;

	}
	public void Update(QuestGameStatus status)
	{
        if (gameStatus.IsPausing || Pauser.IsPausing) return;
        if (start && !end)
		{
			//カウント数が満たされたら終了する
			if (count >= data.AchievementConditionCount)
			{
				end = true;
				count = data.AchievementConditionCount;
				//クエストの進行にあるカウントのUIの更新

				status.Execute<ICountQuestEvent>(recieveTarget =>
					{
						//カウント数のUI表示の更新
						recieveTarget.OnQuestCheckCount(count, data.AchievementConditionCount,-1);
					});

                //ここに専用メダルの処理 圧着
                if ((data.AchievementConditionTime - time) <= data.TimeMedal && data.Id == 1015)
                    Singleton<SaveData>.Instance.SetQuestWeaponMedalProgress(data.Id, QuestProgress.QuestClear);
				//クエストをクリアしたことを伝達する
				
				status.ChageGameStatus(QuestStates.QuestClear,0);
				status.SendGameStateTaskMessage(QuestClearStateTaskMessages.QuestEnd);
				return;


				
				
			}
			//カウント終了時の追加処理
			if (data.SubType != QuestType.None)
			{
				switch (data.SubType)
				{
						//時間で終わるタイプのクエストがあるのなら、ここに追加する
					case QuestType.Time:
						// The countdown runs only after a TimeStart message, so time stays full
						// until then.
						if (timeStart)
						{
							time -= Time.deltaTime;
							if (time <= 0)
							{
								time = 0;

								end = true;
								timeStart = false;

								status.ChageGameStatus (QuestStates.QuestFailed  ,0);

							}
							//残り時間の状況をUI表示する
							status.Execute<ICountQuestEvent>(recieveTarget =>
								{
									recieveTarget.OnCountQuestTime(time);
								});
						}

						break;
				}
			}
		}
	}
		
	public void Message(QuestGameStatus status, params object[] param)
	{

		//送っていいメッセージの検査
		if ( param [0] is ComboQuestTaskMessages == false) return;
		if (param [0] is ComboQuestTaskMessages) {

			switch ((ComboQuestTaskMessages)param[0]) {
			case ComboQuestTaskMessages.AddCount:
				oldCount = count;
				count = (int)param [1];
				status.Execute<ICountQuestEvent> (recieveTarget => {
					//現在のカウント数の送信
					recieveTarget.OnQuestCheckCount (count, oldCount, -1);
				});
				break;
			case ComboQuestTaskMessages.ComboCount:
				oldCount = count;
				// At exactly the target count this still adds one; the next Update that runs while
				// the quest is unfinished clamps count back to the target.
				if (count > data.AchievementConditionCount) {
					count = data.AchievementConditionCount;
				} else {
					count++;
				}
				status.Execute<ICountQuestEvent> (recieveTarget => {
					//現在のカウント数の送信
					recieveTarget.OnQuestCheckCount (count, oldCount, -1);
				});
				break;
			case ComboQuestTaskMessages.TimeStart:
				timeStart = true;
				// Reloads the full time limit, so a second TimeStart restarts the countdown from
				// the top.
				time = data.AchievementConditionTime;
				break;
			}
		}
	}

	/// <summary>
	/// 操作ができるかどうかを返答してください
	/// </summary>
	/// <value><c>true</c> if this instance is controllable; otherwise, <c>false</c>.</value>
	public bool IsControllable {
		get {
			return false;
		}
	}

	/// <summary>
	/// 射撃ができるかを返答してください
	/// </summary>
	/// <value><c>true</c> if this instance is shottable; otherwise, <c>false</c>.</value>
	public bool IsShottable
	{
		get {
			return false;
		}
	}

	/// <summary>
	/// UIが見えているかどうか
	/// </summary>
	/// <value><c>true</c> if this instance is user interface visible; otherwise, <c>false</c>.</value>
	public bool IsUIVisible {
		get {
			return true;
		}
	}

	//QuestGameStatusで記憶している値を取得する（雛形）
	public object GetValue(QuestGameStatus status, int index)
	{

		return 0.0f;
	}
	public void SetParam (QuestGameStatus status, int param)
	{
		// Runs from Awake, and from QuestGameStatus.ChageGameStatus when the state is set to
		// itself, so each call resets the count, clears both flags and reloads the time.
		start = true;
		end = false;
		timeStart = false;

		data = QuestSelectMenuViewModel.questData;

		count = 0;
		time = data.AchievementConditionTime;


	}
}
