/*
 * Draws an enemy laser as a line from the shot point, projected onto the plane through the player
 * normal to the player's parent up axis, to the beam head. Update runs a fade countdown, or starts
 * one when the shot point is deactivated, the beam is hit or both ends leave view; otherwise it
 * moves the head and tests the line against the player.
 */
using UnityEngine;
using ShootingEngine;

public class HectorLaserBeam : EnemyLaserBeam
{
    /// <summary>
    /// World point where the camera ray through the shot point meets the player plane; the line's
    /// start.
    /// </summary>
    private Vector3 localShotPos;

    /// <summary>
    /// Clears the owning HectorObject's isShot flag, then hands the beam back to the manager's
    /// pool.
    /// </summary>
    protected override void DestroyBullet()
    {
        if (shotPoint.GetComponentInParent<HectorObject>() != null)
            shotPoint.GetComponentInParent<HectorObject>().isShot = false;
        GetComponentInParent<HectorLaserBeamManager>().DestroyBullet(this);
    }

    protected override void Update()
    {
        var positions = new Vector3[2];

        Plane plane = new Plane(player.transform.parent.up, player.transform.position);
        Ray ray = new Ray();
        ray.origin = Camera.main.transform.position;
        ray.direction = (shotPoint.position - ray.origin).normalized;
        float enter;
        plane.Raycast(ray, out enter);

        localShotPos = ray.GetPoint(enter);


        // A nonzero destroyTime marks the fade phase: alpha is destroyTime / totalDestoryTime,
        // e.g. 0.25 left of 0.5 gives alpha 0.5; the beam is destroyed once it drops below 0.
        if (destroyTime != 0f)
        {
            destroyTime -= Time.deltaTime;
            if (destroyTime < 0f)
            {
                DestroyBullet();
            }
            else
            {
                Move(Time.deltaTime);
                lineRenderer.GetPositions(positions);

                positions[0] = localShotPos;
                positions[1] = transform.position;
                lineRenderer.SetPositions(positions);
                lineRenderer.material.color = new Color(1f, 1f, 1f, destroyTime / totalDestoryTime);
            }
            return;
        }

        if(shotPoint != null && shotPoint.gameObject.activeInHierarchy == false)
        {
            destroyTime = totalDestoryTime = fadeoutTime;
            if (time < startDelay)
                time = startDelay;
            return;
        }

        Move(Time.deltaTime);

        positions[0] = localShotPos;
        positions[1] = transform.position;
        var dir = positions[1] - positions[0];
        RaycastHit hitInfo;
        // Checks the drawn segment, start to head, against player colliders.
        if(Physics.Raycast(positions[0], dir.normalized, out hitInfo, dir.magnitude, CollisionUtil.PlayerMask))
        {
            Hit(hitInfo.collider.transform, hitInfo.point, hitInfo.normal);
        }

        lineRenderer.positionCount = 2;
        lineRenderer.SetPositions(positions);

        time += Time.deltaTime;

        if ((MiscUtil.IsOutOfView(localShotPos, fadeoutTime) &&
            MiscUtil.IsOutOfView(transform.position, fadeoutTime)) || hit)
        {
            // A hit fades over 0.5 seconds; leaving view fades over fadeoutTime.
            destroyTime = totalDestoryTime = hit ? 0.5f : fadeoutTime;
            return;
        }
    }

    public override void Move(float deltaTime, float maxVelocity = 0)
    {
        Velocity += Acceleration * deltaTime;

        // maxVelocity 0 means no cap.
        if (maxVelocity != 0)
        {
            Velocity = Mathf.Min(Velocity, maxVelocity);
        }

        float moveValue = Velocity * deltaTime;

        Vector3 nextPosition = Vector3.zero;

        if (shotPoint != null)
        {
            Vector3 rayShotPos = Vector3.zero;

            Plane plane = new Plane(player.transform.parent.up, player.transform.position);
            Ray ray = new Ray();
            ray.origin = Camera.main.transform.position;
            ray.direction = (shotPoint.position - ray.origin).normalized;

            float enter;
            if (plane.Raycast(ray, out enter))
                rayShotPos = transform.parent.worldToLocalMatrix.MultiplyPoint(ray.GetPoint(enter));

            var aimChara = UiUtil.Find("MissionCommon:AimPoint");
            ray = new Ray();
            ray.origin = Camera.main.transform.position;
            ray.direction = (aimChara.transform.position - ray.origin).normalized;
            plane.Raycast(ray, out enter);

            Debug.DrawLine(ray.origin, localShotPos, Color.blue);
            Debug.DrawLine(ray.origin, ray.GetPoint(enter), Color.green);

            // Aim runs from the projected shot point to the projected AimPoint, converted to an
            // angle in the parent's XZ plane and rebuilt as a unit vector.
            var aimPoint = (ray.GetPoint(enter) - localShotPos).normalized;
            var sub = transform.parent.worldToLocalMatrix.MultiplyVector(aimPoint);
            var aimAngle = MathUtil.Get2DAngle(sub.x, sub.z);
            var value = new Vector3(Mathf.Sin(aimAngle * Mathf.Deg2Rad), 0, Mathf.Cos(aimAngle * Mathf.Deg2Rad));

            // The head is startPosition minus value times time times Velocity, using the start
            // from the previous call; e.g. time 2 and Velocity 3 place it 6 units back along
            // value. The tail stays on the shot point until startDelay, then trails it by (time -
            // startDelay) times Velocity.
            nextPosition = startPosition - value * time * Velocity;
            if (time > startDelay)
            {
                startPosition = rayShotPos - value * (time - startDelay) * Velocity;
            }
            else
            {
                startPosition = rayShotPos;
            }
        }
        else
        {
            // Without a shot point the head moves straight along moveDir, and the tail follows
            // after startDelay.
            nextPosition = transform.localPosition + moveDir * moveValue;
            if (time > startDelay)
            {
                startPosition = startPosition + moveDir * moveValue;
            }
        }

        worldStartPosition = transform.parent.localToWorldMatrix.MultiplyPoint(startPosition);

        RaycastHit hit;
        Vector3 dir = transform.parent.localToWorldMatrix.MultiplyPoint(nextPosition) - worldStartPosition;
        float distance = dir.magnitude;

        // The path from tail to new head is cast against the stage; on a hit the head keeps its
        // old position.
        if (Physics.Raycast(worldStartPosition, dir.normalized, out hit, distance, stageLayerMask))
        {
            Hit(hit.transform, hit.point, hit.normal);
        }
        else
        {
            transform.localPosition = nextPosition;
        }
    }
}
