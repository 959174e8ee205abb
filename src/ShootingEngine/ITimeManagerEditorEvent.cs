/*
 * Editor callbacks, sent through Unity's event system, for timeline view changes and for inserting
 * or removing frame spans at a time.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ShootingEngine
{
	/// <summary>
	/// 時間管理クラスエディター制御イベントインターフェイス.
	/// </summary>
	public interface ITimeManagerEditorEvent : IEventSystemHandler
	{
		void	OnEditorTimeLineParamChanged( float timeScale, Vector2 scrollPosition );

		void	OnInsertTime( int time, int frames );

		void	OnRemoveTime( int time, int frames );
	}
}
