/*
 * Time data that acts when reached, through an overridden Do.
 */
using UnityEngine;

namespace ShootingEngine
{
	/// <summary>
	/// コマンド系時間データ
	/// </summary>
	public abstract class CommandObject : TimeObject
	{
		public abstract void Do(TimeManager tm, TimeLineObject tlo, int time);
	}
}
