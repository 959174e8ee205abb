/*
 * Base MonoBehaviour that poses its GameObject along a TimeLineObject track and fires the track's
 * command points. UpdateObject gets a pose from GetPositionAndRotation, which uses the track's
 * cache or interpolates at the track-relative time, and writes it to the transform. EmitObjects
 * runs CommandObject points whose emit time falls inside a given window. The TimeManager is found
 * on the parent chain, in Awake or on the first emit.
 */
using UnityEngine;

namespace ShootingEngine
{
	/// <summary>
	/// オブジェクトの移動を担当
	/// </summary>
	public abstract class MoveObject : MonoBehaviour
	{
		#region フィールドの宣言
		/// <summary>オブジェクトの移動テーブルを管理</summary>
		protected TimeManager tm;

		/// <summary>クエスト機能が入っているか</summary>
		public bool useQuest = true;

		/// <summary>このオブジェクトの判定の有無</summary>
		[SerializeField]
		private bool use = true;
		#endregion

		#region スクリプトからアクセスするプロパティ
		public bool Use { get { return use; } set { use = value; } }
		#endregion

		#region 内部処理
		/// <summary>
		/// 自オブジェクト生存中の敵の位置更新を設定
		/// </summary>
		public virtual void Awake()
		{
			if (tm == null)
			{
				tm = GetComponentInParent<TimeManager>();
			}
		}

		/// <summary>
		/// 位置を取得
		/// </summary>
		/// <param name="tlo">タイムラインオブジェクト</param>
		/// <param name="time">時刻</param>
		/// <param name="fieldMtx">フィールド行列</param>
		/// <param name="position">位置</param>
		/// <param name="rotation">回転</param>
		public virtual void GetPositionAndRotation(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
		{
			// Track data is relative to the track's own StartTime; e.g. time 130 on a track
			// starting at 100 is read at 30.
			int trimedTime = time - tlo.StartTime;

			// キャッシュが使え、なおかつキャッシュが期限切れでない場合
			if (tlo.GetCachedPositionAndRotation(trimedTime, out position, out rotation) == true)
			{
				return;
			}

			//回転を求める
			rotation = Quaternion.Euler(tlo.InterpRotation(trimedTime, fieldMtx));
			//座標を求める
			position = tlo.InterpPosition(trimedTime, fieldMtx);
		}

		/// <summary>
		/// オブジェクト更新
		/// </summary>
		/// <param name="time"></param>
		/// <param name="fieldMtx"></param>
		public virtual void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx)
		{
			// TimeLineObject以外のプロパティを持つことはない（バグなどで呼ばれても無視）
			var tlo = tloBase as TimeLineObject;
			if (tlo == null) { return; }

			Vector3 pos;
			Quaternion rot;
			GetPositionAndRotation(tlo, time, fieldMtx, out pos, out rot);
			// A NaN or exactly zero position counts as no pose, and the transform keeps its old
			// values.
			if (float.IsNaN(pos.x) == false && pos != Vector3.zero)
			{
				transform.position = pos;
				transform.rotation = rot;
			}
		}

		/// <summary>
		/// エフェクトオブジェクトの発生処理
		/// </summary>
		/// <param name="fromTime">探索範囲始点</param>
		/// <param name="toTime">探索範囲終点</param>
		/// <returns>処理した範囲の終点</returns>
		public virtual int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime)
		{
			// TimeLineObject以外のプロパティを持つことはない（バグなどで呼ばれても無視）
			var tlo = tloBase as TimeLineObject;
			if (tlo == null) { return toTime; }

			if (tm == null)
			{
				tm = GetComponentInParent<TimeManager>();
			}
			TimeObject emitObj = null;	// 発生対象とする時間データ群

			for (int i = 0; i < tlo.Points.Count; i++)
			{
				emitObj = tlo.Points[i];
				if (emitObj is CommandObject)
				{
					// A negative EmitTime counts as 0, so a command never fires before its own
					// start.
					int emitTime = tlo.StartTime + emitObj.StartTime + (int)Mathf.Max(0, emitObj.EmitTime);
					if (emitTime >= fromTime && emitTime <= toTime)
					{
						// The playing time is read before Do so that a jump made by the command
						// can be detected.
						var currentTime = tm.GetPlayingTime();
						var commandObj = (CommandObject)emitObj;
						commandObj.Do(tm, tlo, emitTime);
						//現在の時間が変更されていたら、終了時間を書き換える
						if (currentTime != tm.GetPlayingTime())
						{
							// A jump cuts the window at its emit time, so later points past it are
							// skipped. E.g. window 100..120 with commands at 105 (a jump) and then
							// 110: toTime becomes 105 and the one at 110 does not run.
							toTime = emitTime;
						}
					}
				}
			}

			// Tells the caller how far the window was handled: toTime, or the emit time of a jump.
			return toTime;
		}

		/// <summary>
		/// アクティブなオブジェクトか
		/// </summary>
		public virtual bool IsActive { get { return true; } }
		#endregion
	}
}
