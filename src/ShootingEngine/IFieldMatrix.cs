/*
 * Exposes a per-time field matrix that implementers compute and callers read.
 */
using UnityEngine;

namespace ShootingEngine
{
	/// <summary>
	/// 戦闘オブジェクトが位置を参照する為のインターフェイス.
	/// </summary>
	public interface IFieldMatrix {
		Matrix4x4 GetFieldMatrix( int time );
	}
}
