/*
 * Base behaviour for an enemy driven by a timeline entry. SetEnemyID loads the master record for
 * that entry, resets HP and shot-flash state, and applies the record's material. EmitObjects then
 * walks the entry's shot points for each time window and fires every point whose emit time falls
 * inside it through the shared EnemyShotManager. Damage subtracts weapon AP, reports hits and
 * kills to GameStatus, and may fire a counter shot. Init is called from both Start and SetEnemyID,
 * so scene lookups are ready whichever runs first. The FlashShot methods swap in a shot material
 * and drive the highlight and outline shader values around a shot.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ShootingEngine;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 汎用的な敵を実装したクラス。
/// 復活などのギミックが必要な場合は、このクラスを継承して処理を追加する
/// </summary>
public abstract class EnemyObject : MoveObject {

    /// <summary>
    /// ゲーム状態
    /// </summary>
    protected GameStatus status;
    /// <summary>
    /// 弾マネージャ
    /// </summary>
    protected EnemyShotManager enemyShotManager;
    /// <summary>
    /// HP
    /// </summary>
    protected float armor = 1;

    /// <summary>
    /// 敵マスタの情報
    /// </summary>
    protected EnemyMasterRecord enemyInfo;
    /// <summary>
    /// 現在処理しているタイムライン
    /// </summary>
    protected TimeLineObject currentTimeLineObject;

    /// <summary>
    /// レンダラー
    /// </summary>
    protected Renderer bodyRenderer;

    /// <summary>
    /// 発弾ポイント
    /// </summary>
    [SerializeField]
    protected Transform shotPoint;

    /// <summary>
    /// Set in the inspector, then replaced by the timeline entry's character id each time
    /// SetEnemyID takes a new entry.
    /// </summary>
    [SerializeField]
    private int characterId;
    public int CharacterID {
        get {
            return characterId;
        }
    }

    /// <summary>
    /// 発弾時間を表示しないかどうか
    /// </summary>
    public static bool ShotEffectDisabled {
        // Static, so one switch covers every enemy; when true, neither FlashShot overload changes
        // material or shader values.
        get;
        set;
    }

    /// <summary>
    /// HPを取得する。
    /// </summary>
    public virtual float Armor {
        get {
            return armor;
        }
    }
    /// <summary>
    /// Armor is virtual, so a subclass that overrides Armor also changes when the enemy counts as
    /// dead.
    /// </summary>
    public virtual bool IsDead {
        get {
            return Armor <= 0;
        }
    }
    /// <summary>
    /// Before a master record is assigned the enemy always counts as active; afterwards a dead
    /// enemy whose record has Destroy set is inactive, and in quest mode so is one whose entry
    /// disabled UseQuest.
    /// </summary>
    public override bool IsActive {
        get {
            if (enemyInfo == null) {
                return true;
            }

            // クエストの定義がない時は
            if(!QuestSelectMenuViewModel.questFlag){
				if (enemyInfo.Destroy && IsDead)
				{
					return false;
				}
			}
			else{
				// && binds tighter than ||, so this reads (Destroy && IsDead) || !UseQuest.
				if (enemyInfo.Destroy && IsDead || !UseQuest)
				{
					return false;
				}
			}

            return true;
        }
    }

    /// <summary>
    /// スコア
    /// </summary>
    protected virtual int Score {
        get {
            return enemyInfo == null ? 0 : enemyInfo.Score;
        }
    }
    /// <summary>
    /// ゲーム状態
    /// </summary>
    protected GameStatus Status{
        get{
            return status;
        }
    }
    /// <summary>
    /// The record is normally still null here, so armor starts at 1 until SetEnemyID supplies the
    /// real HP.
    /// </summary>
    public override void Awake() {
        base.Awake();
        this.armor = this.enemyInfo == null ? 1 : this.enemyInfo.HP;
        if(GetComponent<Animator>()){
            this.gameObject.SetActive(false);
        }
    }

    protected virtual void Start() {
        Init();
    }
    /// <summary>
    /// Each scene lookup runs only while its field is still null, so the repeated calls from Start
    /// and SetEnemyID do no extra searching; the shader ids are fetched again each time, which
    /// yields the same values.
    /// </summary>
    protected virtual void Init() {
        if (status == null) {
            status = UiUtil.Find("MissionCommon:GameStatus").GetComponent<GameStatus>();
        }
        if (enemyShotManager == null) {
            enemyShotManager = UiUtil.Find("MissionCommon:EnemyTimeManager").GetComponent<EnemyShotManager>();
        }

        if (bodyRenderer == null) {
            // Also found while hidden: an enemy with an Animator is inactive from Awake until SetEnemyID shows it.
            bodyRenderer = GetComponentInChildren<Renderer>(true);
        }
        _HighlightIntensity = Shader.PropertyToID("_HighlightIntensity");
        _OutlineWidth = Shader.PropertyToID("_OutlineWidth");
    }
    /// <summary>
    /// Stays 0 until Init runs; the frame-based FlashShot treats 0 as not yet fetched and skips the
    /// shader writes.
    /// </summary>
    private int _HighlightIntensity;
    private int _OutlineWidth;

    /// <summary>
    /// 敵データを指定する
    /// </summary>
    /// <param name="tlo"></param>
    public virtual void SetEnemyID(TimeLineObject tlo) {
        // Reassigning the entry already in use changes nothing, so HP and flash state survive a
        // repeated call with the same entry.
        if (currentTimeLineObject == null || tlo != currentTimeLineObject) {
            Init();
            this.enemyInfo = status.MasterData.EnemyMaster[tlo.CharacterID];
            this.currentTimeLineObject = tlo;
            // Falls back to 1 HP when the lookup gives no record.
            this.armor = enemyInfo == null ? 1 : this.enemyInfo.HP;
            this.characterId = tlo.CharacterID;
            // Clears the previous entry's flash timer and remembered shot point, so the old timer
            // cannot restore a material later and the first shot of the new entry still swaps in
            // the shot material.
            this.shotMaterialEndTime = 0;
            this.shotObjectHash = 0;
			// Outside quest mode UseQuest keeps its previous value, which starts as true.
			if(QuestSelectMenuViewModel.questFlag){
				this.UseQuest = tlo.UseQuest;
			}
            
            // マテリアルがあれば、色を変更し、アクティブにする
            if (enemyInfo != null && enemyInfo.Material != null) {
                bodyRenderer.material = enemyInfo.Material;
                // Only a record with a material activates the object; otherwise the active state
                // is left as it was.
                gameObject.SetActive(true);

                // Sends the full materials array to IMaterialChangedEvent handlers on the
                // renderer's own game object so they can follow the swap.
                ExecuteEvents.Execute<IMaterialChangedEvent>(bodyRenderer.gameObject, null, (recieveTarget, y) => {
                    recieveTarget.OnMaterialChanged(bodyRenderer.materials);
                });
            }
        }
    }

    private bool UseQuest = true;

    /// <summary>
    /// 敵にダメージを与える。
    /// </summary>
    /// <param name="weapon"></param>
    /// <param name="position"></param>
    public virtual void Damage(WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f) {
        // Hits on a dead enemy are ignored entirely and are not counted by status.Hit.
        if (IsDead) {
            return;
        }
        // Example: HP 10 and AP 4 leave 6, then 2, and the third hit reaches -2, which kills.
        armor -= weapon.AP;
        if (IsDead) {
            Debug.LogFormat("KILL {0}", currentTimeLineObject);
            // ScoreWeight acts as a percentage: score 300 at weight 50 gives (15000 + 50) / 100,
            // about 150.
            status.Kill((Score * weapon.ScoreWeight + 50) / 100, name);
            if (enemyInfo != null && enemyInfo.CounterShotID != 0) {
                // The counter shot leaves from the enemy's own transform and position rather than
                // shotPoint.
                Shot(transform, enemyInfo.CounterShotID, transform.position, transform.rotation,0 , 0);
            }
        }
        // Counted for every hit on a living enemy, including the one that kills it.
        status.Hit();
    }

    /// <summary>
    /// 敵のパーツにダメージを与える
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="weapon"></param>
    /// <param name="position"></param>
    /// <param name="normal"></param>
    /// <param name="forceMultiplier"></param>
    public virtual void PartDamage(GameObject obj, WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f) {

    }

    /// <summary>
    /// Returns toTime as adjusted by the base class, or unchanged when the entry is not a
    /// TimeLineObject.
    /// </summary>
    public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime) {
        TimeLineObject tlo = tloBase as TimeLineObject;
        if (tlo == null) {
            return toTime;
        }
        toTime = base.EmitObjects(tlo, fromTime, toTime);
        TimeObject to = null;
        // A point fires when its absolute time, entry start plus point start plus EmitTime, lies
        // in fromTime..toTime inclusive; entry start 100, point start 20 and EmitTime 30 fire in a
        // window such as 140..155.
        for (int i = 0; i < tlo.Points.Count; i++) {
            to = tlo.Points[i];
            if (toTime < tlo.StartTime + to.StartTime) {
                // Points are taken to be ordered by start time, so the first one starting after
                // toTime ends the scan.
                break;
            }
            if (to is ShotPointObject) {
                ShotPointObject so = (ShotPointObject)to;
                int t = tlo.StartTime + to.StartTime + to.EmitTime;
                if (t >= fromTime && t <= toTime) {

                    Transform t2 = transform;
                    Vector3 point;
                    Quaternion rotation;
                    if (so != null) {
                        // The shot leaves from the serialized shotPoint, whose transform is also
                        // passed on to Shot.
                        point = shotPoint.position;
                        rotation = shotPoint.rotation;
                        t2 = shotPoint;
                    } else {
                        GetPositionAndRotation(tlo, t, tm.FieldMatrix, out point, out rotation);
                    }


                    //トレーニング用仕様
                    if (so.PresetID == 1401)
                    {
                        status.Execute<ITraining_FastShot>((recieveTarget, y) => {
                            recieveTarget.OnTime(true);
                        });
                    }


                    // localTime is 0 and the absolute emit time is passed as time; the shot sound
                    // plays only when a master record is set.
                    Shot(t2, so.PresetID, point, rotation, 0, t);
                    if (enemyInfo != null) {
                        (SingletonMonoBehaviour<SoundManager>.Instance).Play(enemyInfo.SoundGroup, SoundVerbs.Shot);
                    }
                }
            }
        }
        return toTime;
    }

    /// <summary>
    /// 弾を発射する
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="presetId"></param>
    /// <param name="shotPosition"></param>
    /// <param name="rotation"></param>
    /// <param name="localTime"></param>
    /// <param name="time"></param>
    protected void Shot(Transform transform, int presetId, Vector3 shotPosition, Quaternion rotation, int localTime, int time = 0) {
        // The parameter named transform hides the component's own transform inside this method.
        enemyShotManager.Shot(transform, presetId, shotPosition, rotation, localTime, time);
    }

    /// <summary>
    /// Coroutine that, each frame for `time` seconds, emits `count` bursts of 10 particles from
    /// randomly chosen systems in ps, placed at vertices picked through submesh 0's index list,
    /// jittered up to 1 unit per axis, facing the vertex normal and scaled 0.5 to 1. It reads the
    /// shared mesh's stored vertices and the enemy's root transform, so positions follow the mesh's
    /// stored pose, not the current animation.
    /// </summary>
    protected IEnumerator DeadEffect(float time, int count, ParticleSystem[] ps) {
        var mesh = GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh;

        var indices = mesh.GetIndices(0);
        var vertices = mesh.vertices;
        var normals = mesh.normals;
        float t = 0;
        while (t < time) {
            for (var j = 0; j < count; j++) {
                var id = Random.Range(0, indices.Length - 1);
                var p = ps[Random.Range(0, ps.Length - 1)];
                if (p != null) {
                    p.transform.position = transform.localToWorldMatrix.MultiplyPoint(vertices[indices[id]]) + new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
                    p.transform.rotation = Quaternion.LookRotation(transform.localToWorldMatrix.MultiplyVector(normals[indices[id]]));
                    p.transform.localScale = Vector3.one * Random.Range(0.5f, 1);
                    p.Emit(10);
                }
            }
            yield return null;
            // Time advances after the yield; with time 0 or below nothing is emitted.
            t += Time.deltaTime;
        }
        yield break;
    }
    /// <summary>
    /// Hash of the ShotPointObject that last swapped in the shot material, so a point held over
    /// many calls swaps only once; 0 means none.
    /// </summary>
    private int shotObjectHash;

    /// <summary>
    /// ショットマテリアルを元に戻すまでの残り時間
    /// </summary>
    private float shotMaterialEndTime = 0;

    /// <summary>
    /// 発弾時の発光処理
    /// </summary>
    protected void FlashShot(int localTime, ShotPointObject shotObject) {
        // No flashing while the game is in the Event state.
        if (status.State == GameStates.Event) {
            return;
        }

        if (ShotEffectDisabled) {
        } else {
            if (this.shotObjectHash != shotObject.GetHashCode() && enemyInfo != null && enemyInfo.ShotMaterial != null) {
                bodyRenderer.material = enemyInfo.ShotMaterial;
                ExecuteEvents.Execute<IMaterialChangedEvent>(bodyRenderer.gameObject, null, (recieveTarget, y) => {
                    recieveTarget.OnMaterialChanged(bodyRenderer.materials);
                });
                // Keeps the shot material for 1.25 times the charge time in seconds: EmitTime 60
                // at 60 frames per second gives 1.25 s, which FlashShotEnd counts down.
                shotMaterialEndTime = (float)shotObject.EmitTime / TimeManager.Fps * 1.25f;
                this.shotObjectHash = shotObject.GetHashCode();
            }
            if (_HighlightIntensity != 0) {
                float t = 0;
                // Highlight rises linearly from 0 to 1 over EmitTime frames, then falls by 4 per
                // second; with EmitTime 30 at 60 fps, frame 15 gives 0.5 and frame 45 gives 0.
                // Frames before StartTime give negative values clamped to 0.
                int localTime2 = localTime - shotObject.StartTime;
                if (localTime2 < shotObject.EmitTime) {
                    t = (float)localTime2 / shotObject.EmitTime;
                } else {
                    t = 1 - ((float)(localTime2 - shotObject.EmitTime) / TimeManager.Fps * 4);
                }
                t = Mathf.Max(0, t);

                bodyRenderer.material.SetFloat(_HighlightIntensity, t);

                // Outline width is t × 0.005 capped at 0.0025, so it reaches the cap at t = 0.5.
                bodyRenderer.material.SetFloat(_OutlineWidth, Mathf.Min(0.0025f, t * 0.005f));
            }
        }
    }


    /// <summary>
    /// Counts the shot-material timer down by frame time and restores the record's normal material
    /// once it drops below zero; a null shotObject forgets the last shot point so the next one
    /// swaps the material again.
    /// </summary>
    protected void FlashShotEnd(ShotPointObject shotObject) {
        if (shotMaterialEndTime > 0) {
            shotMaterialEndTime -= Time.deltaTime;
            if (shotMaterialEndTime < 0) {
                bodyRenderer.material = enemyInfo.Material;
                ExecuteEvents.Execute<IMaterialChangedEvent>(bodyRenderer.gameObject, null, (recieveTarget, y) => {
                    recieveTarget.OnMaterialChanged(bodyRenderer.materials);

                });
            }
        }
        if (shotObject == null) {
            this.shotObjectHash = 0;
        }
    }

   

    /// <summary>
    /// 発弾時の発光処理
    /// </summary>
    protected void FlashShot(float peekTime, float endTime, float maxOutlineWidth = 1) {
        if (status.State == GameStates.Event) {
            return;
        }
        if (ShotEffectDisabled) {
        } else if (enemyInfo != null && enemyInfo.ShotMaterial != null) {
            bodyRenderer.material = enemyInfo.ShotMaterial;
            ExecuteEvents.Execute<IMaterialChangedEvent>(bodyRenderer.gameObject, null, (recieveTarget, y) => {
                recieveTarget.OnMaterialChanged(bodyRenderer.materials);
            });
            float time = 1;

            DOTween.To(value => {
                float t = 0;
                time = value;
                if (time < peekTime) {
                    t = time / peekTime;
                } else {
                    t = 1 - ((time - peekTime) / (endTime - peekTime));
                }
                t = Mathf.Max(0, t);

                bodyRenderer.material.SetFloat(_HighlightIntensity, t);
                bodyRenderer.material.SetFloat(_OutlineWidth, Mathf.Min(0.0025f * maxOutlineWidth, t * 0.005f * maxOutlineWidth));
            }
           , 0, endTime, endTime).OnComplete(() => {
               bodyRenderer.material = enemyInfo.Material;
               ExecuteEvents.Execute<IMaterialChangedEvent>(bodyRenderer.gameObject, null, (recieveTarget, y) => {
                   recieveTarget.OnMaterialChanged(bodyRenderer.materials);
               });
           });
        }
    }

}
