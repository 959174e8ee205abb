/*
 * Fires an explosive shell that flies straight until a trigger sets it off, then blasts targets in
 * a circle around it. It goes off on touching the stage, an enemy or a part, on seeing a target
 * around it from the camera, or on outliving its lifetime. WeaponInfo resets the shell and
 * staggers its clock by sibling index. Update moves it, probes eight points around it, and on a
 * trigger calls Hit and starts the destroy countdown. Hit sweeps rings of sample points with
 * camera rays, damages each enemy found once, and lets shields block parts of the sweep; when the
 * countdown ends the shell goes back to SubWeapon5Manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubWeapon5 : ExplosionWeapon
{
    private float InitialVerticalVelocity
    {
        get; set;
    }

    /// <summary>
    /// Seconds since launch, including the sibling offset; compared with LifeTime in Update.
    /// </summary>
    private float time;

    protected override float EffectSize
    {
        get { return 0.2f; }
    }

    protected override float DestroyDelay
    {
        get { return 1.5f; }
    }

    public WeaponMasterRecord WeaponInfo
    {
        set
        {
            weapon = value;
            Velocity = value.Speed;
            Damage = value.AP;

            // Later siblings start older and so reach LifeTime sooner, at 1/30 s per index:
            // sibling index 3 starts at 0.1 s.
            time = transform.GetSiblingIndex() / 30.0f;
            InitialVerticalVelocity = 0;
            // Zero means no destroy countdown is running; Update's countdown branch tests for
            // this.
            destoryTime = 0;
            GetComponent<ParticleSystem>().Play();
        }
    }

    protected override string TargetLayerName
    {
        get { return "Enemy"; }
    }

    protected override void DestroyBullet()
    {
        // Gives the shell back to the parent SubWeapon5Manager and reports one shot to the quest
        // status object.
        GetComponentInParent<SubWeapon5Manager>().DestroyBullet((SubWeapon5)this);
        UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus").SendGameStateTaskMessage(
            new object[] { CountQuestTaskMessages.OneShotCount, 0 });
    }

    protected override void Hit(Transform target, Vector3 position, Vector3 normal)
    {
        // Particles start at the shell's own position rather than the position argument. target is
        // never read, which is why callers can pass null.
        EmitParticles(transform.position, normal);

        // Enemies already damaged in this blast, so overlapping samples damage each enemy at most
        // once; part hits are recorded under their owning enemy.
        Dictionary<EnemyObject, bool> completeDic = new Dictionary<EnemyObject, bool>();
        Vector3 cameraPos = Camera.main.transform.position;

        // Rings shrink by one unit from ExplosionRange while above zero, each with radius*8
        // samples. Range 2 gives 16 samples at radius 2 and 8 at radius 1; range 2.5 gives radii
        // 2.5, 1.5 and 0.5 with 20, 12 and 4 samples.
        for (float radius = weapon.ExplosionRange; radius > 0; --radius)
        {
            for (float t = 0.0f; t < radius * 8; ++t)
            {
                var rad = t * 360.0f / (radius * 8) * Mathf.Deg2Rad;
                Vector3 p = new Vector3(Mathf.Cos(rad), 0, Mathf.Sin(rad)) * radius;
                // The ring offset is added around the shell in the parent's local space, then
                // taken to world space.
                Vector3 point = transform.parent.localToWorldMatrix.MultiplyPoint(p+transform.localPosition);
                Vector3 camToPos = point - cameraPos;
                Debug.DrawLine(cameraPos, cameraPos+ camToPos.normalized * 200.0f, Color.cyan, 1);
                RaycastHit info;
                // Each sample is seen along a 200-unit ray from the camera, and an active shield
                // first in line gets the rim test.
                if (Physics.Raycast(cameraPos, camToPos.normalized, out info, 200.0f, shieldLayerMask) && info.collider.gameObject.activeSelf == true)
                {
                    var shield = info.collider.GetComponentInParent<ShieldPlane>() ?? info.collider.GetComponent<ShieldPlane>();
                    if (shield != null)
                    {
                        Vector3 hitDir = (transform.position - shield.transform.position).normalized;
                        hitDir.y = -0.5f;
                        var _sp = shield.GetComponentInParent<ShieldPlane>();
                        float planeR = _sp.radius;

                        // rays[0] passes through the launch point and rays[1] through the sample,
                        // both from the camera's side. One inside the shield's circle and one
                        // outside means the blast reaches across the rim.
                        Vector3 s2c = (shotPos - Camera.main.transform.position).normalized;
                        Ray[] rays = {
                            new Ray(shotPos, s2c),
                            new Ray(cameraPos, camToPos.normalized)
                        };

                        bool _in = _sp.IsInsideCircle(rays[0], planeR);
                        bool _out = _sp.IsInsideCircle(rays[1], planeR);
                        if ((!_in && _out) || (_in && !_out))
                        {
                            //On shield plane
                            shield.Hit(position, hitDir.normalized);
                            // The break ends only this ring; the next, smaller ring is still
                            // sampled. This sample skips the unshielded check below.
                            break;
                        }
                        else if (_in && _out)
                        {
                            // Both rays are inside the circle, so the probe looks past the shield
                            // for enemies, stage or parts; stage hits do nothing.
                            if (Physics.Raycast(cameraPos, camToPos.normalized, out info, 200.0f, CollisionUtil.EnemyMask | CollisionUtil.StageMask | (1 << partLayer)))
                            {
                                if (info.collider.gameObject.activeSelf == true && info.collider.gameObject.layer == enemyLayer)
                                {
                                    EnemyObject enemy = info.collider.GetComponentInParent<EnemyObject>() ?? info.collider.GetComponent<EnemyObject>();
                                    if (enemy != null && !completeDic.ContainsKey(enemy))
                                    {
                                        hitDir = (transform.position - enemy.transform.position).normalized;
                                        hitDir.y = -0.5f;
                                        enemy.Damage(weapon, enemy.transform.position, hitDir.normalized, 200.0f);
                                        completeDic[enemy] = true;
                                    }
                                }
                                else if (info.collider.gameObject.activeSelf == true && info.collider.gameObject.layer == partLayer)
                                {
                                    EnemyObject eo = info.collider.GetComponentInParent<EnemyObject>() ?? info.collider.GetComponent<EnemyObject>();
                                    HectorArmManager arm = info.collider.GetComponentInParent<HectorArmManager>() ?? info.collider.GetComponent<HectorArmManager>();
                                    // The arm takes the damage, but the dictionary key is the
                                    // owning enemy, so later enemy-layer samples in this blast
                                    // skip that enemy.
                                    if (arm != null)
                                    {
                                        hitDir = (transform.position - eo.transform.position).normalized;
                                        hitDir.y = -0.5f;
                                        arm.Damage(eo, weapon, eo.transform.position, hitDir.normalized, 200.0f);
                                        completeDic[eo] = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Runs against hitLayerMask for every sample not broken off above, whether or not
                // a shield was found.
                if (Physics.Raycast(cameraPos, camToPos.normalized, out info, 200.0f, hitLayerMask))
                {
                    Debug.DrawLine(cameraPos, info.point, info.collider.gameObject.layer == enemyLayer ? Color.red : Color.white, 1) ;
                    if (info.collider.gameObject.activeSelf == true && info.collider.gameObject.layer == enemyLayer)
                    {
                        EnemyObject enemy = info.collider.GetComponentInParent<EnemyObject>() ?? info.collider.GetComponent<EnemyObject>();
                        if(enemy != null && !completeDic.ContainsKey(enemy))
                        {
                            Vector3 hitDir = (transform.position - enemy.transform.position).normalized;
                            hitDir.y = -0.5f;
                            enemy.Damage(weapon, enemy.transform.position, hitDir.normalized, 200.0f);
                            completeDic[enemy] = true;
                        }
                    }
                    else if (info.collider.gameObject.activeSelf == true && info.collider.gameObject.layer == partLayer)
                    {
                        EnemyObject eo = info.collider.GetComponentInParent<EnemyObject>() ?? info.collider.GetComponent<EnemyObject>();
                        HectorArmManager arm = info.collider.GetComponentInParent<HectorArmManager>() ?? info.collider.GetComponent<HectorArmManager>();
                        if(arm != null)
                        {
                            Vector3 hitDir = (transform.position - eo.transform.position).normalized;
                            hitDir.y = -0.5f;
                            arm.Damage(eo, weapon, eo.transform.position, hitDir.normalized, 200.0f);
                            completeDic[eo] = true;
                        }
                    }
                }
            }
        }

        // The countdown lets the particles keep playing; Update returns the shell when it ends.
        SetDestroy(DestroyDelay);
        // The landing sound plays once per blast.
        SingletonMonoBehaviour<SoundManager>.Instance.Play(weapon.SoundGroup, SoundVerbs.Landing, null);
    }

    /// <summary>
    /// Does nothing; parts are damaged inside Hit's ring sweep.
    /// </summary>
    protected override void HitPart(Transform target, Vector3 position, Vector3 normal)
    {
    }

    protected override void Update()
    {
        // Idle until WeaponInfo has assigned a record.
        if (weapon == null)
        {
            return;
        }

        // While a countdown runs, the shell neither moves nor probes. When the countdown passes
        // zero, the shell is handed back.
        if (destoryTime != 0.0f)
        {
            destoryTime -= Time.deltaTime;
            if (destoryTime < 0.0f)
            {
                DestroyBullet();
            }
            return;
        }

        Move();
        // A hit on the way has already set off the blast.
        if (destoryTime != 0.0f)
        {
            return;
        }

        // The clock advances only while the shell is live.
        time += Time.deltaTime;

        // Eight probes sit on a unit circle in the shell's own space, so the shell's scale sets
        // their spread; each is seen along a camera ray.
        for(int t = 0; t < 8; ++t)
        {
            var rad = t * 360.0f / 8 * Mathf.Deg2Rad;
            Vector3 p = new Vector3(Mathf.Cos(rad), 0, Mathf.Sin(rad));
            Vector3 point = transform.localToWorldMatrix.MultiplyPoint(p);
            Vector3 cameraPos = Camera.main.transform.position;
            Vector3 camToPos = point - cameraPos;
            Debug.DrawLine(cameraPos, point, Color.red);
            RaycastHit info;
            // The 10000-unit ray tests enemies and shields, and this branch handles a shield that
            // comes first.
            if (Physics.Raycast(cameraPos, camToPos.normalized, out info, 10000.0f, CollisionUtil.EnemyMask | shieldLayerMask)
                && info.transform.gameObject.layer == shieldLayer)
            {
                ShieldPlane sp = info.transform.GetComponentInParent<ShieldPlane>();
                float planeR = sp.radius;
                
                Vector3 s2c = (shotPos - Camera.main.transform.position).normalized;
                Ray[] rays = {
                    new Ray(shotPos, s2c),
                    new Ray(cameraPos, camToPos.normalized),
                };
                bool _in = sp.IsInsideCircle(rays[0], planeR);
                bool _out = sp.IsInsideCircle(rays[1], planeR);
                // The rim is crossed between the launch point and the probe, so the blast goes off
                // at the crossing point.
                if ((!_in && _out) || (_in && !_out))
                {
                    Hit(info.transform, sp.GetPoint(rays[1]), info.normal);
                    SetDestroy(DestroyDelay);
                    return;
                }
                else if ((_in && _out) || (!_in && !_out))
                {
                    // Both rays inside the circle or both outside: an enemy anywhere along the
                    // same ray still sets the shell off, because this cast ignores shields.
                    if (Physics.Raycast(cameraPos, camToPos.normalized, out info, 10000.0f, CollisionUtil.EnemyMask))
                    {
                        // Hit never reads target, so null is passed and the blast centres on the
                        // shell.
                        Hit(null, transform.position, Vector3.forward);
                        SetDestroy(DestroyDelay);
                        return;
                    }
                }
            }
            else if(Physics.Raycast(cameraPos, camToPos.normalized, out info, 10000.0f,
                CollisionUtil.EnemyMask | shieldLayerMask) && info.transform.gameObject.layer != shieldLayer)
            {
                // An enemy first in line along the probe ray sets the shell off.
                Hit(null, transform.position, Vector3.forward);
                SetDestroy(DestroyDelay);
                return;
            }
        }

        // Reaching LifeTime without a trigger sets the shell off where it is.
        if(time > weapon.LifeTime)
        {
            Hit(null, transform.position, Vector3.forward);
            SetDestroy(DestroyDelay);
            return;
        }
    }

    protected override void SetDestroy(float time)
    {
        // Also stops the shell's particle system, so its trail ends as the countdown starts.
        base.SetDestroy(time);
        GetComponent<ParticleSystem>().Stop();
    }

    private void Move()
    {
        RaycastHit info;
        // One frame of travel in the parent's local space. The ray from the current world position
        // to the target catches stage, enemy and part layers in between.
        var tempLocalPos = transform.localPosition + moveDir * Velocity * Time.deltaTime;
        var targetPos = transform.parent.localToWorldMatrix.MultiplyPoint(tempLocalPos);
        Vector3 ShotRayDir = targetPos - transform.position;
        float dis = ShotRayDir.magnitude;
        if (Physics.Raycast(transform.position, ShotRayDir.normalized, out info, dis, stageLayerMask | (1 << enemyLayer) | (1 << partLayer)))
        {
            // On contact the shell stays where it was this frame and explodes there, since Hit
            // works from transform.position.
            Hit(info.transform, info.point, info.normal);
        }
        else
        {
            transform.localPosition = tempLocalPos;
        }
    }

    public override void Disappear()
    {
        // Starts the destroy countdown with the elapsed clock as its length. If time is exactly 0,
        // destoryTime stays 0 and Update treats the shell as live.
        destoryTime = time;
    }
}
