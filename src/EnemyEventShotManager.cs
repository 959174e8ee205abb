/*
 * Fires event bullets from master-data records. Shot starts a coroutine that looks up the record,
 * then emits all Count × CountAtOnce bullets from the emitter's position in one frame, since the
 * loop never yields. Each bullet is taken from the pool and sent toward one of two scene NPC
 * transforms, chosen by the record's EmitID. Only the Fix aim uses the given rotation; every other
 * aim starts from identity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class EnemyEventShotManager : BulleteManagerBase<EnemyEventShot>
{
	[SerializeField] MasterData masterData;

	public override void Shot(Transform transform, int presetId, Vector3 shotPosition, Quaternion rotation, int localTime, int time)
	{
		Vector3 localPosition = this.transform.worldToLocalMatrix.MultiplyPoint(shotPosition);

		StartCoroutine(_Shot(transform, presetId, localPosition, rotation, localTime, time));
	}

	IEnumerator _Shot(Transform transform, int presetId, Vector3 localPosition, Quaternion rotation, int localTime, int time)
	{
		EnemyShotMasterRecord info;
		if (!masterData.EnemyShotMaster.TryGetValue(presetId, out info))
		{
			Debug.LogWarningFormat("{0} : ID {1} is not found", GetType().Name, presetId);
			yield break;
		}

		for (int count = 0; count < info.Count; count++)
		{
			for (int countAtOnce = 0; countAtOnce < info.CountAtOnce; countAtOnce++)
			{
				var rot = Quaternion.identity;
				var predictRotaion = info.Aim;
				switch (predictRotaion)
				{
					case EnemyShotAim.Fix:
						rot = rotation;
						break;
				}
				// Pitch offset is roughly ±Fluctuations/2 in thousandths. When several bullets
				// share a volley, the even fan term Angle·k/(n−1) − Angle/2 is added, and the
				// total is applied as a rotation about X.
				float fluct = UnityEngine.Random.Range((int)(info.Fluctuations * -500), (int)(info.Fluctuations * 500)) / 1000f;
				if (info.CountAtOnce > 1)
				{
					fluct += info.Angle * countAtOnce / (info.CountAtOnce - 1) - info.Angle / 2;
				}
				ShotWorldCoordinate(transform, transform.position, rot * Quaternion.Euler(fluct, 0, 0), info);
			}
		}
	}

	void ShotWorldCoordinate(Transform transform, Vector3 position, Quaternion rotation, EnemyShotMasterRecord info)
	{
		// 弾の発射
		EnemyEventShot shot = FetchBullet();
		// An empty pool just drops this bullet, and the loop goes on with the rest.
		if (shot != null)
		{
			Transform tmpTarget = null;
			// EmitID 0 targets the first NPC; any other value targets the second.
			if (info.EmitID == 0)
			{
				tmpTarget = UiUtil.FindTransform("MissionNPC:TimeManager/NPC_WD"); //対象のプレイヤー
			}
			else
			{
				tmpTarget = UiUtil.FindTransform("MissionNPC:TimeManager/NPC_WD (1)");
			}
			shot.Init(position, rotation, info, tmpTarget);
		}
	}

	protected override bool Shot(Vector3 position, float time, WeaponMasterRecord weapon)
	{
		return false;
	}
}
