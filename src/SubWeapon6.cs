/*
 * Drives a shot that orbits the player and damages enemies, parts and shields it passes over.
 * WeaponInfo sets scale, speed, damage and a lifetime taken from Interval. Update sweeps for hits,
 * orbits and counts down, and hands the shot back to SubWeapon6Manager when time runs out. For
 * weapon ID 7002, a coroutine also fires another weapon record through the manager's bulletManager
 * at a fixed period. Shield rim tests compare the camera ray through last frame's position with
 * the ray through the current sample.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SubWeapon6 : ShotBase
{
    /// <summary>
    /// Remaining life in seconds; WeaponInfo sets it from Interval and Update counts it down.
    /// </summary>
    public float time = 10.0f;

    const float fadeoutTime = 0.25f;

    private float destroyTime;

    private float waveFrequency;
    private float waveSize;
    private float refrection;

    private WeaponMasterRecord weapon;
    public float angleUp = 5;

    private Vector3 targetPos;
    /// <summary>
    /// Position before the last orbit step; Vector3.zero means there is no previous frame, which
    /// turns off the shield rim test.
    /// </summary>
    private Vector3 oldPos = Vector3.zero;

    public WeaponMasterRecord WeaponInfo
    {
        set
        {
            var scale = value.Scale;
            transform.localScale = Vector3.one * scale;
            this.Velocity = value.Speed;
            this.Damage = value.AP;
            this.weapon = value;
            // Lifetime comes from Interval, so Update's equality check matches exactly on the
            // first frame.
            time = value.Interval;
        }
    }
    protected override string TargetLayerName
    {
        get
        {
            return "Enemy";
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        // time equals Interval only before its first decrement, so the emitter starts once per
        // launch for this weapon ID.
        if (time == weapon.Interval && weapon.ID == 7002)
        {
            shotCoroutine = StartCoroutine(EmitShot());
        }
        Move(Time.deltaTime);
        // Checked before the decrement, so the shot is destroyed on the frame after time drops
        // below zero.
        if (time < 0.0f)
        {
            Debug.LogWarning("Destroy");
            time = 10;
            DestroyBullet();
            // The emitter loop never ends on its own, so it is stopped here along with the shot.
            if (shotCoroutine != null) { StopCoroutine(shotCoroutine); shotCoroutine = null; }
            return;
        }
        time -= Time.deltaTime;
    }

    [SerializeField]
    private ParticleSystem ps;

    [SerializeField]
    private Transform trans;

    Vector3 pos;

    private bool IsShot;

    private Coroutine shotCoroutine;

    /// <summary>
    /// IsShot pauses the emitter while the component is disabled and resumes it when enabled.
    /// </summary>
    private void OnEnable()
    {
        IsShot = true;
    }

    private void OnDisable()
    {
        IsShot = false;
    }

    IEnumerator EmitShot()
    {
        IsShot = true;
        // Uses master weapon record 12001 for the sub-shots. Its Interval sets the firing period,
        // and inside this loop it shadows the field weapon.
        GameStatus status = GetComponentInParent<SubWeapon6Manager>().player.Status;
        WeaponMasterRecord weapon = status.MasterData.WeaponMaster[12001];


        while (true)
        {
            // While paused, the loop waits one frame at a time instead of firing.
            if (IsShot)
            {
                GetComponentInParent<SubWeapon6Manager>().bulletManager.EmitShot(transform.position, 0f, weapon);
                yield return new WaitForSeconds(weapon.Interval);
            }
            else
            {
                yield return null;
            }

        }
    }
    public override void Move(float deltaTime, float maxVelocity = 0.0f)
    {
        // Top, bottom and height of trans in local units; probes run h*100 along each camera ray.
        float upper = trans.localScale.y * 0.5f + trans.localPosition.y;
        float lower = trans.localScale.y * -0.5f + trans.localPosition.y;
        float h = upper - lower;

        float distance = 0;
        Velocity += Acceleration * deltaTime;
        if (maxVelocity != 0.0f)
            Velocity = Mathf.Min(Velocity, maxVelocity);
        Vector3 pos = transform.parent.localToWorldMatrix.MultiplyVector(moveDir);

        if (oldPos != Vector3.zero)
        {
            Vector3 normDir = (oldPos - Camera.main.transform.position).normalized;
            Debug.DrawLine(oldPos, oldPos + normDir * Mathf.Abs(h*100 / normDir.y), Color.magenta);
        }
        RaycastHit info;
        bool partFlag = false;
        // Samples at 1-unit steps plus the exact end, such as 0, 1, 2 and 2.5 for
        // Velocity*deltaTime = 2.5. They only test for hits: the position itself changes only
        // through RotateAround below.
        for (float step = 0; step < Velocity * deltaTime + 1; ++step)
        {
            distance = Mathf.Min(Velocity * deltaTime, step);
            Vector3 point = transform.position + pos * distance;

            Vector3 normDir = (point - Camera.main.transform.position).normalized;
            // Slides the sample along the camera ray by the gap between the top of trans and the
            // shot's local height.
            Vector3 newPoint = point + (upper-transform.localPosition.y) * normDir / normDir.y;

            Debug.DrawLine(newPoint, newPoint + normDir * Mathf.Abs(h*100 / normDir.y), Color.white);
            if (Physics.Raycast(newPoint, normDir, out info, Mathf.Abs(h*100 / normDir.y), hitLayerMask))
            {
                Debug.DrawLine(newPoint, info.point, info.transform.gameObject.layer == enemyLayer ? Color.red : Color.gray);
                if (info.transform.gameObject.layer == shieldLayer)
                {
                    ShieldPlane sp = info.transform.GetComponentInParent<ShieldPlane>();
                    float planeR = sp.radius;

                    // The rim test needs last frame's position, so a shield met on the first frame
                    // is ignored.
                    if (oldPos != Vector3.zero)
                    {
                        Vector3 _oldCamDir = (oldPos - Camera.main.transform.position).normalized;
                        bool _in = sp.IsInsideCircle(new Ray(oldPos, _oldCamDir), planeR);
                        bool _out = sp.IsInsideCircle(new Ray(newPoint, normDir), planeR);
                        // Exactly one ray inside the circle means the shot crossed the shield's
                        // rim since last frame. The shield is hit at the crossing, and Hit then
                        // destroys the shot.
                        if ((!_in && _out) || (_in && !_out))
                        {
                            Hit(info.transform, sp.GetPoint(new Ray(newPoint, normDir)), info.normal);
                            break;
                        }
                        else if (_in && _out)
                        {
                            RaycastHit behind;
                            // With both rays inside, the shield is left out of the mask so the
                            // probe finds what lies beneath it.
                            if (Physics.Raycast(newPoint, normDir, out behind, Mathf.Abs(h * 100 / normDir.y), hitLayerMask & ~(1 << shieldLayer)))
                            {
                                if (behind.transform.gameObject.layer == enemyLayer)
                                {
                                    Hit(behind.transform, behind.point, behind.normal);
                                    break;
                                }
                                else if (behind.transform.gameObject.layer == partLayer)
                                {
                                    Hit(behind.transform, behind.point, behind.normal);
                                    break;
                                }
                                else if (partFlag == false && behind.transform.gameObject.layer == enemyPartLayer)
                                {
                                    // EnemyPart hits are passed on once per Move through partFlag,
                                    // and the sweep carries on.
                                    HitPart(behind.transform, behind.point, pos);
                                    partFlag = true;
                                }
                            }
                        }
                    }
                }
                if (info.transform.gameObject.layer == enemyLayer)
                {
                    Hit(info.transform, info.point, info.normal);
                    break;
                }
                else if (info.transform.gameObject.layer == partLayer)
                {
                    Hit(info.transform, info.point, info.normal);
                    break;
                }
                else if (partFlag == false && info.transform.gameObject.layer == enemyPartLayer)
                {
                    HitPart(info.transform, info.point, pos);
                    partFlag = true;
                }
            }
            else
            {
                Debug.DrawLine(newPoint, newPoint + normDir * Mathf.Abs(h*100 / normDir.y), Color.white);
            }
        }


        // Faces the player and stores the position for next frame's rim test. It then orbits the
        // player's position about trans.up at angleUp degrees per second.
        Transform ptrans = GetComponentInParent<Player>().transform;
        targetPos = ptrans.position;
        transform.LookAt(ptrans);
        oldPos = transform.position;
        transform.RotateAround(targetPos, trans.up, angleUp * Time.deltaTime);


    }

    protected override void DestroyBullet()
    {
        GetComponentInParent<SubWeapon6Manager>().DestroyBullet((SubWeapon6)this);
    }

    protected override void Hit(Transform target, Vector3 position, Vector3 normal)
    {
        // There is no hit flag here, so a target found on several frames is damaged on each of
        // them.
        if (target.gameObject.layer == EnemyLayer)
        {
            EnemyObject eo = target.GetComponentInParent<EnemyObject>() ?? target.GetComponent<EnemyObject>();
            if (eo != null)
            {
                eo.Damage(weapon, position, normal, 2.5f);
            }
        }
        else if (target.gameObject.layer == partLayer)
        {
            EnemyObject eo = target.GetComponentInParent<EnemyObject>() ?? target.GetComponent<EnemyObject>();
            HectorArmManager arm = target.GetComponentInParent<HectorArmManager>() ?? target.GetComponent<HectorArmManager>();
            if (arm != null)
            {
                arm.Damage(eo, weapon, position, normal, 2.5f);
            }
        }
        else if (target.gameObject.layer == shieldLayer)
        {
            // A shield both takes the hit and ends the shot at once.
            ShieldPlane shield = target.GetComponentInParent<ShieldPlane>() ?? target.GetComponent<ShieldPlane>();
            if (shield != null)
            {
                shield.Hit(position, normal);
                DestroyBullet();
            }
        }
    }

    public override void Disappear()
    {
        // Sets the remaining life to 10 seconds instead of ending the shot at once.
        time = 10;
    }
}
