/*
 * Resolves an explosion for a shot. Hit plays a particle burst sized by the weapon's
 * ExplosionRange, then probes rings of points around the shot with rays cast from the main camera.
 * Enemies those rays reach take damage, and the blast goes to a shield instead when one is in the
 * way. Subclasses supply EffectSize and DestroyDelay. The weapon record must be set before Hit
 * runs, because the rings, the particle scale and the landing sound all read it.
 */
using UnityEngine;

public abstract class ExplosionWeapon : ShotBase {
    [SerializeField]
    ParticleSystem ps;
    protected float destoryTime;
    protected WeaponMasterRecord weapon;

    protected abstract float EffectSize { get; }
    protected abstract float DestroyDelay { get; }

    protected override void Hit(Transform target, Vector3 position, Vector3 normal) {
        // The burst is centred on this object, not on the impact position passed to Hit; the
        // normal is only drawn as a debug line.
        EmitParticles(this.transform.position, normal);

        // Records each enemy already damaged, so an enemy crossed by several rays of the same
        // blast is damaged once.
        var checkedDictionary = new System.Collections.Generic.Dictionary<EnemyObject, bool>();

        // Raycastによる判定部分
        Vector3 shootPos = Camera.main.transform.position;

        // Rings run from ExplosionRange down in steps of 1, with 8 samples per unit of radius. A
        // range of 3 gives rings of radius 3, 2 and 1 with 24, 16 and 8 rays, spaced 15°, 22.5°
        // and 45° apart. A range of 2.5 gives radii 2.5, 1.5 and 0.5.
        for (float ir = weapon.ExplosionRange; ir > 0; ir--) {
            for (float num = 0; num < ir * 8; num++) {
                var rad = (num * (360 / (ir * 8))) * Mathf.Deg2Rad;
                Vector3 vec = new Vector3(Mathf.Cos(rad), 0f, Mathf.Sin(rad)) * ir;
                // The ring offset is added to the shot's local position and mapped through the
                // parent's matrix, so the ring lies in the parent's local XZ plane and scales with
                // the parent.
                Vector3 shootTo = (this.transform.parent.localToWorldMatrix.MultiplyPoint(vec + this.transform.localPosition));
                Vector3 nrm = (shootTo - shootPos);

                Debug.DrawLine(shootPos, (shootPos + nrm.normalized * 200), Color.cyan, 1f);


                RaycastHit hit;
                // Each ray runs 200 units from the camera through a ring point. The shield mask is
                // tried first, so a shield between the camera and the blast takes precedence over
                // enemies.
                if (Physics.Raycast(shootPos, nrm.normalized, out hit, 200, shieldLayerMask)) {
                    Debug.DrawLine(shootPos, (hit.point), (hit.collider.gameObject.layer == shieldLayer) ? Color.red : Color.white, 1f);

                    if (hit.collider.gameObject.activeSelf && hit.collider.gameObject.layer == shieldLayer) {

                        // The shield is looked up from the transform passed to Hit, not from the
                        // collider this ray struck.
                        var shield = target.GetComponentInParent<ShieldPlane>()
                            ?? target.GetComponent<ShieldPlane>();
                        if (shield != null) {
                            var direction = (this.transform.position - shield.transform.position).normalized;
                            direction.y = -0.5f;
                            shield.Hit(position, direction.normalized);
                            // Leaves only the current ring; the smaller rings are still probed.
                            break;
                        } else if (Physics.Raycast(shootPos, nrm.normalized, out hit, 200, CollisionUtil.EnemyMask)) {
                            var enemy = hit.collider.GetComponentInParent<EnemyObject>() ?? hit.collider.GetComponent<EnemyObject>();
                            if (enemy != null && !checkedDictionary.ContainsKey(enemy)) {
                                var direction = (this.transform.position - enemy.transform.position).normalized;
                                // Forcing y to -0.5 before renormalising tilts the push downward.
                                // For an enemy along +x from the blast, (-1, 0, 0) becomes (-1,
                                // -0.5, 0), which normalises to about (-0.89, -0.45, 0).
                                direction.y = -0.5f;
                                enemy.Damage(weapon, enemy.transform.position, direction.normalized, 200);
                                checkedDictionary[enemy] = true;
                            }
                        }
                    }
                } else if (Physics.Raycast(shootPos, nrm.normalized, out hit, 200, CollisionUtil.EnemyMask | CollisionUtil.StageMask)) {
                    Debug.DrawLine(shootPos, (hit.point), (hit.collider.gameObject.layer == enemyLayer) ? Color.red : Color.white, 1f);
                    if (hit.collider.gameObject.activeSelf && hit.collider.gameObject.layer == enemyLayer) {
                        var enemy = hit.collider.GetComponentInParent<EnemyObject>() ?? hit.collider.GetComponent<EnemyObject>();
                        if (enemy != null && !checkedDictionary.ContainsKey(enemy)) {
                            var direction = (this.transform.position - enemy.transform.position).normalized;
                            direction.y = -0.5f;
                            enemy.Damage(weapon, enemy.transform.position, direction.normalized, 200);
                            checkedDictionary[enemy] = true;
                        }
                    }
                }
            }
        }


        SetDestroy(DestroyDelay);

        SoundManager.Instance.Play(weapon.SoundGroup, SoundVerbs.Landing, null);
    }

    protected void EmitParticles(Vector3 position, Vector3 normal) {
        Debug.DrawLine(position, position + normal * 5, Color.red);
        ps.transform.position = position;
        // Scale grows linearly with range: range 3 with an EffectSize of 2 gives a uniform scale
        // of 6.
        ps.transform.localScale = Vector3.one * weapon.ExplosionRange * EffectSize;
        ps.Play(true);
    }

    protected virtual void SetDestroy(float time) {
        destoryTime = time;
    }
}
