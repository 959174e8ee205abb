/*
 * Shootable target driven by its timeline. EmitObjects runs the base emission first, then fires
 * IsClose when a TargetTimeLineObject starts and IsOpen when it ends within the window. Damage
 * takes effect only while IsBreak is true; OnEnable sets IsBreak, and OnBreak and OnNoBreak toggle
 * it. The killing hit scores, hides the object, may spawn debris and plays a sound.
 */
using UnityEngine;

public class TargetObject : FlyingObject
{
    // 壊れる状態
    private bool IsBreak;

    [SerializeField]
    private Animator anim;


    protected override void Init()
    {
        base.Init();
        anim.Play("default");
    }



    protected int animatorIdIsClose;
    protected int animatorIdIsOpen;

    void OnEnable()
    {
        IsBreak = true;
    }

    public override void Awake()
    {
        base.Awake();
    }

    protected override void InitAnimator()
    {
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();

            animatorIdIsClose = Animator.StringToHash("IsClose");
            animatorIdIsOpen = Animator.StringToHash("IsOpen");
        }
    }




    public override int EmitObjects(ShootingEngine.TimeLineBaseObject tloBase, int fromTime, int toTime)
    {

        var tlo = tloBase as ShootingEngine.TimeLineObject;
        if (tlo == null)
            return toTime;

        // The window end returned by the base replaces toTime, both for the checks below and as
        // the return value.
        toTime   = base.EmitObjects(tloBase, fromTime, toTime);
        int lFromTime = fromTime - tlo.StartTime;
        int lToTime   = toTime - tlo.StartTime;

        ShootingEngine.TimeObject pto = null;
        for (int i = 0; i < tlo.Points.Count; i++ )
        {
            pto = tlo.Points[i];

            if (pto is TargetTimeLineObject)
            {   
                var ttlo = (TargetTimeLineObject)pto;

                // Both ends of the window are inclusive and in local time.
                if (ttlo.StartTime + ttlo.TimeLength >= lFromTime && ttlo.StartTime + ttlo.TimeLength <= lToTime)
                {
                    anim.SetTrigger("IsOpen");
                }
                if(ttlo.StartTime >= lFromTime && ttlo.StartTime <= lToTime)
                {
                    anim.SetTrigger("IsClose");
                }

            }
            
        }
        return toTime;
    }

    public override void Damage(WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f)
    {
        // While the target is unbreakable or already dead, a hit does nothing, not even
        // status.Hit.
        if (!IsBreak || IsDead)
        {
            return;
        }

        armor -= weapon.AP;

        // IsDead is read again after armor drops, so the kill branch runs on the hit that ends the
        // target, and the guard above blocks any later hits.
        if (IsDead)
        {
            Debug.LogFormat("KILL {0}", currentTimeLineObject);
            status.Kill((Score * weapon.ScoreWeight + 50) / 100, this.name);
            gameObject.SetActive(false);
            if (enemyInfo.Destroy && PartsManager != null)
            {
                PartsManager.CreateParts(transform.position, transform.rotation, transform.localScale, -normal * weapon.AP * forceMultiplier, enemyInfo.Material, 1f, 0f);
            }

            // 敵撃破の音声再生
            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundManager.SEID.TARGET_DESTROY, null);
        }

        status.Hit();
    }
    /// <summary>
    /// Left empty, so this target's animator is driven only by the triggers in EmitObjects.
    /// </summary>
    protected override void UpdateAnimator(ShootingEngine.TimeLineObject tlo, int localTime, ref Vector3 position, ref Quaternion rotation)
    {
    }

    public void OnBreak()
    {
        IsBreak = true;
    }

    public void OnNoBreak()
    {
        IsBreak = false;
    }
}
