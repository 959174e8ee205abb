/*
 * Timeline point for a turnover animation that also places a linked end point. Setting AnimType
 * presets the travel distance and frame counts for the current sex type. UpdateEndPoint then moves
 * endPointObject to where and when the motion finishes. Because the setter reads sexType, SexType
 * has to be set before AnimType for the presets to match.
 */
using UnityEngine;

namespace ShootingEngine
{
	[System.Serializable]
    public class TurnoverObject : PointObject
    {
        /// <summary>性別区分</summary>
        [SerializeField]
        private SexTypes sexType;
        /// <summary>アニメーションタイプ</summary>
        [SerializeField]
        private AnimTypes animType;

		/// <summary>
		/// 終了フレーム数の設定・取得（このオブジェクトは終了フレーム数を設定できない）
		/// </summary>
		public override int TimeLength { get { return timeLength; } set { timeLength = value; } }

        // コンストラクタ
        public TurnoverObject()
        {
            // 60 frames stays the length for any combination the AnimType setter does not preset.
            TimeLength = 60;    // 終了フレーム数を設定
        }

        /// <summary>終了位置</summary>
        [SerializeField]
        private Vector3 endPosition;
        /// <summary>終了位置の取得・設定</summary>
        public Vector3 EndPosition { get { return endPosition; } set { endPosition = value; } }

        /// <summary>終了位置に移動するまでに経過するフレーム数</summary>
        [SerializeField]
        private int endPointTime = 60;
        /// <summary>終了位置に移動するまでに経過するフレーム数の取得・設定</summary>
        public int EndPointTime { get { return endPointTime; } set { endPointTime = value; } }

        /// <summary>性別区分の取得・設定</summary>
        public SexTypes SexType { get { return sexType; } set { sexType = value; } }
        /// <summary>アニメーションタイプの取得・設定</summary>
        public AnimTypes AnimType
        {
            get { return animType; }
            set
            {
                animType = value;

                // アニメーションの種類によって終了位置を変える

                if (sexType == SexTypes.Man)
                {
                    // Only TurnoverBegin changes anything for Man: the end point moves 2.69 units
                    // forward and both the length and EndPointTime become 159 frames.
                    switch (animType)
                    {
                        case AnimTypes.TurnoverBegin:
                            EndPosition = Vector3.forward * 2.69f;
                            TimeLength  = EndPointTime = 159;
                            break;
                    }
                }
                else if (sexType == SexTypes.Woman)
                {
                    // For Woman, TurnoverBegin gives 188 frames and TurnoverEnd gives 300, while
                    // EndPosition keeps its current value.
                    switch (animType)
                    {
                        case AnimTypes.TurnoverBegin:
                            TimeLength = EndPointTime = 188;
                            break;
                        case AnimTypes.TurnoverEnd:
                            TimeLength = EndPointTime = 300;
                            break;
                    }
                }

                // Runs for every type, so endPointObject has to be assigned already or the setter
                // throws.
                UpdateEndPoint();   // 終了位置の更新
            }

        }

        
        /// <summary>
        /// 終了位置の更新
        /// </summary>
        public void UpdateEndPoint()
        {
            // Example: StartTime 100, EndPointTime 159, Rotation (0, 90, 0) and EndPosition 2.69
            // forward give an end point at frame 259, 2.69 units along +X from Position, with the
            // same rotation.
            this.endPointObject.StartTime = StartTime + EndPointTime;
            this.endPointObject.Position = Position + Quaternion.Euler(Rotation) * EndPosition;
            this.endPointObject.Rotation = Rotation;
        }
        
        /// <summary>終了位置に経過するオブジェクト</summary>
        [SerializeField]
        private PointObject endPointObject;
        /// <summary>終了位置に経過するオブジェクトの取得・設定</summary>
        public PointObject EndPointObject{ get { return endPointObject; } set { endPointObject = value; } }
    }

}
