/*
 * Forwards a message chosen on the timeline to the game's current state task. Do looks up the
 * scene object named GameStatus each time it runs and translates the GameStateMessages value into
 * a boss-task or mission-clear-task message. Skip runs the same code, so a skipped command still
 * delivers its message.
 */
using UnityEngine;
using ShootingEngine;

/// <summary>
/// ゲームタスクにメッセージを送信するコマンドクラス
/// </summary>
public class GameTaskMessageObject : CommandObject, ISkippable
{
    /// <summary>送信するメッセージ</summary>
    [SerializeField]
    private GameStateMessages message;
    /// <summary>送信するメッセージの取得・設定</summary>
    public GameStateMessages Message { get { return message; } set { message = value; } }

    /// <summary>送信する数値情報メッセージ</summary>
    [SerializeField]
    private int integerParam;
    /// <summary>送信する数値情報メッセージの取得・設定</summary>
    public int IntegerParam { get { return integerParam; } set { integerParam = value; } }

    /// <summary>送信する文字列情報メッセージ</summary>
    [SerializeField]
    private string stringParam;
    /// <summary>送信する文字列情報メッセージの取得・設定</summary>
    public string StringParam { get { return stringParam; } set { stringParam = value; } }

    /// <summary>
    /// コマンド実行
    /// </summary>
    /// <param name="tm">時間管理</param>
    /// <param name="tlo">タイムラインのオブジェクト</param>
    /// <param name="time">時間</param>
    public override void Do(TimeManager tm, TimeLineObject tlo, int time)
    {
        // Find matches the exact object name, so the scene needs an object named GameStatus
        // carrying a GameStatus component, or GetComponent is called on null.
        var gameStatus = GameObject.Find("GameStatus").GetComponent<GameStatus>();

        // Only four values are handled; any other message value sends nothing, and integerParam is
        // passed only with ChanceToNextFase and Controllable.
        switch (message)
        {
			case GameStateMessages.BossTask_ChanceToNextFase:
			gameStatus.SendGameStateTaskMessage(BossGameStateTaskMessages.ChanceToNextFase, integerParam);
			break;
			case GameStateMessages.BossTask_StartPhase:
			gameStatus.SendGameStateTaskMessage(BossGameStateTaskMessages.StartPhase);
			break;
			case GameStateMessages.BossTask_Controllable:
			gameStatus.SendGameStateTaskMessage(BossGameStateTaskMessages.Controllable, integerParam);
			break;
			case GameStateMessages.ClearTask_MissionEnd:
			gameStatus.SendGameStateTaskMessage(MissionClearStateTaskMessages.MissionEnd);
			break;
        }
    }
    /// <summary>
    /// コマンドスキップ
    /// </summary>
    /// <param name="tm">時間管理</param>
    /// <param name="tlo">タイムラインのオブジェクト</param>
    /// <param name="time">再生中の時刻</param>
    public void Skip(TimeManager tm, TimeLineObject tlo, int time)
    {
        Do(tm, tlo, time);
    }
}
