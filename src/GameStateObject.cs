using UnityEngine;
using ShootingEngine;

/// <summary>
/// ゲームの状態を切り替えるコマンドクラス
/// </summary>
public class GameStateObject : CommandObject, ISkippable
{
	/// <summary>ゲームの状態</summary>
	[SerializeField]
	private GameStates state;
	/// <summary>ゲームの状態の取得・設定</summary>
	public GameStates State { get { return state; } set { state = value; } }

	/// <summary>状態に対するパラメータ</summary>
	[SerializeField]
	private int param;
	/// <summary>状態に対するパラメータの取得・設定</summary>
	public int Param { get { return param; } set { param = value; } }

	/// <summary>
	/// コマンド実行
	/// </summary>
	/// <param name="tm">時間管理</param>
	/// <param name="tlo">タイムラインのオブジェクト</param>
	/// <param name="time">時間</param>
	public override void Do(TimeManager tm, TimeLineObject tlo, int time)
	{
		// Looks the object up by name on every run; a scene without "GameStatus" throws here.
		var gameStatus = GameObject.Find("GameStatus").GetComponent<GameStatus>();
		gameStatus.ChageGameStatus(state, param);
	}

	/// <summary>
	/// コマンドスキップ
	/// </summary>
	/// <param name="tm">時間管理</param>
	/// <param name="tlo">タイムラインのオブジェクト</param>
	/// <param name="time">再生中の時刻</param>
	public void Skip(TimeManager tm, TimeLineObject tlo, int time)
    {
        // The state change has no tween, so skipping just applies it immediately.
        Do(tm, tlo, time);
    }
}
