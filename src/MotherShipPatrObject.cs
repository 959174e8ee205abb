/*
 * Runs one mothership part that stays where its reference transform or timeline puts it, instead
 * of moving like an ordinary enemy, and ties its life and attacks to a body part and to the boss
 * state. UpdateObject first kills the part if its linked body has died. It then snaps the part to
 * referenceTransform (LateUpdate repeats this) or to the timeline pose, and spins its children
 * from the timeline time. EmitObjects scans the timeline's MotherShipPartShot points to play
 * muzzle effects and fire shots from shotPoints. For boss parts and parts whose body has a boss
 * id, Damage lowers armor only while the boss state holds the matching id, and Die cascades to
 * subParts and spawns debris.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using ShootingEngine;

/// <summary>
/// マザーシップのパーツのコンポーネント.
/// 通常のEnemyオブジェクトと異なり、transform は動かさず、常に設定ファイルの位置に配置する.
/// </summary>
[ExecuteInEditMode]
public class MotherShipPatrObject : EnemyObject, IMotherShipPartBody{

    /// <summary>
    /// Returns the serialized boss flag, except in quest mode, where the quest with Id 1036 treats
    /// the object named "ENM011_004 (6)" as not a boss.
    /// </summary>
    protected bool IsBoss {
        get {
            if(!QuestSelectMenuViewModel.questFlag) {
                return boss;
            } else {
                if (QuestSelectMenuViewModel.questData.Id == 1036 && name == "ENM011_004 (6)") {
                    return false;
                } else {
                    return boss;
                }
            }
        }
    }

    [SerializeField] Transform referenceTransform;
    [SerializeField] DamageFlash damageFlash;

    [SerializeField] ParticleSystem damageEffectFast;
    [SerializeField] ParticleSystem damageEffect;

    /// <summary>攻撃中心点</summary>
    [SerializeField] Transform[] shotPoints;

    /// <summary>攻撃ID</summary>
    [SerializeField] int shotId;

    /// <summary>攻撃間隔(秒)</summary>
    [SerializeField] float shotInterval;

    /// <summary>
    /// 撃破時に生成されるパーツのデータ
    /// </summary>
    [SerializeField] EnemyPartsManager parts;

    [SerializeField]
    bool boss;
    [SerializeField]
    int bossId;
    [SerializeField]
    private int bossIndex;

    [SerializeField]
    private UnityEngine.GameObject body;
    /// <summary>
    /// Filled in Start from body. parentBossId stays 0 when body is missing or has no
    /// MotherShipPatrObject, and 0 makes Damage apply without checking the boss state.
    /// </summary>
    private MotherShipPatrObject bodyPart;
    private int parentBossId;
    /// <summary>
    /// ボスの階層ごとの体力を返す
    /// ボスでなければ通常の体力を返す
    /// </summary>
    public override float Armor {
        // While playing as a boss, health is read from the Mission1Boss task store at bossIndex,
        // but only when the value at key 3000 equals bossId; otherwise the local armor field is
        // used. Example: bossId 2, key 3000 holds 2, key bossIndex holds 500, so Armor is 500.
        // With no enemyInfo it reports 10000000.
        get {
            if (Application.isPlaying && IsBoss) {
                if (enemyInfo == null) return 10000000;
                var state = (int)status.GetGameStateTaskValue(GameStates.Mission1Boss, 3000);
                if (state != bossId) return armor;
                var bossArmor = (float)status.GetGameStateTaskValue(GameStates.Mission1Boss, bossIndex);

                //死亡判定を使用して通常の体力にしていた際の例外
                if (bossArmor == 0 && armor == enemyInfo.HP) return armor;

                return bossArmor;
            } else {
                return armor;
            }
        }
    }

    [SerializeField] Vector3 childRotationSpeed = Vector3.zero;

    /// <summary>
    /// The collider is re-enabled here because Die disables it. Only the first collider found by
    /// GetComponentInChildren is touched.
    /// </summary>
    public override void Awake() {
        base.Awake();
        //begin to active attackflag
        var col = GetComponentInChildren<Collider>();
        if (col != null) {
            col.enabled = true;
        }
    }

    protected override void Start() {
        base.Start();
        // Reset before the lookup, so a part without a usable body is handled as an independent
        // part in Damage.
        parentBossId = 0;
        if (body != null) {
            bodyPart = body.GetComponent<MotherShipPatrObject>();
            if (bodyPart != null) {
                parentBossId = bodyPart.bossId;
            }
        }
    }

    public override void UpdateObject(TimeLineBaseObject tloBase, int time, IFieldMatrix fieldMtx) {
        var tlo = tloBase as TimeLineObject;
        if (tlo == null) return;

        //体に紐づけられたパーツを撃破する
        if (bodyPart != null && !IsDead && bodyPart.IsDead) {
            // Vector3.forward stands in for the hit normal, because no hit caused this death.
            // Returning skips positioning for the frame.
            Die(Vector3.forward);
            return;
        }

        //時差がおきないように参照先と会わせる
        if (referenceTransform != null) {
            transform.position = referenceTransform.position;
            transform.rotation = referenceTransform.rotation;
        } else {
            Vector3 pos;
            Quaternion rot;
            // Without a reference, the pose comes from the timeline. A NaN x leaves the transform
            // as it was. Otherwise the local position is the sampled offset rotated by the sampled
            // rotation.
            GetPositionAndRotation(tlo, time, fieldMtx, out pos, out rot);
            if (!float.IsNaN(pos.x)) {
                transform.localRotation = rot;
                transform.localPosition = rot * pos;
            }
        }

        //パーツの回転
        if (childRotationSpeed != Vector3.zero) {
            // Every child gets the same absolute rotation computed from time, not an increment, so
            // the same timeline time always gives the same pose. If Fps is 60, time 120 with speed
            // (0,90,0) puts each child at 180 degrees yaw.
            for (var i = 0; i < transform.childCount; i++) {
                //回転はアニメーションのタイムラインの速さに依存させる
                transform.GetChild(i).localRotation = Quaternion.Euler((time / (float)TimeManager.Fps) * childRotationSpeed);
            }
        }

        //エディタ上では行動できないように制限
        if (Application.isPlaying) {
            // Enemy ids are assigned only in play mode, so editor previews keep their ids
            // unchanged.
            SetEnemyID(tlo);
            if (IsDead) return;
        }
    }

    /// <summary>
    /// マザーシップのパーツではオブジェクト自身の処理をしない
    /// </summary>
    public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime) {
        // A timeline that is not a TimeLineObject emits nothing, and toTime comes back unchanged.
        var tlo = tloBase as TimeLineObject;
        if (tlo == null) {
            return toTime;
        }

        // The base emission runs first and may change toTime. Both shot windows below use that
        // returned value.
        toTime = base.EmitObjects(tloBase, fromTime, toTime);

        //マザーシップパーツの攻撃を処理
        TimeObject child = null;
        for (var j = 0; j < tlo.Points.Count; j++) {
            child = tlo.Points[j];
            if (child is MotherShipPartShot) {
                var shot = (MotherShipPartShot)child;
                // Each shot has two events relative to the timeline start. StartTime restarts the
                // particle system on the first child of the shot point, and StartTime plus a
                // non-negative EmitTime fires the shot. Both checks include both ends of the
                // window. Example: timeline start 100, StartTime 20 and EmitTime 10 fire when the
                // window covers 130.
                var shotStartTime = tlo.StartTime + shot.StartTime;
                if (shotStartTime >= fromTime && shotStartTime <= toTime) {
                    if (shotPoints[shot.ShotPointIndex].childCount >= 1) {
                        var shotEffect = shotPoints[shot.ShotPointIndex].GetChild(0).GetComponent<ParticleSystem>();
                        // Stop before Play restarts the effect from the beginning even when it is
                        // still running.
                        shotEffect.Stop();
                        shotEffect.Play();
                    }
                }

                var emitTime = tlo.StartTime + shot.StartTime + Mathf.Max(0, shot.EmitTime);
                if (emitTime >= fromTime && emitTime <= toTime) {
                    var cameraPos = Camera.main.transform.position;
                    var shotPos = shotPoints[shot.ShotPointIndex].position;
                    // A shot whose point is off screen is dropped, not delayed to a later window.
                    if (!MiscUtil.IsOutOfView(shotPos, -0f)) {
                        var shotPoint = shotPoints[shot.ShotPointIndex];
                        // The elapsed time passed on is measured from the timeline start to the
                        // end of the window.
                        Shot(shotPoint, shot.ShottId, shotPoint.position, shotPoint.rotation, toTime - tlo.StartTime, toTime);
                    }
                }
            }
        }

        return toTime;
    }

    /// <summary>
    /// Copies the reference pose again after the frame's updates, so the part still matches the
    /// reference if it moved after UpdateObject ran.
    /// </summary>
    new void LateUpdate() {
        if (referenceTransform != null) {
            transform.position = referenceTransform.position;
            transform.rotation = referenceTransform.rotation;
        }
    }

    public override void Damage(WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f) {

        //死んでいる場合処理しない
        if (IsDead) return;
        //ダメージ前の残り体力を記録
        var preArmor = Armor;

        // There are three cases. A boss part takes damage, and reports weapon.AP with its
        // bossIndex, only while the current boss id equals its own. A part whose body has a boss
        // id takes damage with no displayed health bar, only while that id is current. Any other
        // part always takes damage. When no case applies, armor is unchanged, but the death and
        // effect checks below still run.
        int bossID = (int)status.GetGameStateTaskValue(GameStates.Mission1Boss, 3000);
        if (IsBoss) {
            if (status.State == GameStates.Mission1Boss && bossID == bossId) {
                base.Damage(weapon, position, normal, forceMultiplier);
                status.SendGameStateTaskMessage(new object[] { BossGameStateTaskMessages.BossLifeChanged, weapon.AP, bossIndex });
                damageFlash.Flash(0.0f,0);
            }
        } else if (parentBossId != 0) {
            if (status.State == GameStates.Mission1Boss && bossID == parentBossId) {
                //体力が表示されないボスパーツだが、体力は減らす
                base.Damage(weapon, position, normal, forceMultiplier);
                damageFlash.Flash(0.0f, 0);
            }
        } else {
            base.Damage(weapon, position, normal, forceMultiplier);
            damageFlash.Flash(0.0f, 0);
        }
        if (IsDead) {
            //音の再生
            SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Die);
            Die(normal);
        } else {
            //ダメージによりエフェクトの発生
            damageEffectFast.transform.position = position;
            damageEffectFast.transform.rotation = Quaternion.LookRotation(normal);
            damageEffectFast.Play();

            // Health is grouped into tenths of enemyInfo.HP, and the damage sound plays only when
            // a hit moves into another tenth. Example: with HP 1000, going from 812 to 795 moves
            // from level 8 to level 7.
            var preDangerLevel = (int)(preArmor / enemyInfo.HP * 10);
            var dangerLevel = (int)(Armor / enemyInfo.HP * 10);
            if (preDangerLevel != dangerLevel) {
                //音の再生
                SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Damage);
            }
        }
    }

    /// <summary>
    /// The part's own attack flag, changed only through SetAttack. IsAttack also asks the body.
    /// </summary>
    bool isAttack = true;
    [SerializeField]
    MotherShipPatrObject[] subParts = new MotherShipPatrObject[0];

    /// <summary>
    /// Quest-mode bosses send their object name to the quest status as a count. Armor is zeroed,
    /// the collider is disabled, and debris is created from the pose of the first child, so the
    /// part must have at least one child. Every sub-part that is not already dead is then zeroed
    /// and killed the same way with the same normal.
    /// </summary>
    public void Die(Vector3 normal) {
        //Questクリア判定
        if(QuestSelectMenuViewModel.questFlag && IsBoss) {
            var accessor = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
            accessor.SendGameStateTaskMessage(new object[] {
                CountQuestTaskMessages.AddCount,
                name
            });
        }
        armor = 0;
        var col = GetComponentInChildren<Collider>();
        if (col != null) {
            col.enabled = false;
        }
        Transform child = transform.GetChild(0);
        if (parts != null) {
            parts.CreateParts(child.position, child.rotation, child.localScale,
                normal * 0.001f, null, 0.0f, 1.0f);
        }
        foreach (MotherShipPatrObject patrObject in subParts) {
            // Skipping sub-parts that are already dead keeps a part from dying twice through this
            // cascade.
            if (!patrObject.IsDead) {
                patrObject.armor = 0;
                patrObject.Die(normal);
            }
        }
    }

    /// <summary>
    /// 攻撃可能か判定する。
    ///　Bodyがある場合は、Bodyオブジェクトの判定の影響下になる
    ///　自身の攻撃可能フラグも影響するので、両方の判定を行う。
    /// </summary>
    /// <param name="attack">攻撃可能ならtrue</param>
    public void IsAttack(out bool attack) {
        //Bodyの確認
        if (body != null) {
            // Starts true, so a body without an IMotherShipPartBody handler does not block
            // attacks. The body's answer can in turn depend on its own body.
            bool bodyIsAttack = true;
            ExecuteEvents.Execute<IMotherShipPartBody>(
                body, null, (x, y) => x.IsAttack(out bodyIsAttack)
            );
            if (!bodyIsAttack) {
                attack = false;
                return;
            }
        }
        //自身の攻撃可能フラグの確認
        attack = isAttack;
    }
    public void SetAttack(bool attack) {
        isAttack = attack;
    }
}
