/*
 * Rotation point that fires a shot, holding the start frame and a shot or bullet-pattern ID. Its
 * total span is the emit frame plus a shot life of three seconds' worth of frames. With
 * TimeManager.Fps 60 and EmitTime 30, ShotLifeLength is 180 and WholeTimeLength is 210.
 */
using UnityEngine;

namespace ShootingEngine
{
	[System.Serializable]
	public class FreeShotPointObject : RotationObject
	{
        /// <summary>射撃開始時間</summary>
        [SerializeField]
        private int emitTime;
        /// <summary>射撃開始時間の取得・設定</summary>
        public override int EmitTime { get { return emitTime; } set { emitTime = value; } }

        /// <summary>射撃IDあるいは弾パターンのコマンド番号</summary>
        [SerializeField]
        private int presetId;
        /// <summary>射撃IDあるいは弾パターンのコマンド番号</summary>
        public int PresetID { get { return presetId; } set { presetId = value; } }

        /// <summary>停留位置で回転するか</summary>
        [SerializeField]
        private bool isStay = true;
        /// <summary>停留位置で回転するかの取得・設定</summary>
        public override bool IsStay { get { return isStay; } set { isStay = value; } }

		/// <summary>
		/// 終了フレーム数の取得（ゲームオブジェクトの全体の終了フレーム数を返す）
		/// </summary>
		public override int WholeTimeLength { get { return EmitTime + ShotLifeLength; } }

		/// <summary>
		/// 射撃の持続フレーム数を取得する
		/// </summary>
		public int ShotLifeLength { get { return TimeManager.Fps * 3; } }
	};

}
