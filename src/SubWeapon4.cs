/*
 * Fires a shot that draws a line from where it was launched to where it is now, and fades that
 * line over the weapon's lifetime. Assigning WeaponInfo sets speed, damage, lifetime and the line
 * renderer, then takes one 1/60 s step. After that, Update moves the shot each frame and hands it
 * back to SubWeapon4Manager when the timer runs out. Move samples points along each frame's travel
 * and probes across the height of Bound along camera rays through them. It routes what it finds to
 * Hit, HitPart or a shield, and Hit deals damage at most once per shot through the hit flag.
 */
using UnityEngine;

public class SubWeapon4 : ShotBase
{
    /// <summary>
    /// Remaining life in seconds. Update counts it down, and OnRenderObject also uses it to set the
    /// line's alpha.
    /// </summary>
    private float time;
    /// <summary>
    /// Tint read once from the material's _TintColor; only its alpha is changed afterwards.
    /// </summary>
    private Color color;

    public WeaponMasterRecord WeaponInfo
    {
        set
        {
            weapon = value;
            Velocity = value.Speed;
            Damage = value.AP;

            // Both bounds of the range are LifeTime, so time starts at exactly LifeTime; LifeTime
            // 2 gives 2 s of life and a starting line alpha of 1.
            time = Random.Range(value.LifeTime, value.LifeTime * 1);
            lineRenderer = GetComponent<LineRenderer>();
            lineRenderer.material.color = Color.white;
            // One point at the launch position marks the line's start. OnRenderObject adds the
            // second point, and Move's shield test uses point 0 as the origin of its first ray.
            lineRenderer.positionCount = 1;
            lineRenderer.SetPosition(0, transform.position);
            lineRenderer.widthMultiplier = weapon.Scale;

            color = lineRenderer.material.GetColor("_TintColor");
            // Clearing the flag lets a reused shot deal damage again.
            hit = false;

            // Takes one fixed 1/60 s step at once, so Angle must already be set: Move rebuilds the
            // rotation from it.
            Move(1.0f / 60.0f, 0.0f);
        }
    }

    private LineRenderer lineRenderer;

    private WeaponMasterRecord weapon;

    private bool hit;

    protected override string TargetLayerName
    {
        get { return "Enemy"; }
    }

    protected override void DestroyBullet()
    {
        // Gives the shot back to the parent SubWeapon4Manager and reports one shot to the quest
        // status object found by that path.
        GetComponentInParent<SubWeapon4Manager>().DestroyBullet((SubWeapon4)this);
        UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus").SendGameStateTaskMessage(
            new object[] { CountQuestTaskMessages.OneShotCount, 0 });
    }

    protected override void Hit(Transform target, Vector3 position, Vector3 normal)
    {
        // Enemy and Part layers deal damage only while hit is false, so at most one target is
        // damaged over the shot's life; later hits still emit particles.
        if (target.gameObject.layer == LayerMask.NameToLayer("Enemy") && hit == false)
        {
            EnemyObject eo = target.GetComponentInParent<EnemyObject>() ?? target.GetComponent<EnemyObject>();
            if (eo != null)
            {
                eo.Damage(weapon, position, normal, 2.5f);
                hit = true;
            }
        }
        else if (target.gameObject.layer == LayerMask.NameToLayer("Part") && hit == false)
        {
            EnemyObject eo = target.GetComponentInParent<EnemyObject>() ?? target.GetComponent<EnemyObject>();
            // The arm manager takes the damage, with the owning enemy passed along even when that
            // lookup found none.
            HectorArmManager arm = target.GetComponentInParent<HectorArmManager>() ?? target.GetComponent<HectorArmManager>();
            if (arm != null)
            {
                arm.Damage(eo, weapon, position, normal, 2.5f);
                hit = true;
            }
        }
        else if (target.gameObject.layer == shieldLayer)
        {
            // Shield hits never set hit, so a shield can be struck on every frame without using up
            // the shot's damage.
            ShieldPlane shield = target.GetComponentInParent<ShieldPlane>() ?? target.GetComponent<ShieldPlane>();
            if(shield != null)
            {
                shield.Hit(position, normal);
            }
        }
        else
        {
            // Any other layer pins the shot to the contact point, as with the stage hit found at
            // the end of Move.
            transform.position = position;
        }
        EmitParticles(position, normal);
    }

    private void EmitParticles(Vector3 position, Vector3 normal)
    {
        Debug.DrawLine(position, position + normal * 5, Color.red);
        // With the particle system's transform at the world origin and unrotated, the position and
        // rotation passed in EmitParams apply as given.
        ps.transform.position = Vector3.zero;
        ps.transform.rotation = Quaternion.identity;
        ParticleSystem.EmitParams emit = new ParticleSystem.EmitParams();
        // Particles face along -normal, taken into world space by the parent's matrix, and get a
        // random roll about their forward axis.
        Quaternion randomQ = Quaternion.LookRotation(transform.parent.localToWorldMatrix.MultiplyVector(-normal));
        Quaternion rot = Quaternion.AngleAxis(Random.Range(0.0f, 360.0f), Vector3.forward);
        randomQ *= rot;
        emit.rotation3D = randomQ.eulerAngles;
        emit.position = position;
        ps.Emit(emit, 2);
    }

    [SerializeField]
    private ParticleSystem ps;

    protected override void HitPart(Transform target, Vector3 position, Vector3 normal)
    {
        // Base HitPart receives the world-space travel direction in place of the surface normal;
        // the particles still use the real normal.
        base.HitPart(target, position, transform.parent.localToWorldMatrix.MultiplyVector(moveDir));
        EmitParticles(position, normal);
    }

    protected override void Update()
    {
        // Nothing runs until WeaponInfo has assigned a record.
        if (weapon == null)
        {
            return;
        }
        Move(Time.deltaTime);

        time -= Time.deltaTime;

        // The shot is destroyed on the first frame the remaining time drops below zero; Disappear
        // forces this by zeroing time.
        if (time < 0.0f)
        {
            DestroyBullet();
            return;
        }
    }

    public override void Move(float deltaTime, float maxVelocity = 0.0f)
    {
        // Top and bottom of Bound in local units. Their difference h sets the length of each
        // probe.
        float upper = Bound.localScale.y * 0.5f + Bound.localPosition.y;
        float lower = Bound.localScale.y * -0.5f + Bound.localPosition.y;
        float h = upper - lower;

        float distance = 0;

        // A nonzero maxVelocity caps the speed; the default 0 leaves it uncapped.
        Velocity += Acceleration * deltaTime;
        if (maxVelocity != 0.0f)
            Velocity = Mathf.Min(Velocity, maxVelocity);

        // Travel direction taken from the parent's local space into world space.
        Vector3 p = transform.parent.localToWorldMatrix.MultiplyVector(moveDir);

        RaycastHit info;
        bool partFlag = false;
        // Samples the frame's path at 1-unit spacing plus the exact end: with Velocity*deltaTime =
        // 2.5 the distances are 0, 1, 2 and 2.5. A break leaves distance at the sample that hit,
        // so the shot advances only that far.
        for (float step = 0; step < Velocity * deltaTime + 1; ++step)
        {
            distance = Mathf.Min(Velocity * deltaTime, step);
            Vector3 point = transform.position + p * distance;

            Vector3 normDir = (point - Camera.main.transform.position).normalized;
            // Slides the sample along the camera ray until its y offset equals upper minus the
            // shot's local height. The probe then runs |h/normDir.y| along that ray, so its
            // vertical span is h.
            Vector3 newPoint = point + (upper - transform.localPosition.y) * normDir / normDir.y;
            Debug.DrawLine(newPoint, newPoint + normDir * Mathf.Abs(h / normDir.y), Color.white);

            if (Physics.Raycast(newPoint, normDir, out info, Mathf.Abs(h / normDir.y), shieldLayerMask)) 
            { 
                if (info.transform.gameObject.layer == shieldLayer)
                {
                    ShieldPlane sp = info.transform.GetComponentInParent<ShieldPlane>();
                    float planeR = sp.radius;

                    float[] t = new float[2];
                    // Point 0 of the line is the launch position, so rays[0] is the
                    // camera-direction ray through the start and rays[1] the ray through the
                    // current sample.
                    var start = lineRenderer.GetPosition(0);
                    var camPos = Camera.main.transform.position;
                    Vector3 _camDir = (start - camPos).normalized;
                    Ray[] rays = {
                        new Ray(start, _camDir),
                        new Ray(newPoint, normDir)
                    };
                    sp.RayHit(rays[0], out t[0]);
                    sp.RayHit(rays[1], out t[1]);
                    
                    bool _in = sp.IsInsideCircle(rays[0], planeR);
                    bool _out = sp.IsInsideCircle(rays[1], planeR);
                    // Exactly one ray inside the shield's circle means the path crosses its rim,
                    // so the shield takes the hit at the crossing point and the sweep stops.
                    if ((!_in && _out) || (_in && !_out))
                    {
                        //On shield plane
                        Hit(info.transform, sp.GetPoint(rays[1]), info.normal);
                        break;
                    }
                    else if(_in && _out)
                    {
                        // Both rays are inside the circle, so the probe looks for enemies, stage
                        // or parts along the same ray; a stage hit does nothing here.
                        if (Physics.Raycast(newPoint, normDir, out info, Mathf.Abs(h / normDir.y), LayerMask.GetMask("Enemy", "Stage", "EnemyPart", "Part")))
                        {
                            if (info.transform.gameObject.layer == enemyLayer || info.transform.gameObject.layer == partLayer)
                            {
                                Hit(info.transform, info.point, info.normal);
                                break;
                            }
                            else if (partFlag == false && info.transform.gameObject.layer == enemyPartLayer)
                            {
                                // An EnemyPart is passed on once per Move through partFlag and
                                // ends the sweep here, unlike the later check, which keeps
                                // sampling.
                                HitPart(info.transform, info.point, p);
                                partFlag = true;
                                break;
                            }
                        }
                        else
                        {
                            Debug.DrawLine(newPoint, newPoint + normDir * Mathf.Abs(h / normDir.y), Color.white);
                        }
                    }
                }
            }
            // Runs for every sample that did not break above, shield or not. Enemy and Part end
            // the sweep, while an EnemyPart is handled once and the samples continue.
            if(Physics.Raycast(newPoint, normDir, out info, Mathf.Abs(h / normDir.y),
                LayerMask.GetMask("Enemy", "EnemyPart", "Part")
            ))
            {
                Debug.DrawLine(newPoint, info.point, info.transform.gameObject.layer == enemyLayer ? Color.red : Color.gray);
                if (info.transform.gameObject.layer == LayerMask.NameToLayer("Enemy") || info.transform.gameObject.layer == LayerMask.NameToLayer("Part"))
                {
                    Hit(info.transform, info.point, info.normal);
                    break;
                }
                else if (partFlag == false && info.transform.gameObject.layer == enemyPartLayer)
                {
                    HitPart(info.transform, info.point, p);
                    partFlag = true;
                }
            }
            else
            {
                Debug.DrawLine(newPoint, newPoint + normDir * Mathf.Abs(h / normDir.y), Color.white);
            }
        }

        // distance holds the last sampled value, so the shot moves only as far as the sweep
        // reached.
        var tempLocalPos = transform.localPosition + moveDir * distance;
        var targetPos = transform.parent.localToWorldMatrix.MultiplyPoint(tempLocalPos);
        Vector3 ShotRayDir = targetPos - transform.position;
        float dis = ShotRayDir.magnitude;
        // A stage surface between the old and new positions stops the move, and Hit places the
        // shot on the contact point instead.
        if (Physics.Raycast(transform.position, ShotRayDir.normalized, out info, dis, stageLayerMask))
        {
            Hit(info.transform, info.point, info.normal);
        }
        else
        {
            transform.localPosition = tempLocalPos;
            // Rotation is rebuilt from Angle on every move that is not blocked.
            transform.localRotation = Quaternion.Euler(50, Angle * 1.25f, 0);
        }
    }

    public void OnRenderObject()
    {
        // The line runs from the launch point to the shot's current position, redrawn each render.
        lineRenderer.positionCount = 2;
        lineRenderer.SetPosition(1, transform.position);
        // Alpha is time / LifeTime: time 0.5 with LifeTime 2 gives alpha 0.25.
        color.a = time / weapon.LifeTime;
        lineRenderer.material.SetColor("_TintColor", color);
    }

    public override void Disappear()
    {
        // Zeroing the timer makes the next Update destroy the shot, since any positive frame time
        // takes it below zero.
        time = 0;
    }
}
