using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 時間制クエストの状態タスク
/// </summary>
public class TimeQuestStateTask : IQuestGameStateTask
{
/// <summary> 時間制の計測など用のデータ </summary>
private QuestData data;

/// <summary> 制限数 </summary>
private int count;

/// <summary> 制限時間 </summary>
private float time;

/// <summary> スタート </summary>
private bool start;

/// <summary> 終了 </summary>
private bool end;

/// <summary> 一つ前の時間 </summary>
private float oldTime;


private GameStatus gameStatus;

/// <summary>
/// デフォルトコンストラクタ
/// </summary>
public TimeQuestStateTask()
{
}

/// <summary>
/// 初起動
/// </summary>
/// <param name="status">呼び出し元のGameStatus</param>
/// <param name="param">未使用ですがとりあえずゲームごとに試行。</param>
public void Awake(QuestGameStatus status, int param)
{
}

/// <summary>
/// 2回目以降起動
/// </summary>
/// <param name="status">呼び出し元のGameStatus</param>
/// <param name="param">未使用ですがとりあえずゲームごとに試行。</param>
public void Start(QuestGameStatus status, int param)
{
  // SetParam must run before the start notice so listeners receive this quest's count and limit
  // time rather than the previous run's values.
  SetParam(status, param);

  //  クエストの開始通知
  //  非アクティブでも開始通知するためにExecuteを使用
  status.Execute<IQuestEvent>((recieveTarget, y) =>
  {
    recieveTarget.OnStartQuest(status.State, count, time);
  });

  // Looked up on every Start; Update reads it first, so Update before Start would throw a null
  // reference.
  gameStatus = UiUtil.Find("MissionCommon:GameStatus").GetComponent<GameStatus>();
}

/// <summary>
/// 終了処理
/// </summary>
/// <param name="status">呼び出し元のGameStatus</param>
public void End(QuestGameStatus status)
{
  //  終了フラグを立てる
  end = true;
}

/// <summary>
/// 更新処理
/// </summary>
/// <param name="status">呼び出し元のGameStatus</param>
public void Update(QuestGameStatus status)
{
  //  ポーズ中なら抜ける
  if(gameStatus.IsPausing) {
    return;
  }


  //  時間制限の計測
  if (start && !end) {
    // The value before this frame's subtraction, so listeners get both ends of the step, e.g. 10.0
    // and 9.98 at a 0.02 s frame.
    oldTime = this.time;
    time -= Time.deltaTime;
    //  時間切れ
    if (time <= 0.0f) {
      // Clamped so listeners never see a negative remaining time; end stops further countdown
      // after the failure.
      time = 0.0f;
      end = true;
      status.ChageGameStatus(QuestStates.QuestFailed, 0);
    }

    //  非アクティブでも更新通知するためにExecuteを使用
    status.Execute<ITimeQuestEvent>((recieveTarget, y) =>
    {
      // Still sent on the frame time runs out, so listeners receive the final 0.
      recieveTarget.OnQuestCheckTime(time, oldTime);
    });
  }
}

/// <summary>
/// 外部からのメッセージ処理
/// </summary>
/// <param name="status">呼び出し元のGameStatus</param>
public void Message(QuestGameStatus status, params object[] param)
{
  //  時間制クエスト用じゃなければ抜ける
  if (!(param[0] is TimeQuestTaskMessages)) {
    return;
  }

  // The type check repeats the guard above; messages are acted on only while a quest is selected.
  if (param[0] is TimeQuestTaskMessages && QuestSelectMenuViewModel.questFlag) {

    switch ((TimeQuestTaskMessages)param[0]) {
      //  クリア通知
      case TimeQuestTaskMessages.TimeQuestClear:
        end = true;
        // The clear message is forwarded only once time is used up; a clear with time left just
        // stops the countdown.
        if (time <= 0.0f) {
          status.SendGameStateTaskMessage(new object[] {QuestClearStateTaskMessages.TimeQuestClear});
        }
        break;
    //開始通知
      case TimeQuestTaskMessages.Start:
        start = true;
        break;
    }
  }
}

/// <summary>
/// プレイヤーの操作不能判定
/// </summary>
public bool IsControllable
{
  get {return false;}
}

/// <summary>
/// プレイヤーの射撃不能判定
/// </summary>
public bool IsShottable
{
  get {return false;}
}

/// <summary>
/// UIの表示可能判定
/// </summary>
public bool IsUIVisible
{
  get {return true;}
}

/// <summary>
/// 外部からの参照用
/// </summary>
/// <param name="status">呼び出し元のGameStatus</param>
/// <param name="index">指定</param>
public object GetValue(QuestGameStatus status, int index)
{
  return 0f;
}


/// <summary>
/// パラメータ初期化
/// </summary>
public void SetParam(QuestGameStatus status, int param)
{
  //  初期化
  start = true;
  end = false;

  //  取得
  data = QuestSelectMenuViewModel.questData;
  // Count is always 0 here, so OnStartQuest always receives zero.
  count = 0;
  time = data.AchievementConditionTime;
}
}
