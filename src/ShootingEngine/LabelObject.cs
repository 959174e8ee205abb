/*
 * Time data that only stores a serialized label string, exposed through Label.
 */
using UnityEngine;

namespace ShootingEngine
{
	/// <summary>
	/// LabelObject時間データ
	/// </summary>
	public class LabelObject : TimeObject
	{
		[SerializeField]
		private string label;

		public string Label { get { return label; } set { label = value; } }
	}
}
