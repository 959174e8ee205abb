/*
 * Makes a pillar a damageable enemy that swaps its model for a fracture model when broken and
 * reports the break to its StageDropPart. Init loads HP from the enemy master by CharacterID,
 * falling back to 1, and restores the intact model. Damage breaks the pillar once it is dead.
 * Break plays sound and smoke and starts a PauseTween, after which Update deactivates the object,
 * and then sends OnPillarBreak to the observer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class StageDropPartPillar : EnemyObject {

    public StageDropPart Observer { get; set; }

    [SerializeField] bool mainPillar;
    public bool IsMainPillar { get { return mainPillar; } }

    bool broken;
    public bool IsBroken { get { return broken; } set { Break(); } }
    PauseTween pauseTween;
    [SerializeField] float partsLife = 2f;
    [SerializeField] bool isBrakable = true;

    protected override void Init() {
        base.Init();
        enemyInfo = status.MasterData.EnemyMaster[CharacterID];
        armor = (enemyInfo == null) ? 1 : enemyInfo.HP;
        broken = false;
        pauseTween = GetComponent<PauseTween>();
        pauseTween.Initialized();
        var model = transform.Find("model");
        if (model != null) model.gameObject.SetActive(true);
        var fracture = transform.Find("fracture");
        if (fracture != null) fracture.gameObject.SetActive(false);
    }

    public void Initialize() {
        Init();
    }
    protected override void Start() {
        Init();
    }

    public override void Damage(WeaponMasterRecord weapon, Vector3 position, Vector3 normal, float forceMultiplier = 2.5f) {
        // A pillar that is not breakable ignores damage entirely.
        if (isBrakable) {
            base.Damage(weapon, position, normal, forceMultiplier);
            if (IsDead) {
                Break();
                // Main pillars use a different break sound id from the others.
                SingletonMonoBehaviour<SoundManager>.Instance.Play(mainPillar ? 62101 : 62100);
            } else {
                GetComponentInChildren<DamageFlash>().Flash(0, 0);
            }
        }
    }
    public void Break() {
        // Break runs at most once until Init resets broken, and it is skipped for inactive or
        // disabled pillars.
        if (IsBroken || !gameObject.activeInHierarchy || !enabled) return;
        if (enemyInfo != null) {
            SingletonMonoBehaviour<SoundManager>.Instance.Play(enemyInfo.SoundGroup, SoundVerbs.Die);
        }
        var model = transform.Find("model");
        if (model != null) model.gameObject.SetActive(false);
        var fracture = transform.Find("fracture");
        if (fracture != null) fracture.gameObject.SetActive(true);
        if (this.gameObject.activeSelf) {
            if (pauseTween != null) {
                //効果のパフォーマンスを高めるための予防策
                pauseTween.WaitTime = partsLife;
                pauseTween.StartFlag = true;
            }
        }
        //エフェクトのパフォーマンスを高めるための予防策
        var psSmall = GameObject.Find("DropSmokeSmallEffect").GetComponent<ParticleSystem>();
        // Requires a Collider among the children. The smoke is placed two units below the centre
        // of its bounds.
        psSmall.transform.position = transform.GetComponentInChildren<Collider>().bounds.center + Vector3.down*2;
        psSmall.Emit(10);
        // broken is set before the observer is notified, so a Break reached again from the
        // observer returns early.
        broken = true;

        if (Observer != null) {
            ExecuteEvents.Execute<IPillarBreakEvent>(Observer.gameObject, null, (x, y) => x.OnPillarBreak(this));
        }
    }

    void Update() {
        if (pauseTween.EndFlag) {
            this.gameObject.SetActive(false);
        }
    }
}
