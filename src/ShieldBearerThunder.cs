/*
 * Moves a laser-beam bullet along a widening spiral on the player's plane and draws it as a
 * two-point line from the projected shot point to the bullet. Each frame, Update projects the shot
 * point from the main camera onto the plane through the player. Then it does one of three things:
 * fades the line out while a destroy timer runs; starts that timer when the shot point's object is
 * inactive; or moves the bullet, raycasts the segment against the player mask, and starts the
 * timer on a hit or when both ends are off screen. ShieldBearerThunderManager owns the bullets and
 * takes them back in DestroyBullet.
 */
using UnityEngine;
using ShootingEngine;

public class ShieldBearerThunder : EnemyLaserBeam {

    public Transform center;
    public float radius;
    private Vector3 localShotPos;
    public ShieldPlane shield;
    public float speed;

    protected override void DestroyBullet()
    {
        GetComponentInParent<ShieldBearerThunderManager>().DestroyBullet(this);
    }

    protected override void Update() {
        var positions = new Vector3[2];
        var playerplane = new Plane(player.transform.parent.up, player.transform.position);
        var shotRay = new Ray();
        shotRay.origin = Camera.main.transform.position;
        shotRay.direction = (shotPoint.position- shotRay.origin).normalized;
        float dist;
        playerplane.Raycast(shotRay, out dist);
        localShotPos = shotRay.GetPoint(dist);
        // A non-zero destroyTime means fading has begun. It counts down, and the alpha follows the
        // remaining fraction: 0.25 s left of 0.5 s gives alpha 0.5. The bullet is handed back once
        // the timer drops below zero.
        if (destroyTime != 0) {
            destroyTime -= Time.deltaTime;
            if (destroyTime < 0) {
                DestroyBullet();
            } else {
                Move(Time.deltaTime);
                lineRenderer.GetPositions(positions);
                positions[0] = localShotPos;
                positions[1] = transform.position;
                lineRenderer.SetPositions(positions);

                lineRenderer.material.color = new Color(1, 1, 1, (destroyTime / totalDestoryTime));
            }

            return;
        }
        //体射出地点が無効。死亡後にも当たり判定が発生してしまう。
        if(shotPoint != null && !shotPoint.gameObject.activeInHierarchy) {

            totalDestoryTime = destroyTime = fadeoutTime;
            if(time < startDelay) {
                time = startDelay;
            }
            return;
        }

        Move(Time.deltaTime);


        //各地点の取得
        positions[0] = localShotPos;
        positions[1] = transform.position;




        // The hit test covers only the segment between the two line ends, so the player is hit
        // only where the beam is drawn.
        var dir = positions[1] - positions[0];
        RaycastHit dinfo;
        if (Physics.Raycast(positions[0], dir.normalized, out dinfo, dir.magnitude, CollisionUtil.PlayerMask)) {
            Hit(dinfo.collider.transform, dinfo.point, dinfo.normal);
        }
        lineRenderer.positionCount = 2;
        lineRenderer.SetPositions(positions);

        time += Time.deltaTime;

        //消滅判定
        //両端が画面外になったら、または命中したら消去する
        if ((MiscUtil.IsOutOfView(localShotPos, fadeoutTime)
                    && MiscUtil.IsOutOfView(transform.position, fadeoutTime))
                    || hit) {
            // A hit fades out in 0.5 s. Leaving the view fades out over fadeoutTime.
            totalDestoryTime = destroyTime = hit ? 0.5f : fadeoutTime;
        }
    }

    public override void Move(float deltaTime, float maxVelocity = 0) {
        // Velocity gathers acceleration and is capped only when a non-zero maxVelocity is given.
        Velocity += Acceleration * deltaTime;
        if (maxVelocity != 0) Velocity = Mathf.Min(Velocity, maxVelocity);
        var delta = Velocity * deltaTime;

        Vector3 localPosition = Vector3.zero;
        Vector3 originPosition = Vector3.zero;
        //円上に移動する
        //射出点の取得
        if (shotPoint != null) {
            Plane playerplane = new Plane(player.transform.parent.up, player.transform.position);
            Ray shotRay = new Ray();
            shotRay.origin = Camera.main.transform.position;
            shotRay.direction = (shotPoint.position - shotRay.origin).normalized;
            float dist;
            // If the ray misses the plane, the origin stays at the parent's local zero.
            if (playerplane.Raycast(shotRay, out dist)) {
                //ワールド座標からローカル座標に変換
                originPosition = transform.parent.worldToLocalMatrix.MultiplyPoint(shotRay.GetPoint(dist));
            }
            Vector3 vec = shotPoint.rotation * Vector3.back;
            //射出方向のベクトルをワールド座標からローカル座標に変換する
            Vector3 localVec = transform.parent.worldToLocalMatrix.MultiplyVector(vec);

            //角度を3Dベクトルから求める
            var angleH = MathUtil.Get2DAngle(localVec.x, localVec.z);
            //攻撃方向に角度をたす
            var calcAngle = angleH + Angle;

            //回転する方向ベクトル（x,zの2次元）
            Vector3 velocity = new Vector3(Mathf.Cos(Mathf.Deg2Rad * calcAngle + (time * speed)), 0, Mathf.Sin(Mathf.Deg2Rad * calcAngle + (time * speed)));
            //ベクトルの長さをVelocityに合わせる
            localPosition = originPosition + velocity * time * Velocity;
            // startPosition follows the same path delayed by startDelay and stays at the origin
            // until then.
            if (time > startDelay) {
                startPosition = originPosition + velocity * (time - startDelay) * Velocity;
            } else {
                startPosition = originPosition;
            }
        } else {
            // Without a shot point, the bullet moves straight along moveDir by this frame's
            // distance.
            localPosition = transform.localPosition + moveDir * delta;
            if (time > startDelay) {
                startPosition += moveDir * delta;
            }
        }
        transform.localPosition = localPosition;
    }
}
