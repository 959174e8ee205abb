/*
 * Fires SubWeapon2 bullets only at targets locked in the TargetUI, and records its own per-frame
 * displacement, which the bullets read through MoveSpeed while they fade.
 */
using UnityEngine;

/// <summary>
/// サブ武器2（光線）生成
/// </summary>
public class SubWeapon2Manager : WeaponManagerbase<SubWeapon2>
{
	[SerializeField]
	private TargetUI targetUI;

	private Vector3 prevPosition;
	private Vector3 moveSpeed;
	public Vector3 MoveSpeed
	{
		get
		{
			return moveSpeed;
		}
	}

	protected override float MazzleScale
	{
		get
		{
			return 3.5f;
		}
	}

	private void Update()
	{
		// This is displacement since the previous frame, not a speed per second; on the first
		// frame it is measured from the zero vector.
		moveSpeed = transform.position - prevPosition;
		prevPosition = transform.position;
	}

	public override void OnSelected(WeaponMasterRecord weapon, bool selected)
	{
		// The lock count and the rect size come from the selected record's Count and Range.
		targetUI.SetMaxLockCount(weapon.Count);
		targetUI.RectSize = weapon.Range;
		targetUI.gameObject.SetActive(selected);
	}

	/// <returns>成功したらtrue</returns>
	protected override bool ShotBullet(int index, Vector3 position, float angle, float time, WeaponMasterRecord weapon)
	{
		// Returns false when there is no lock at this index or no bullet available; Target is
		// assigned after WeaponInfo.
		var target = targetUI.GetTarget(index);
		if (target != null)
		{
			var bullet = FetchBullet();
			if (bullet != null)
			{
				bullet.transform.position = position;
				bullet.shotPos = position;
				bullet.Angle = angle;
				bullet.WeaponInfo = weapon;
				bullet.Target = target;
				return true;
			}
		}

		return false;
	}
}
