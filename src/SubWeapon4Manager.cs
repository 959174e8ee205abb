/*
 * Fetches SubWeapon4 shots on request and fires them, starting a firing sound that keeps playing
 * while the player can fire and holds Fire1.
 */
using UnityEngine;

public class SubWeapon4Manager : WeaponManagerbase<SubWeapon4>
{
    [SerializeField]
    private GameStatus status;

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
        SubWeapon4 bullet = FetchBullet();
        if (bullet != null)
        {
            // Position and Angle are set before WeaponInfo, because the setter records the line's
            // start point and takes a step that uses Angle.
            bullet.transform.position = position;
            bullet.Angle = angle;
            bullet.WeaponInfo = weapon;
            bullet.Move(0.0f);
            var se = SingletonMonoBehaviour<SoundManager>.Instance.Find(weapon.SoundGroup, SoundVerbs.Cry);
            // The sound starts only if it is not already playing, so repeated shots do not stack
            // it.
            if (se != null && SingletonMonoBehaviour<SoundManager>.Instance.IsSEPlaying(se.ID) == false)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayWhile(se, () => { return status.CanFire() && SystemManager.Instance.GamePad.GetKey(InputKeys.Fire1); }, null);
            }
            return true;
        }
        // When no shot can be fetched, nothing fires and the call reports failure.
        return false;
    }
}
