/*
 * Receivers get time-manager notifications through Unity's event system: time updates, label
 * jumps, skips and play-speed changes, each with its time or speed.
 */
using UnityEngine.EventSystems;

namespace ShootingEngine
{
	/// <summary>
	/// 時間が更新された時に送られるイベントインターフェイス.
	/// </summary>
	public interface ITimeManagerTimeChangedEvent : IEventSystemHandler
	{
		void	OnTimeChanged( int time );

		void	OnJumpToLabel( string labelName, int time );

		//スキップされた時に送られてくるイベント.
		void	OnSkip( int time );

		//再生速度変更.
		void OnPlaySpeedChaged( float speed );
	}
}
