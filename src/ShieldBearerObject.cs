/*
 * Extends the giant ant enemy with a shield whose scale follows the animator state, and with
 * timeline-driven repeats and rotation triggers. UpdateObject runs the base update. Then, while
 * playing, it scales the shield one step per frame toward its maximum in one named animation state
 * and back toward its default in another. EmitObjects either shifts the emission window to match a
 * RepeatObject's repeat time or fires animator triggers for ShieldBearerRotationObject points. It
 * then passes the window to OnEmitObjects and to the base.
 */
using UnityEngine;
using ShootingEngine;

public class ShieldBearerObject : GiantAntObject {
    [SerializeField]
    private GameObject shield;
    public float scaleTime;
    [SerializeField]
    private int shieldId;
    private float startTime;
    private float journeyLength;

    /// <summary>
    /// Only the y components of these sizes are compared. Scaling is uniform, so all three axes
    /// move together.
    /// </summary>
    private Vector3 MaxShieldSize = new Vector3(0.6f,0.6f, 0.6f);
    private Vector3 defaultShieldSize = new Vector3(0.35f, 0.35f, 0.35f);

    public GameObject Shield {
        get { return shield; }
    }
    public int ShieldId {
        get { return shieldId; }
    }

    public override void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx) {
        if (!IsActive) return;
        var tlo = tloBase as ShieldBearerTimeLineObject;
        base.UpdateObject(tlo, time, fieldMtx);

        if (Application.isPlaying) {
            if (animator == null) {
                return;
            }
            var state = animator.GetCurrentAnimatorStateInfo(0);
            if ( state.fullPathHash == Animator.StringToHash("Base Layer.ENA014_006")) {
                // The step is 0.01 per second times scaleTime. The limit is checked before the
                // step, so the scale can pass the limit by one step.
                if (shield.transform.localScale.y <= MaxShieldSize.y) {
                    shield.transform.localScale += new Vector3(0.01f, 0.01f, 0.01f) * (Time.deltaTime * scaleTime);
                }
            } else if (state.fullPathHash == Animator.StringToHash("Base Layer.ENA014_007")) {
                if (shield.transform.localScale.y >= defaultShieldSize.y) {
                    shield.transform.localScale -= new Vector3(0.01f, 0.01f, 0.01f) * (Time.deltaTime * scaleTime);
                }
            }
        }
    }

    public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime) {
        var tlo = tloBase as ShieldBearerTimeLineObject;
        if (tlo == null) {
            return toTime;
        }
        // A dead shield bearer skips repeat and rotation handling and only runs the base emission.
        if (IsDead) return base.EmitObjects(tlo, fromTime, toTime);

        foreach (var point in tlo.Points) {
            if (point is RepeatObject) {
                var repeat = (RepeatObject)point;
                var offsetFrom = fromTime - tlo.StartTime;
                var offsetTo = toTime - tlo.StartTime;
                // A repeat applies if either end of the window, measured from the timeline start,
                // lies inside the repeat span. The window is then shifted by the gap between the
                // repeat's local time and the real offset and emitted. The method returns at once,
                // so points after this one are not checked.
                if ((offsetFrom >= repeat.StartTime && offsetFrom <= repeat.EndTime)
                    || (offsetTo >= repeat.StartTime && offsetTo <= repeat.EndTime)) {
                    //リピートのタイミングの場合
                    //リピートのタイミングに合わせてシフトさせる
                    var t = repeat.GetRepeadtLocalTime(offsetFrom) - offsetFrom;

                    var ft = fromTime + t;
                    var tt = toTime + t;
                    OnEmitObjects(tlo, ft, tt);
                    base.EmitObjects(tlo, ft, tt);
                    return toTime;
                }
            } else if (point is ShieldBearerRotationObject) {
                //各パーツの回転アニメーション判定
                var rotatePoint = (ShieldBearerRotationObject)point;
                //回転開始イベント
                var rotateTime = tlo.StartTime + point.StartTime + point.EmitTime;
                if (rotateTime >= fromTime && rotateTime <= toTime) {
                    animator.SetTrigger(rotatePoint.RotationAnimName);
                }

            }
        }
        OnEmitObjects(tlo, fromTime, toTime);
        int ret = base.EmitObjects(tlo, fromTime, toTime);

        return ret;
    }

    private void OnEnable() {
        // Enabling the object restores an opaque white shield and shows it again.
        shield.GetComponent<UnityEngine.Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
        shield.SetActive(true);
    }

    public override void Awake() {
        base.Awake();
        if (this.gameObject.activeSelf) {
            // The idle animation is started only when the object itself is active.
            GetComponent<Animator>().Play("Idol");
        }

        shield.transform.localScale = defaultShieldSize;
    }



}
