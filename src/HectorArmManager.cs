/*
 * Passes a hit on this arm to the enemy's part damage, with this game object as the damaged part.
 */
using UnityEngine;

public class HectorArmManager : MonoBehaviour
{
    public void Damage( EnemyObject enemyObject, WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f )
    {
        // 部位ダメージ (エフェクト、降らせる弾、点数倍率などを書き換える)
        enemyObject.PartDamage( this.gameObject, weapon, position, normal, forceMultiplier );
    }
}
