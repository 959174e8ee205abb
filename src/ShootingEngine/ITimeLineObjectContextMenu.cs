/*
 * Implementers add a TimeObject point to a TimeLineBaseObject and refresh on request.
 */
namespace ShootingEngine
{
	/// <summary>
	/// TimeLineObject関係のコンテキストメニュー処理を行うUtilityから必要な関数群.
	/// </summary>
	public interface ITimeLineObjectContextMenu
	{
		void	AddPoint( TimeLineBaseObject tlo, TimeObject newPoint );
		void	Refresh();
	}
}
