/*
 * Makes a stage piece held up by pillars fall when its last main pillar breaks. Init registers the
 * piece as each pillar's observer and counts the main pillars. Pillars report breaks through the
 * IPillarBreakEvent handler, and the count reaching zero calls Drop. Drop breaks or hides the
 * pillars, swaps colliders, adds a gravity rigidbody that can only move vertically, plays smoke
 * and sound, and starts a PauseTween, after which Update removes the rigidbody. Landing collisions
 * add up to two more smoke bursts with camera shake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StageDropPart : MonoBehaviour,IPillarBreakEvent {

    [SerializeField] StageDropPartPillar[] pillars;
    /// <summary>中心付近の石柱</summary>
    [SerializeField] private StageDropPartPillar[] underPillars;

    /// <summary>
    /// The number of main pillars still standing. Only breaks of main pillars lower it.
    /// </summary>
    int pillarCount;

    public bool IsDropped { get { return dropped; }
        set {
            Mission5Controller.DropCenterPart();
        }
    }

    public void Init() {
        pillarCount = 0;
        dropped = false;
        foreach (var i in pillars) {
            i.Observer = this;
            if (i.IsMainPillar) {
                pillarCount++;
            }
        }
        psBig = GameObject.Find("DropSmokeEffect").GetComponent<ParticleSystem>();
        emitCount = 0;
        // Only the first slot of pauseTween is ever filled or used.
        pauseTween[0] = GetComponent<PauseTween>();
    }

    private void Start() {
        Init();
    }

    void Update() {
        // Once the tween ends, the rigidbody is destroyed, which stops physics on the piece
        // wherever it came to rest.
        if (pauseTween[0].EndFlag) {
            Destroy(GetComponent<Rigidbody>());
        }
    }

    public void OnPillarBreak(StageDropPartPillar pillar) {
        //questでは１つ壊してもしっかり形は残ったままにしていただきたい
        if(QuestSelectMenuViewModel.questFlag) {
            return;
        }
        if (pillar.IsMainPillar) {
            pillarCount--;
            //最後の石柱が破壊した場合
            if (pillarCount == 0) {
                Drop();
                var camera = UiUtil.FindComponent<ShootingEngine.CameraObject>("MissionCommon:EnemyTimeManager/Camera");
                camera.ShakeCamera(1.5f, Vector3.one * 0.5f);
            }
        }
    }

    /// <summary>
    /// With botton true, the pillars are hidden instead of broken. Pillars are handled on every
    /// call, but the physics setup below runs only once, guarded by dropped.
    /// </summary>
    public void Drop(bool botton = false) {
        foreach (var i in pillars) {
            if (botton) {
                i.gameObject.SetActive(false);
            } else {
                i.Break();
            }
        }
        foreach (var i in underPillars) {
            i.Break();
        }
        if (dropped) return;
        var colliders = GetComponentsInChildren<SphereCollider>();
        foreach (var i in colliders) {
            i.enabled = false;
        }
        GetComponent<MeshCollider>().enabled = false;
        GetComponent<BoxCollider>().enabled = true;
        var rb = GetComponent<Rigidbody>();
        if (rb == null) {
            rb = gameObject.AddComponent<Rigidbody>();
        }
        rb.mass = 2000;
        rb.drag = 1;
        rb.angularDrag = 5;
        rb.useGravity = true;
        // Only Y stays free, so the piece falls straight down. Rotation is left free.
        rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        rb.isKinematic = false;
        dropped = true;
        EmitSmokeEffect();
        dorppintTime = Time.realtimeSinceStartup;
        if (this.gameObject.activeSelf) {
            //効果のパフォーマンスを高めるための予防策
            pauseTween[0].WaitTime = 4.0f;
            pauseTween[0].StartFlag = true;
        }
        //音の再生
        SingletonMonoBehaviour<SoundManager>.Instance.Play(62102);

    }

    private void OnCollisionEnter(Collision collision) {
        // Impact smoke needs the drop to have started more than 0.5 s of real time earlier, and
        // stops once emitCount passes 1, so at most two impact bursts occur.
        if (emitCount > 1 || !dropped) return;
        float t = Time.realtimeSinceStartup - dorppintTime;
        if (t > 0.5f) {
            EmitSmokeEffect();
            var camera = UiUtil.FindComponent<ShootingEngine.CameraObject>("MissionCommon:EnemyTimeManager/Camera");
            camera.ShakeCamera(2.0f, Vector3.one * 0.5f);
            emitCount++;
        }
    }
    private void EmitSmokeEffect() {
        // Smoke goes to the EmitPoint child if there is one, otherwise one unit above the centre
        // of the box collider.
        var center = transform.Find("EmitPoint");
        if (psBig == null) {
            psBig = GameObject.Find("DropSmokeEffect").GetComponent<ParticleSystem>();
        }
        if (center != null) {
            psBig.transform.position = center.position;
        } else {
            psBig.transform.position = GetComponent<BoxCollider>().bounds.center + Vector3.up * 1f;
        }
        psBig.Play();
        //音の再生
        SingletonMonoBehaviour<SoundManager>.Instance.Play(62102);

    }

    ParticleSystem psBig;
    int emitCount;
    float dorppintTime;

    bool dropped = false;
    PauseTween[] pauseTween = new PauseTween[3];
}
