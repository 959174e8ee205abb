using UnityEngine;
using DG.Tweening;

namespace ShootingEngine
{
    /// <summary>
    /// タイムラインのコマンドオブジェクト[エリニュスの通話]
    /// </summary>
    public class CallObject : CommandObject
    {
    
		#region メンバ変数

        /// <summary>会話文言１</summary>
        [SerializeField]
        private int wordId1;

        /// <summary>会話文言２</summary>
        [SerializeField]
        private int wordId2;

        /// <summary>会話文言３</summary>
        [SerializeField]
        private int wordId3;

        /// <summary>会話文言４</summary>
        [SerializeField]
        private int wordId4;

		#endregion
    
    
		/// <summary>
		/// 終了フレームの設定・取得
		/// </summary>
		public override int TimeLength { get { return 0;} set{}}
        
        /// <summary>
		/// 会話文言１の取得・設定
		/// </summary>
        public int WordId1 { get { return wordId1; } set { wordId1 = value; } }
        /// <summary>
		/// 会話文言２の取得・設定
		/// </summary>
        public int WordId2 { get { return wordId2; } set { wordId2 = value; } }
        /// <summary>
		/// 会話文言３の取得・設定
		/// </summary>
        public int WordId3 { get { return wordId3; } set { wordId3 = value; } }
        /// <summary>
		/// 会話文言４の取得・設定
		/// </summary>
        public int WordId4 { get { return wordId4; } set { wordId4 = value; } }
        
		/// <summary>
		/// コマンド実行
		/// </summary>
		/// <param name="tm">時間管理</param>
		/// <param name="tlo">タイムラインのオブジェクト</param>
		/// <param name="time">時間</param>
		public override void Do(TimeManager tm, TimeLineObject tlo, int time)
		{

		}
	    
    }
    
}
