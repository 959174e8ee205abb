using UnityEngine;

namespace MoivePlay
{
    //ムービーステータス
    public enum MovieStatus
    {
        /// <summary>
        /// This is a separate type from the global MovieStatus despite identical members.
        /// IMoviePlayer.Status returns this one, so code holding the global enum must cast. Play is
        /// 0, so a default status reads as Play.
        /// </summary>
        Play,
        Stop,
        Pause,
    }

	// [Note] : 再生クラスインタフェース.
	public interface IMoviePlayer {
        /// <summary>
        /// パス
        /// </summary>
        string MoviePath
        { get; set; }

        /// <summary>
        /// ステータス
        /// </summary>
        MovieStatus Status
        { get; }

        /// <summary>
        /// 初期化
        /// </summary>
        void Initialize();

        /// <summary>
        /// カメラを設定
        /// </summary>
        /// <param name="camera"></param>
        void SetCamera( Camera camera );

        /// <summary>
        /// 射影するテクスチャを設定
        /// </summary>
        /// <param name="renderTexture"></param>
        void SetRenderTexture( RenderTexture renderTexture );

        /// <summary>
        /// 再生
        /// </summary>
        /// <returns></returns>
        bool Play();

        /// <summary>
        /// 停止
        /// </summary>
        /// <returns></returns>
        bool Stop();

        /// <summary>
        /// ポーズ
        /// </summary>
        /// <returns></returns>
        bool Pause();

        /// <summary>
        /// 更新
        /// </summary>
        void Update();
    }
}
