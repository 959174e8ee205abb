/*
 * Moves a ring along a timeline path and detects the player passing through it. During play an
 * interpolation point steers the ring toward the pose just after that point. Otherwise repeat
 * points remap the time, and the path is sampled on the stage surface by downward raycasts.
 * Samples are cached with cumulative length, so the ring advances evenly along the ground.
 * UpdateObject applies the pose and runs PlaneHit until the first hit. EmitObjects fails the quest
 * if the timeline ends without one.
 */
using DG.Tweening;
using ShootingEngine;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class RingObject : MoveObject
{
    const float moveSpeed = 5.0f;
    const int nextPositionFrames = 10;

    /// <summary>
    /// Together with cachedEndTime, these identify the timeline object, edit count and segment that
    /// the cached samples belong to.
    /// </summary>
    int tloHash = 0;
    int modifiedNo = 0;
    /// <summary>
    /// Negative means no cached path yet and forces a rebuild.
    /// </summary>
    float groundPathLength = -1.0f;
    int cachedEndTime = 0;

    /// <summary>
    /// Per-frame ground positions, surface normals and cumulative distances for the cached segment.
    /// Index 0 is the frame the stay ends.
    /// </summary>
    Vector3[] pList;
    Vector3[] normalList;
    float[] lengthList;

    /// <summary>
    /// Peak that the emission red channel is tweened to on a hit.
    /// </summary>
    int toEmissionColor = 5;

    Material material;
    bool isHit;
    bool Hitted;
    /// <summary>
    /// Written by the DOTween callbacks and pushed to the material each update after a hit, which
    /// is what makes the tween visible.
    /// </summary>
    Color color = Color.black;
    /// <summary>
    /// Player position recorded on an approach near the ring; Vector3.zero means none yet and
    /// blocks a hit.
    /// </summary>
    Vector3 beforePos;

    protected virtual int WalkAnimationSpeed
    {
        get { return 20; }
    }

    /// <summary>
    /// Offset along the ground normal at which path points sit; subclasses may override it.
    /// </summary>
    protected virtual float GroundLevel
    {
        get { return 0; }
    }

    public override void GetPositionAndRotation(TimeLineObject tlo, int time, IFieldMatrix fieldMtx, out Vector3 position, out Quaternion rotation)
    {
        // Point times are relative to the object's start, while time is absolute.
        var localTime = time - tlo.StartTime;

        if (Application.isPlaying)
        {
            //Playerの再生（InterpObjectも再生）
            var point = tlo.GetPointAtTime(localTime);
            // Inside an interpolation point the ring chases a target pose. The target comes from a
            // recursive call at the first frame after that point ends.
            if (point is InterpObject)
            {
                var interp = (InterpObject)point;
                var remainTime = interp.EndTime - localTime;

                Vector3 targetPosition = Vector3.zero;
                Quaternion targetRotation = Quaternion.identity;
                GetPositionAndRotation(
                    tlo,
                    tlo.StartTime + interp.EndTime + 1,
                    fieldMtx,
                    out targetPosition,
                    out targetRotation
                    );

                // 現在地から目標地点まで近づいて行く
                if (remainTime == 0)
                {
                    position = targetPosition;
                }
                else
                {
                    // Covering 1/remainTime of the gap each frame lands on the target at the end.
                    // With 4 frames left the ring moves a quarter, then a third, a half, and the
                    // rest.
                    position = Vector3.Lerp(
                        transform.position,
                        targetPosition,
                        1f / remainTime
                        );
                }

                var step = position - transform.position;
                // Faces along this frame's step, using the target's up. LookRotation needs a
                // nonzero vector, so without movement the target rotation is used.
                rotation = step != Vector3.zero
                    ? Quaternion.LookRotation(step, targetRotation * Vector3.up)
                    : targetRotation;
                return;
            }
        }
        //repeat対応
        var to = tlo.GetPointAtTime(localTime);
        if (to is RepeatObject)
        {
            var ro = (RepeatObject)to;
            localTime = ro.GetRepeadtLocalTime(localTime);
        }


        //Plyaerを操作時の軌跡表示
        if (!Application.isPlaying)
        {
            //モデルかタグ番号のいずれかが替わっていたら座標をモデルでリセットする
            if (tlo.ModifiedNo != modifiedNo || tlo.GetHashCode() != tloHash)
            {
                // In the editor, a changed edit count or a different timeline object clears the
                // cache, so the preview path is resampled.
                pList = null;
                normalList = null;
                lengthList = null;
                groundPathLength = -1.0f;
                tloHash = 0;
            }
        }


        // Only the first stay point containing the time is taken.
        StayPointObject currentPoint = null;
        foreach (var p in tlo.Points)
        {
            if (currentPoint == null && p is StayPointObject && localTime >= p.StartTime && localTime <= p.EndTime)
            {
                currentPoint = (StayPointObject)p;
            }
        }
        // A stay samples from one frame before its start to one after its end; otherwise five
        // frames either side of the time are used.
        if (currentPoint != null)
        {
            //停止中は回転しない
            GetPositionAtTime(tlo, currentPoint.StartTime - 1, currentPoint.EndTime + 1, fieldMtx, out position, out rotation, true);
        }
        else
        {
            //近傍5点間から回転を計算
            GetPositionAtTime(tlo, localTime - 5, localTime + 5, fieldMtx, out position, out rotation, true);
        }
    }

    /// <summary>
    /// Returns a ground position, with up set to the surface normal and rotation to the facing.
    /// Timelines that are not RangerTimeLineObject, or that have no position points, get the origin
    /// with identity rotation.
    /// </summary>
    Vector3 GetPositionAtTime(TimeLineObject tlo, int localTime, IFieldMatrix fieldMtx, out Vector3 up, out Quaternion rotation)
    {
        var rangerTlo = tlo as RangerTimeLineObject;
        var points = tlo.GetPositionObjects();
        if (points.Length == 0 || rangerTlo == null)
        {
            up = Vector3.up;
            rotation = Quaternion.identity;
            return Vector3.zero;
        }

        //ポイント間の経路情報を取得する
        int prevIndex, nextIndex;
        tlo.GetNearstPoints(points, localTime, out prevIndex, out nextIndex, false);

        if (prevIndex == -1 || nextIndex == -1)
        {
            //上下の座標が存在しない
            rotation = Quaternion.identity;
            // Without both neighbours, the interpolated pose is simply dropped onto the ground and
            // rotation stays identity.
            return GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);
        }

        // A point's EndTime is when its stay ends and travel to the next point begins.
        var endTime = points[prevIndex].EndTime;
        if (localTime <= endTime)
        {
            //stay中
            var pos = GetPositionOnGround(tlo.InterpPosition(localTime, fieldMtx), tlo.InterpRotation(localTime, fieldMtx), out up);
            // While staying, the ring faces toward the next point, or uses the point's Euler
            // rotation if both points share a position.
            if (points[nextIndex].Position != points[prevIndex].Position)
            {
                rotation = Quaternion.LookRotation(points[nextIndex].Position - points[prevIndex].Position, up);
            }
            else
            {
                rotation = Quaternion.Euler(points[prevIndex].Rotation);
            }
            return pos;
        }

        //経路座標
        var timeLength = points[nextIndex].StartTime - endTime;

        // Travel from endTime to the next start spans timeLength frames, sampled once per frame.
        // The cache is rebuilt when the edit count, end time or sample count changes, or when it
        // is empty. For example, endTime 100 and next start 130 give 31 samples.
        if (modifiedNo != tlo.ModifiedNo || groundPathLength < 0.0f || pList.Length != timeLength + 1 || cachedEndTime != endTime)
        {
            tloHash = tlo.GetHashCode();
            modifiedNo = tlo.ModifiedNo;
            cachedEndTime = endTime;
            pList = new Vector3[timeLength + 1];
            normalList = new Vector3[timeLength + 1];
            lengthList = new float[timeLength + 1];
            groundPathLength = 0.0f;
            for (int i = 0; i <= timeLength; i++)
            {
                pList[i] = GetPositionOnGround(tlo.InterpPosition(i + endTime, fieldMtx), tlo.InterpRotation(i + endTime, fieldMtx), out normalList[i]);
                if (i != 0)
                {
                    groundPathLength += Vector3.Distance(pList[i], pList[i - 1]);
                    lengthList[i] = groundPathLength;
                }
            }
        }

        // Distance covered so far grows in proportion to elapsed time; halfway through the segment
        // it is half of lengthList[timeLength - 1].
        var posLength = lengthList[timeLength - 1] * (localTime - endTime) / timeLength;

        // Scans forward and steps back at the first larger entry, so lengthList[n] <= posLength.
        // If none is larger, n ends at timeLength - 1.
        int n = 0;
        for (; n < timeLength - 1; n++)
        {
            if (posLength < lengthList[n])
            {
                n--;
                break;
            }
        }

        //変化
        var rate = 0.0f;
        // Fraction between samples n and n + 1. Lengths 2 and 4 with posLength 3 give 0.5. Equal
        // lengths leave it 0, avoiding a division by zero.
        if (lengthList[n + 1] != lengthList[n])
        {
            rate = (posLength - lengthList[n]) / (lengthList[n + 1] - lengthList[n]);
        }
        // The up vector blends the two normals by the same fraction.
        up = Vector3.Lerp(normalList[n], normalList[n + 1], rate).normalized;

        // Between distinct points the ring faces from previous to next, unless useRotation selects
        // the next point's Euler rotation.
        if (points[nextIndex].Position != points[prevIndex].Position)
        {
            if (!rangerTlo.useRotation)
            {
                rotation = Quaternion.LookRotation(points[nextIndex].Position - points[prevIndex].Position, up);
            }
            else
            {
                rotation = Quaternion.Euler(points[nextIndex].Rotation);
            }
        }
        else
        {
            rotation = Quaternion.Euler(points[nextIndex].Rotation);
        }

        return Vector3.Lerp(pList[n], pList[n + 1], rate);
    }

    /// <summary>
    /// Casts along the rotation's down direction up to 10000 units against stage layers. A hit
    /// returns the hit point raised by GroundLevel along its normal; a miss returns the input
    /// position with an upward normal.
    /// </summary>
    Vector3 GetPositionOnGround(Vector3 position, Vector3 rotation, out Vector3 normal)
    {
        //からだの上方向が垂直と仮定して地平上の座標を返す
        Quaternion r = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
        var down = r * Vector3.down;
        RaycastHit hitInfo;

        if (Raycast(position, down, out hitInfo, 10000.0f, CollisionUtil.StageMask))
        {
            normal = hitInfo.normal;
            return hitInfo.point + hitInfo.normal * GroundLevel;
        }
        else
        {
            normal = Vector3.up;
            return position;
        }
    }

    bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        return Physics.Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
    }

    public override void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx)
    {
        var tlo = tloBase as TimeLineObject;
        if (tlo == null)
        {
            return;
        }
        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;

        GetPositionAndRotation(tlo, time, fieldMtx, out position, out rotation);
        // A NaN or exactly zero position counts as no result, leaving the transform unchanged.
        if (!float.IsNaN(position.x) && position != Vector3.zero)
        {
            transform.position = position;
            transform.rotation = rotation;
        } 

        // After a hit only the emission colour is updated; until then every update tests for a
        // pass.
        if (Hitted)
        {
            material.SetColor("_EmissionColor", color);
        }
        else
        {
            PlaneHit();
        }
    }

    public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime)
    {
        var tlo = tloBase as TimeLineObject;
        if (tlo == null)
        {
            return toTime;
        }
        // When the object's end time falls in this emit window and no hit occurred, the quest is
        // set to failed.
        if (tlo.EndTime >= fromTime && tlo.EndTime <= toTime)
        {
            if (!Hitted)
            {
                QuestGameStatus questGameStatus = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
                questGameStatus.ChageGameStatus(QuestStates.QuestFailed, 0);
            }
        }
        return toTime;
    }

    public override void Awake()
    {
        Hitted = false;
    }

    void Start()
    {
        Hitted = false;
    }

    void OnEnable()
    {
        GetComponentInChildren<MeshRenderer>().enabled = true;
        beforePos = Vector3.zero;
        Hitted = false;
        transform.localScale = Vector3.one;
        // The emission animated on a hit belongs to the second material of the first child
        // renderer.
        material = GetComponentInChildren<Renderer>().materials[1];
        color = Color.black;
        material.SetColor("_EmissionColor", color);
    }

    void Disable()
    {
        Hitted = false;
    }

    //輪っか：指定方向の無限平面上で当たり判定をとる
    protected void PlaneHit()
    {
        if (Hitted)
        {
            return;
        }

        float enter = 0;
        GameObject Player = GameObject.FindGameObjectWithTag("Player");
        // Planes through the ring centre face forward and backward; HitPlanes[i] pairs with
        // Playerray[i].
        Plane[] HitPlanes = new Plane[]
        {
            new Plane(transform.forward, transform.position),
            new Plane(-transform.forward, transform.position),
        };

        // Rays start at the player and run along, then against, the forward axis of the field
        // camera object found by path.
        Ray[] Playerray = new Ray[]
        {
            new Ray(Player.transform.position, UiUtil.Find("MissionCommon:EnemyTimeManager/Camera/Field").transform.forward),
            new Ray(Player.transform.position, -UiUtil.Find("MissionCommon:EnemyTimeManager/Camera/Field").transform.forward)
        };

        if (Application.isPlaying)
        {
            for (int i = 0; i < Playerray.Length; i++)
            {
                // Records an approach when the ray meets the plane within 1.6 units of the centre
                // and the player is at most 1 unit in front of that plane.
                if (HitPlanes[i].Raycast(Playerray[i], out enter) && Vector3.Distance(transform.position, Playerray[i].GetPoint(enter)) <= 1.6f &&
                    //tをあてて座標を確定したあとの内外判定
                    Mathf.Sign(HitPlanes[i].GetDistanceToPoint(Player.transform.position)) == 1
                    && HitPlanes[i].GetDistanceToPoint(Player.transform.position) <= 1f && HitPlanes[i].GetDistanceToPoint(Player.transform.position) > 0)
                {
                    beforePos = Player.transform.position;
                }
                else if (HitPlanes[i].Raycast(Playerray[i], out enter) && Vector3.Distance(transform.position, Playerray[i].GetPoint(enter)) <= 1.6f &&
                //tをあてて座標を確定したあとの内外判定
                Mathf.Sign(HitPlanes[i].GetDistanceToPoint(Player.transform.position)) == -1
                && HitPlanes[i].GetDistanceToPoint(Player.transform.position) <= 1f && HitPlanes[i].GetDistanceToPoint(Player.transform.position) > 0)
                {
                    beforePos = Player.transform.position;
                }


                // A hit also needs the ray point within 1.6 units; without a recorded approach the
                // method returns.
                if (Vector3.Distance(transform.position, Playerray[i].GetPoint(enter)) <= 1.6f && Hitted == false)
                {
                    if (beforePos == Vector3.zero)
                    {
                        return;
                    }
                    SingletonMonoBehaviour<SoundManager>.Instance.Play(50001, null, 1f);
                    Hitted = true;
                    material.EnableKeyword("_EMISSION");
                    // Red emission rises to toEmissionColor over 0.5 s, then settles to 1 over
                    // another 0.5 s.
                    DOTween.To(() => color.r, (g) => color.r = g, toEmissionColor, 0.5f)
                        .OnComplete(() =>
                        {
                            DOTween.To(() => color.r, (g) => color.r = g, 1f, 0.5f);
                        });

                    // The quest gets a count message carrying this object's name, and every
                    // IGetItemEvent receiver is notified.
                    QuestGameStatus questGameStatus = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
                    questGameStatus.SendGameStateTaskMessage(CountQuestTaskMessages.AddCount, name);
                    questGameStatus.Execute<IGetItemEvent>((recieveTarget, y) =>
                    {
                        recieveTarget.OnGetItem(ItemTypes.None, Vector3.zero, 0);
                    });
                    beforePos = Vector3.zero;
                }
            }
        }
    }
}
