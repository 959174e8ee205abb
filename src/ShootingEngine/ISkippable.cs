namespace ShootingEngine
{
	/// <summary>
	/// オブジェクトのスキッピング関係.
	/// </summary>
	public interface ISkippable
	{
		/// <summary>
		/// 時間移動(スキップ).
		/// </summary>
		/// <param name="tm">Tm.</param>
		/// <param name="tlo">Tlo.</param>
		/// <param name="time">Time.</param>
		void	Skip( TimeManager tm, TimeLineObject tlo, int time );
	}
}
