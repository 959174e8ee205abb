/*
 * Command that, when run, calls GoToLabel on the TimeManager with its Label and 0.
 */
using UnityEngine;

namespace ShootingEngine
{
	/// <summary>
	/// LoopObject時間データ
	/// </summary>
	public class LoopObject : CommandObject
	{
		[SerializeField]
		private string label;
		public string Label { get { return label; } set { label = value; } }

		public override void Do(TimeManager tm, TimeLineObject tlo, int time)
		{
			tm.GoToLabel(Label, 0);
		}
	}
}
