/*
 * Runs the quest-failed stage. Start tells ITraining_FastShot receivers OnTime(false), notifies
 * IQuestFailedEvent receivers and pauses the game through Pauser. Every other member does nothing
 * or returns a constant.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class QuestFailedGameStateTask : IQuestGameStateTask
{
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
        status.GameStatus.Execute<ITraining_FastShot>((recieveTarget, y) =>
        {
            recieveTarget.OnTime(false);
        });

        status.Execute<IQuestFailedEvent>((recieveTarget, y) =>
        {
            recieveTarget.OnQuestFailed();
        });

        // The pause comes after the failure notification is dispatched, and nothing in this class
        // unpauses.
        Pauser.Pause();

        SetParam(status, param);
    }

    /// <summary>
    /// 終了
    /// </summary>
	public void End(QuestGameStatus status)
    {
       
    }

	public void Update(QuestGameStatus status)
    {

    }

    /// <summary>
    /// メッセージ受け取り
    /// </summary>
    public void Message(QuestGameStatus status, params object[] param)
    {
       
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
    }



}
