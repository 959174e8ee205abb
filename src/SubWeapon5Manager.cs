/*
 * Fetches SubWeapon5 shells on request and launches them.
 */
using UnityEngine;

public class SubWeapon5Manager : WeaponManagerbase<SubWeapon5>
{
    protected override float MazzleScale
    {
        get
        {
            return 3.5f;
        }
    }

	// Update is called once per frame
	void Update () {
    }

    public override void OnSelected(WeaponMasterRecord weapon, bool selected)
    {
    }

    protected override bool ShotBullet(int index, Vector3 position, float angle, float time, WeaponMasterRecord weapon)
    {
        SubWeapon5 bullet = FetchBullet();
        if (bullet != null)
        {
            bullet.transform.position = position;
            // shotPos is the launch point from which the shell's shield rim tests measure.
            bullet.shotPos = position;
            bullet.Angle = angle;
            bullet.WeaponInfo = weapon;
            // This calls the inherited Move overload with the fire time, not the shell's private
            // per-frame Move.
            bullet.Move(time);
            return true;
        }
        return false;
    }
}
