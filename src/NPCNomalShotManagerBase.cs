/*
 * Base for NPC bullet managers built on BulleteManagerBase. The public Shot(transform, interval)
 * starts a coroutine that calls the subclass's ShotLocalCoordinate once and then waits interval
 * frames. The other Shot overrides here do nothing, or report success without firing.
 */
using System.Collections;
using UnityEngine;

//NPCの弾管理
public abstract class NPCNomalShotManagerBase<T> : BulleteManagerBase<T> where T : IDisappearableShot
{
    //弾を発射したときの座標
    protected abstract void ShotLocalCoordinate(Transform transform);
    protected override void Awake()
    {
        base.Awake();
    }

    public void Shot(Transform transform, int interval)
    {
        StartCoroutine(_Shot(transform, interval));
    }

    /// <summary>
    /// The wait comes after the shot, so an interval of 0 ends the coroutine in the same frame.
    /// </summary>
    private IEnumerator _Shot(Transform transform, int interval)
    {
        ShotLocalCoordinate(transform);

        for (int i = 0; i < interval; ++i)
            yield return null;
    }

    public override void Shot(Transform transform, int presetId, Vector3 shotPosition, Quaternion rotation, int localTime, int time)
    {

    }

    #region public処理(編集中に呼び出し用)

    /// <summary>
    /// Returns true without firing anything.
    /// </summary>
    protected override bool Shot(Vector3 position, float time, WeaponMasterRecord weapon)
    {
        return true;
    }

    #endregion
}
