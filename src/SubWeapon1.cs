/*
 * Drives one short-lived beam. Shot places it, stores the beam as an offset vector and resolves
 * where it ends, then LineRenderer point 1 is moved there. Resolution first tests the straight
 * beam against enemies, stage, parts and shields. If nothing lies on it, it marches along the beam
 * and casts from each sample, away from the camera, down to the FieldBox floor, so anything seen
 * beneath the beam counts. Until something is struck, Update repeats this every frame for 0.1 s of
 * real time, then returns the beam to its SubWeapon1Manager.
 */
using UnityEngine;

public class SubWeapon1 : IDisappearableShot {
    Vector3 endPosition;
    WeaponMasterRecord weapon;
    /// <summary>
    /// Serves both as the beam's real-time lifetime in seconds and as the distance the impact
    /// effect is lifted off the surface.
    /// </summary>
    const float lifeLength = 0.1f;
    float endTime;
    int enemyLayer;
    int enemyPartLayer;
    int hitLayerMask;
    int partLayer;
    int shieldLayer;
    /// <summary>
    /// Once true, Update stops recomputing the end, so the trimmed line stays where it struck; Shot
    /// resets it.
    /// </summary>
    bool hit;
    [SerializeField]
    ImpactEffects impactEffect;

    private LineRenderer renderer;
    private Transform bound;
    private SubWeapon1Manager manager;
    private Vector3 shotPos;
    private Vector3 shotDir;
    /// <summary>
    /// Ray from the camera through the firing point. It is fixed at firing time and is the
    /// reference for whether the shot started inside a shield's circle.
    /// </summary>
    private Ray shotRay;

    public Color color { get; set; }

    void Awake() {
        enemyLayer = LayerMask.NameToLayer("Enemy");
        enemyPartLayer = LayerMask.NameToLayer("EnemyPart");
        hitLayerMask = LayerMask.GetMask(
            "Enemy", "Stage", "EnemyPart", "Part", "Shield"
        );
        renderer = GetComponent<LineRenderer>();
        // Requires the beam to be a child of the manager, whose parent holds a FieldBox child; the
        // bottom face of that box is the floor the view rays end on.
        bound = transform.parent.parent.Find("FieldBox");
        partLayer = LayerMask.NameToLayer("Part");
        shieldLayer = LayerMask.NameToLayer("Shield");
        manager = transform.parent.GetComponent<SubWeapon1Manager>();
    }

    /// <summary>
    /// Dispatches on the struck layer. Enemies take 2.5 damage, EnemyPart bodies are pushed, Part
    /// hits go to the HectorArmManager with their owning enemy, and shields receive the hit. The
    /// impact effect and landing sound then play. A null target returns before any effect or sound.
    /// </summary>
    void Hit(Transform target, Vector3 position, Vector3 normal) {
        if (target == null) {
            return;
        }
        if (target.gameObject.layer == enemyLayer) {
            var enemy = target.GetComponentInParent<EnemyObject>()
                ?? target.GetComponent<EnemyObject>()
                    ;
            if (enemy != null) {
                enemy.Damage(weapon, position, normal, 2.5f);
            }
        }
        if (target.gameObject.layer == enemyPartLayer) {
            // Force is along the beam direction at AP/10, a hundredth of the AP*10 push that
            // HitPart applies.
            target.GetComponent<Rigidbody>()
                .AddForceAtPosition(endPosition.normalized * weapon.AP / 10, position);
        } else if (target.gameObject.layer == partLayer) {
            var enemy = target.GetComponentInParent<EnemyObject>()
                ?? target.GetComponent<EnemyObject>()
                    ;
            var part = target.GetComponentInParent<HectorArmManager>()
                ?? target.GetComponent<HectorArmManager>()
                    ;
            if (part != null) {
                part.Damage(enemy, weapon, position, normal, 2.5f);
            }
        } else if (target.gameObject.layer == shieldLayer) {
            var shield = target.GetComponentInParent<ShieldPlane>()
                ?? target.GetComponentInParent<ShieldPlane>()
                    ;
            if (shield != null) {
                shield.Hit(position, normal);
            }
        }
        impactEffect.Emit(position + normal * lifeLength, normal, color);
        SoundManager.Instance.Play(weapon.SoundGroup,
            SoundVerbs.Landing, null);
    }

    /// <summary>
    /// Only pushes the body, with no damage, effect or sound. Callers pass the normalised local end
    /// vector as the direction.
    /// </summary>
    void HitPart(Transform target, Vector3 position, Vector3 normal) {
        target.GetComponent<Rigidbody>()
            .AddForceAtPosition(normal * weapon.AP * 10, position);
    }

    // Update is called once per frame
    void Update() {
        // Real time keeps the 0.1 s life independent of Time.timeScale.
        if (Time.realtimeSinceStartup > endTime) {
            GetComponentInParent<SubWeapon1Manager>().DestroyBullet(this);
        } else {
            if (!hit) SetEndPosition();
        }
    }


    void SetEndPosition() {
        // end is the beam tip in this object's local space. Branches that strike something replace
        // it with the struck point, and the result is written to LineRenderer point 1 at the
        // bottom.
        Vector3 end = (transform.worldToLocalMatrix.MultiplyPoint(transform.position + endPosition));



        RaycastHit hit;
        // The direct test uses the full offset length, so it only catches colliders lying on the
        // beam itself.
        if (Physics.Raycast(transform.position, endPosition.normalized,
            out hit, endPosition.magnitude, hitLayerMask)) {

            // block or part or enemy

            if (hit.transform.gameObject.layer == shieldLayer) {
                // eshield

                var shield = hit.transform.GetComponentInParent<ShieldPlane>();

                float radius = shield.radius;

                VerticalCylinder cylinder = new VerticalCylinder {
                    p = shield.transform.position,
                    radius = radius,
                    height = hit.transform.GetComponentInParent<CapsuleCollider>().height
                };
                Vector3 crossPosition = Vector3.zero;

                bool before = shield.IsInsideCircle(shotRay, radius);
                // When GetSide is true for the hit point, the march decides whether the beam
                // really crosses the shield's edge; otherwise the shield is struck where the ray
                // met it.
                if (shield.GetSide(hit.point)) {
                    Plane plane = new Plane(bound.up, bound.position - bound.up * bound.localScale.y * 0.5f);
                    Vector3 direction = (end).normalized;
                    // Samples advance by 1/end.magnitude in Lerp terms, about one per unit of
                    // length. A 20-unit beam samples i = 0, 0.05 … 0.95, which is 20 points; the
                    // tip itself is never sampled.
                    for (float i = 0; i < 1; i += 1f / end.magnitude) {
                        Vector3 pos = Vector3.Lerp(transform.position, transform.position + endPosition, i);
                        Vector3 ray = (pos - Camera.main.transform.position).normalized;
                        float distance;
                        Ray r = new Ray(pos, ray);
                        // Each sample's view ray runs from the sample, away from the camera, to
                        // the FieldBox floor; finish is that floor point.
                        plane.Raycast(r, out distance);

                        Vector3 finish = r.GetPoint(distance);
                        bool after = shield.IsInsideCircle(r, radius);

                        Debug.DrawLine(pos, finish, Color.blue);

                        // before refers to the original shot ray and after to this sample. Leaving
                        // the circle along the beam strikes the shield at this sample's ray point
                        // and cuts the line at the sample.
                        if (before && !after) {
                            if (hit.transform.gameObject.layer != shieldLayer) {
                                if (!this.hit) {
                                    Hit(hit.transform, hit.point, hit.normal);
                                    end = (transform.worldToLocalMatrix.MultiplyPoint(hit.point));
                                    this.hit = true;
                                    break;
                                }
                            } else {
                                Hit(hit.transform, shield.GetPoint(r), hit.normal);
                                end = (transform.worldToLocalMatrix.MultiplyPoint(pos));

                                this.hit = true;
                                break;
                            }
                        }
                        // Entering the circle counts only when the cylinder test between the
                        // sample and the floor point succeeds. There is no break here, but the hit
                        // flag keeps later samples from striking again.
                        if (cylinder.Raycast(pos, finish, ref crossPosition) && !before && after) {
                            if (shield.GetSide(crossPosition)) {
                                if (!this.hit) {
                                    Hit(hit.transform, shield.GetPoint(r), hit.normal);
                                    end = (transform.worldToLocalMatrix.MultiplyPoint(pos));

                                    this.hit = true;
                                }
                            } else {
                                if (!this.hit) {
                                    Hit(hit.transform, crossPosition, hit.normal);
                                    end = (transform.worldToLocalMatrix.MultiplyPoint(crossPosition));
                                    this.hit = true;
                                }
                            }
                        }
                    }
                } else {
                    Hit(hit.transform, hit.point, hit.normal);
                    end = (transform.worldToLocalMatrix.MultiplyPoint(hit.point));
                    this.hit = true;
                }
            } else {
                // Any non-shield collider on the straight beam is struck at the ray's hit point.
                Hit(hit.transform, hit.point, hit.normal);
                end = (transform.worldToLocalMatrix.MultiplyPoint(hit.point));
                this.hit = true;
            }
        } else {
            // NOT hit!

            // shieldに当たった場合は当たるまで下げていった後もう一回チェックする


            Plane plane = new Plane(bound.up, bound.position - bound.up * bound.localScale.y * 0.5f);
            // direction is in local space and serves only as the push direction for EnemyPart
            // bodies.
            Vector3 direction = (end).normalized;
            // Allows only one EnemyPart push per march.
            bool pDmg = false;
            for (float i = 0; i < 1; i += 1f / end.magnitude) {
                Vector3 pos = Vector3.Lerp(transform.position, transform.position + endPosition, i);
                Vector3 ray = (pos - Camera.main.transform.position).normalized;
                float distance;
                Ray r = new Ray(pos, ray);
                plane.Raycast(r, out distance);

                Vector3 finish = r.GetPoint(distance);

                // Shields are checked first along each view ray, so their inside/outside state can
                // override the general test below.
                if (Physics.Raycast(pos, ray, out hit, Vector3.Distance(pos, finish),
                    LayerMask.GetMask("Shield"))) {
                    if (hit.transform.gameObject.layer == shieldLayer) {
                        var shield = hit.transform.GetComponentInParent<ShieldPlane>();
                        float radius = shield.radius;

                        bool before = shield.IsInsideCircle(shotRay, radius);
                        bool after = shield.IsInsideCircle(r, radius);

                        VerticalCylinder cylinder = new VerticalCylinder {
                            p = shield.transform.position,
                            radius = radius,
                            height = hit.transform.GetComponentInParent<CapsuleCollider>().height
                        };
                        Vector3 crossPosition = Vector3.zero;

                        Debug.DrawLine(pos, shield.GetPoint(r), Color.blue);

                        // When both the shot and the sample are inside the shield's circle, it
                        // looks for an enemy or part behind the shield along the same view ray.
                        if (before && after) {

                            if (Physics.Raycast(pos, ray, out hit, Vector3.Distance(pos, finish),
                                LayerMask.GetMask("Enemy", "EnemyPart", "Part"))) {

                                Debug.DrawLine(pos, hit.point, Color.green);

                                if (hit.transform.gameObject.layer == enemyLayer ||
                                    hit.transform.gameObject.layer == partLayer) {

                                    // Damage is skipped if the manager already recorded this
                                    // object, but the beam still stops and is trimmed at it.
                                    if (manager.IsHit(hit.transform.gameObject)) {
                                        Hit(hit.transform, hit.point, hit.normal);
                                    }
                                    end = (transform.worldToLocalMatrix.MultiplyPoint(hit.point));
                                    this.hit = true;
                                    break;
                                } else if (!pDmg && hit.transform.gameObject.layer == enemyPartLayer) {
                                    HitPart(hit.transform, hit.point, direction);
                                    end = (transform.worldToLocalMatrix.MultiplyPoint(hit.point));
                                    this.hit = true;
                                    pDmg = true;
                                    break;
                                }
                            }

                        } else if ((before && !after) || (!before && after)) {
                            // 殻内外をまたぐ場合、その他の当たり判定を無視し、殻の着弾点にダメージを与える
                            Hit(hit.transform, hit.point, hit.normal);
                            end = (transform.worldToLocalMatrix.MultiplyPoint(hit.point));
                            this.hit = true;

                            break;
                        }

                        if (cylinder.Raycast(pos, hit.point, ref crossPosition)) {
                            if (before && !after) {
                                if (Physics.Raycast(pos, ray, out hit, Vector3.Distance(pos, finish),
                                    LayerMask.GetMask("Enemy", "EnemyPart", "Part"))) {
                                    if (!this.hit) {
                                        if (manager.IsHit(hit.transform.gameObject)) {
                                            Debug.DrawLine(pos, hit.point, Color.red);
                                            Hit(hit.transform, hit.point, hit.normal);
                                        }
                                        end = (transform.worldToLocalMatrix.MultiplyPoint(hit.point));
                                        this.hit = true;
                                        break;
                                    }
                                }
                            }

                            // hit.transform is checked because hit may come from a cast that found
                            // nothing.
                            if (!this.hit && hit.transform != null) {
                                Debug.DrawLine(pos, hit.point, Color.red);
                                Hit(hit.transform, hit.point, hit.normal);
                                end = (transform.worldToLocalMatrix.MultiplyPoint(hit.point));
                                this.hit = true;
                                break;
                            }
                        }
                    }
                }

                // General test along the view ray. Stage or shield colliders found here match
                // neither branch, so the march simply moves on to the next sample.
                if (Physics.Raycast(pos, ray, out hit, Vector3.Distance(pos, finish), hitLayerMask)) {
                    if (hit.transform.gameObject.layer == enemyLayer ||
                        hit.transform.gameObject.layer == partLayer) {
                        if (manager.IsHit(hit.transform.gameObject)) {
                            Hit(hit.transform, hit.point, hit.normal);
                        }
                        end = (transform.worldToLocalMatrix.MultiplyPoint(hit.point));
                        this.hit = true;
                        break;
                    } else if (!pDmg && hit.transform.gameObject.layer == enemyPartLayer) {
                        HitPart(hit.transform, hit.point, direction);
                        end = (transform.worldToLocalMatrix.MultiplyPoint(hit.point));
                        this.hit = true;
                        pDmg = true;
                    }
                } else {
                    Debug.DrawLine(pos, finish, Color.yellow);
                }
            }
        }

        // If nothing was struck, end stays at full length and hit stays false, so Update runs this
        // again next frame.
        GetComponent<LineRenderer>().SetPosition(1, end);
    }

    /// <summary>
    /// endPosition is an offset from position, not a point: its direction is the beam direction and
    /// its length is the beam length. The color must be set before calling, since it tints the
    /// material here. The width is random between 0.1 and 0.5.
    /// </summary>
    public void Shot(Vector3 position, Vector3 endPosition, WeaponMasterRecord weapon) {
        transform.position = position;
        shotPos = position;
        this.endPosition = endPosition;
        endTime = Time.realtimeSinceStartup + lifeLength;
        renderer.widthMultiplier = Random.Range(lifeLength, 0.5f);
        renderer.material.SetColor("_TintColor", color);
        this.shotDir = (shotPos - Camera.main.transform.position).normalized;
        this.shotRay = new Ray(shotPos, shotDir);
        this.weapon = weapon;
        this.hit = false;
        SetEndPosition();
    }


    public override void Disappear() {
    }
}
