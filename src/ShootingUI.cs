/*
 * Keeps the shooting HUD in step with the game, both in regular missions and in quest mode, which
 * the static QuestSelectMenuViewModel.questFlag selects. Game systems push changes through the
 * event interfaces (damage, energy, score, weapon, boss life and phase, quest count and time,
 * shoot-up time), and each handler writes sliders, texts or DOTween tweens. Update also polls
 * GameStatus every frame for gauge colours, pausing, charge, alerts, the skip and next buttons and
 * HUD visibility. ShowUI hides or shows the HUD by fading Graphic alphas: IsUIVisible reports
 * whether hideGraphic is null, and uiFading turns away a second fade until the first ends. In
 * quest mode, Start pauses behind a start screen, and Update resumes play and sends the start
 * messages once Submit is pressed. Retry and give-up fade the black panel in fully before loading
 * another scene.
 */
using DG.Tweening;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ゲーム全体のUIを操作する
/// </summary>
public class ShootingUI : MonoBehaviour, IScoreChangedEvent, IRecoverArmorEvent, IDamageEvent, IRecoverEnergyEvent, IConsumeEnergyEvent, IWeaponSelectedEvent, IBossLifeGaugeEvent, IBossPhaseChangedEvent, IMissionClearEvent, IMissionFailedEvent, IShootUpTimeEvent, IQuestEvent, ICountQuestEvent, ITimeQuestEvent, IQuestClearEvent, IQuestFailedEvent, ITraining_FastShot
{
    /// <summary>
    /// Source of the armor, energy, pause, score and UI visibility values. Most methods read it
    /// without a null check, so it must be assigned in the inspector.
    /// </summary>
    [SerializeField]
    #region GameStatus
    private GameStatus status;

    /// <summary>
    /// Quest-side state. UpdateSkip reads its State every frame even in regular missions, so it has
    /// to be assigned there too.
    /// </summary>
    [SerializeField]
    private QuestGameStatus questGameStatus;
    #endregion

    #region Armor
    /// <summary>
    /// 耐久力
    /// </summary>
    [SerializeField]
    private Text armor;

    /// <summary>
    /// 耐久力の最大値
    /// </summary>
    [SerializeField]
    private Text maxArmor;

    /// <summary>
    /// E（エネルギー）
    /// </summary>
    [SerializeField]
    private Text energy;

    /// <summary>
    /// 耐久力ゲージ
    /// </summary>
    [SerializeField]
    private Slider armorGauge;

    /// <summary>
    /// 低耐久力アラート
    /// </summary>
    [SerializeField]
    private Blink armorAlert;
    #endregion

    #region Energy
    /// <summary>
    /// E（エネルギー）ゲージ
    /// </summary>
    [SerializeField]
    private Slider energyGauge;

    /// <summary>
    /// 低エネルギーアラート
    /// </summary>
    [SerializeField]
    private Blink energyAlert;

    /// <summary>
    /// チャージゲージ
    /// </summary>
    [SerializeField]
    private Slider chargeGauge;
    #endregion

    #region Sprite
    /// <summary>
    /// 耐久力ゲージ
    /// </summary>
    [SerializeField]
    private Image armorGaugeBar;

    /// <summary>
    /// エネルギーゲージ
    /// </summary>
    [SerializeField]
    private Image energyGaugeBar;

    /// <summary>
    /// 武器の画像
    /// </summary>
	[SerializeField]
    private Image weaponImage;

    /// <summary>
    /// 武器の名前
    /// </summary>
	[SerializeField]
    private Text weapon;

    [SerializeField]
    private Image weaponImage2;
    [SerializeField]
    private Text weapon2;

    #endregion

    /// <summary>
    /// 耐久力が少ないと表示する
    /// </summary>
    [SerializeField]
    private Gradient lowArmorColor;

    /// <summary>
    /// エネルギーが少ないと表示する
    /// </summary>
    [SerializeField]
    private Gradient lowEnergyColor;

    /// <summary>
    /// 緊急チャージの色
    /// </summary>
    [SerializeField]
    private Gradient emargencyColor;

    /// <summary>
    /// ゲージの色
    /// </summary>
    [SerializeField]
    private Color gaugeColor;

    /// <summary>
    /// 通信関連の表記を制御する
    /// </summary>
    [SerializeField]
    private CallController callController;

    /// <summary>
    /// ボスの残り体力
    /// </summary>
    [SerializeField]
    private Slider bossLifeGauge;

    /// <summary>
    /// 武器の画像
    /// </summary>
    [SerializeField]
    private Sprite[] weaponImages;

    /// <summary>
    /// ミッションクリアUI
    /// </summary>
    [SerializeField]
    private GameObject missionClear;

    /// <summary>
    /// ミッション失敗UI
    /// </summary>
    [SerializeField]
    private GameObject missionFailed;

    /// <summary>
    /// シューティングタイム
    /// </summary>
    [SerializeField]
    private GameObject shootUpTime;

    /// <summary>
    /// シューティングタイムの制限時間
    /// </summary>
    [SerializeField]
    private Text shootUpTimeTime;

    /// <summary>
    /// シューティングタイムのボーナス
    /// </summary>
    [SerializeField]
    private EDFText shootUpTimeBonus;

    /// <summary>
    /// シューティングタイムの撃破
    /// </summary>
    [SerializeField]
    private EDFText shootUpKillCount;

    /// <summary>
    /// シューティングタイムの報酬
    /// </summary>
    [SerializeField]
    private Transform[] shootUpReward;

    /// <summary>
    /// フェード用パネル
    /// </summary>
    [SerializeField]
    private Image fadePanel;

    /// <summary>
    /// Boost燃費
    /// </summary>
    [SerializeField]
    private Animation boost;

    /// <summary>
    /// スコア文字列
    /// </summary>
    [SerializeField]
    private ImageNum score;

    /// <summary>
    /// ハイスコア
    /// </summary>
    [SerializeField]
    private ImageNum highScore;

    /// <summary>
    /// UIの表示・非表示を行うオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] hideEventObject;

    /// <summary>
    /// UIの非表示フェード完了時に非アクティブ化するオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] deactiveEventObject;

    /// <summary>
    /// ボスのゲージの色
    /// </summary>
    [SerializeField]
    private Color[] bossGougeColors;

    /// <summary>
    /// ボスの体力ゲージ
    /// </summary>
    [SerializeField]
    private Image bossLifeGaugeBar;

    /// <summary>
    /// ボス体力ゲージ下地の次段階
    /// </summary>
    [SerializeField]
    private Image bossNextLifeGagueBar;

    /// <summary>
    /// ダメージ時に点灯するパネル
    /// </summary>
    [SerializeField]
    private Image damageFlash;

    /// <summary>
    /// ブースト使用時に点灯するパネル
    /// </summary>
    [SerializeField]
    private Image boostFlash;

    /// <summary>
    /// ムービースキップ
    /// </summary>
    [SerializeField]
    private GameObject skip;

    /// <summary>
    /// ミッションコンテニューボタン
    /// </summary>
    [SerializeField]
    private GameObject next;

    #region 変数(Quest)
    /// <summary>
    /// 敵を倒す数を表示するUIゲージ
    /// </summary>
    [SerializeField]
    private Slider questProgressBar_Gauge;

    /// <summary>
    /// 敵を倒す数を表示するUIゲージのエフェクト画像
    /// </summary>
    [SerializeField]
    private Image questProgressBar_Gauge_EffectImage;

    /// <summary>
    /// UI情報まとめ
    /// </summary>
    [SerializeField]
    private GameObject questUI;

    /// <summary>
    /// 進行度数値表示
    /// </summary>
    [SerializeField]
    private GameObject questUIImageObj_Progerss;

    /// <summary>
    /// 時間表示
    /// </summary>
    [SerializeField]
    private GameObject QuestUIImageObj_Time;

    /// <summary>
    /// クエスト開始シーン
    /// </summary>
    [SerializeField]
    private GameObject questStartUI;

    /// <summary>
    /// クエストのタイトルの表示
    /// </summary>
    [SerializeField]
    private Text questStartTitleText;

    /// <summary>
    /// クエストの説明の表示
    /// </summary>
    [SerializeField]
    private Text questDescriptionText;

    /// <summary>
    /// クエスト開始時丸々隠すUI
    /// </summary>
    [SerializeField]
    private GameObject[] hideUI;

    /// <summary>
    /// クエストクリアUI
    /// </summary>
    [SerializeField]
    private GameObject questClear;

    /// <summary>
    /// クエスト失敗UI
    /// </summary>
    [SerializeField]
    private GameObject questFailed;

    /// <summary>
    /// 武器UIを消す用のオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] noWeaponObj;

    #endregion

    /// <summary>
    /// フェード用パネル
    /// </summary>
    [SerializeField]
    private Fade fade;

    #region UIColor
    /// <summary>
    /// COMBO用のUIを取るやつ
    /// </summary>
    [SerializeField]
    private GameObject ComboObject;

    /// <summary>
    /// 押し方のタイプによって使わないやつを見えなくするオブジェクト配列
    /// </summary>
    [SerializeField]
    private GameObject[] ButtonUsages;

    #endregion

    /// <summary>
    /// 色の変わる速さ
    /// </summary>
    private const float colorSpeed = 0.5f;

    /// <summary>
    /// 耐久力ゲージの接続手
    /// </summary>
    private Tweener armorTweener;

    /// <summary>
    /// ダメージフラッシュの接続手
    /// </summary>
    private Tweener damageFlashTweener;

    /// <summary>
    /// Handle to the running progress-bar tween from OnProgressBar. It is non-null only while that
    /// tween runs and is reset in the tween's completion callback.
    /// </summary>
    private Tweener questProgress;

    /// <summary>
    /// ミッションを始めるスタートボタンを押したらtrue。目標数を上回っていたらfalseに戻り、TimeSwitchから始まる。
    /// 同じくTrue返しでWaveSwitch中に目標数を上回っていたらすぐにクエストOK画面へ移行。
    /// </summary>
    public static bool questStartFlag = false;

    /// <summary>
    /// クエスト開始画面でボタン入力を受け付けるか
    /// </summary>
    public bool questActiveButton;

    /// <summary>
    /// このスクリプトがついてるオブジェクトを参照する関係で一度きりしかOnStartを実行できないと思われたので、それでも再プレイできるように作ったカウンター。ミッションが何周目でも開始時に値が0に戻り、スタートボタンを押したときにインクリメントされる。
    /// </summary>
    private int count;

    /// <summary>
    /// 読み込まれたミッション番号
    /// </summary>
    private int loadedMissionNo;

    /// <summary>
    /// 時間の色変えのフラグ
    /// </summary>
    private bool changeColorFlag;

    /// <summary>
    /// タイム表示の色変え用のタイマー
    /// </summary>
    private Tween timeColor;

    /// <summary>
    /// 早撃ち時間計測.
    /// </summary>
    private bool fastShotTimeFlag;

    /// <summary>
    /// システムオーバーレイのコールバック
    /// </summary>
    private Callback<GameOverlayActivated_t> m_GameOverlayActivade;

    /// <summary>
    /// SystemUIがオーバーレイされているか
    /// </summary>
    private bool isSystemUiOverlaid;

    /// <summary>
    /// バックグランド実行されているか
    /// </summary>
    private bool isInBackgroundExecution;


    /// <summary>
    /// 非表示中のUIリスト
    /// </summary>
    private Dictionary<Graphic, float> hideGraphic;

    /// <summary>
    /// UIが移行中か
    /// </summary>
    private bool uiFading;

    /// <summary>
    /// SE管理リスト
    /// </summary>
    private Dictionary<int, bool> soundIds = new Dictionary<int, bool>();

    /// <summary>
    /// デバッグ用のUI表示状態
    /// </summary>
    public enum DebugUIVisibility
    {
        /// <summary>
        /// None leaves HUD visibility to GameStatus. Hide or Show makes UpdateVisibility force the
        /// hideEventObject entries (except one named Targets) and the Call canvas graphics off or
        /// on, on every frame it runs.
        /// </summary>
        None,
        Hide,
        Show
    }

    /// <summary>
    /// OSオーバーレイが起こったか
    /// </summary>
    public static bool isOverlayEnable { get; set; }

    /// <summary>
    /// オーバーレイのコールバックを登録
    /// </summary>
    private void OnEnable()
    {
        // Registers the overlay handler each time the component is enabled. The handler only sets
        // the static isOverlayEnable, which UpdatePause reads on later frames.
        this.m_GameOverlayActivade = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivade);
    }

    /// <summary>
    /// スコア変更時
    /// </summary>
    /// <param name="score"></param>
    public void OnScoreChanged(long score)
    {
        // Both displays re-read their values instead of taking the argument: the current score
        // from CommonData.TotalScore and the best from status.HighScore.
        UpdateScore();
        UpdateHighScore();
    }

    /// <summary>
    /// 計測フラグ
    /// </summary>
    /// <param name="flag"></param>
    public void OnTime(bool flag)
    {
        // While true, the quest branch of Update adds Time.deltaTime to
        // questGameStatus.FastShotTime each frame and redraws the fast-shot text.
        this.fastShotTimeFlag = flag;
    }

    /// <summary>
    /// ダメージを受けた時
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public void OnDamage(float from, float to)
    {
        // ゲージ値処理
        if (this.armorTweener != null)
        {
            DOTween.Kill(this.armorTweener.id, true);
        }
        // The tween starts at the gauge's present value rather than at from, so a hit landing
        // during an earlier animation continues from wherever the bar is. For example, a bar
        // showing 70 with to = 50 slides from 70 to 50 over 0.25 s, and each step goes through
        // OnUpdateArmor.
        this.armorTweener = DOTween.To
        (
            x => this.OnUpdateArmor(x),
            this.armorGauge.value,
            to,
            0.25f
        )
        .OnComplete(() =>
        {
            // Clearing the handle tells the next armor change that there is no tween to finish
            // first.
            this.armorTweener = null;
        });

        // 画面中央の白フラッシュ処理
        this.damageFlash.gameObject.SetActive(true);
        if (this.damageFlashTweener != null)
        {
            // The flash is restarted from white. The old tween is killed without completing, as
            // its completion would deactivate the object mid-flash.
            this.damageFlashTweener.Kill();
        }
        // Resetting to opaque white before DOFade makes each hit restart the flash at full
        // strength. It then fades to clear over 0.5 s before the panel is switched off.
        this.damageFlash.color = Color.white;
        this.damageFlashTweener = this.damageFlash.DOFade(0.0f, 0.5f)
            .OnComplete(() =>
            {
                this.damageFlashTweener = null;
                this.damageFlash.gameObject.SetActive(false);
            });
    }

    /// <summary>
    /// アーマー回復時
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public void OnRecoverArmor(float from, float to)
    {
        // ゲージ値処理
        if (this.armorTweener != null)
        {
            DOTween.Kill(this.armorTweener.id, true);
        }
        // Same gauge tween as OnDamage but without the flash. Recoveries and hits share
        // armorTweener, so either can take over the other's animation.
        this.armorTweener = DOTween.To
        (
          x => this.OnUpdateArmor(x),
          this.armorGauge.value,
          to,
          0.25f
        )
        .OnComplete(() =>
        {
            this.armorTweener = null;
        });
    }

    /// <summary>
    /// アーマー値を更新
    /// </summary>
    /// <param name="value"></param>
    private void OnUpdateArmor(float value)
    {
        // The maximum is recomputed on every tween step. In quest mode it is the smaller of the
        // player's armor and the quest's armor, except that the listed quest Ids keep the player's
        // armor when it is larger. With player armor 1000 and quest armor 500, Id 1012 gets 1000
        // and any other Id gets 500.
        if (QuestSelectMenuViewModel.questFlag)
        {
            if (SingletonMonoBehaviour<CommonData>.Instance.Armor <= QuestSelectMenuViewModel.questData.Armor)
            {
                armorGauge.maxValue = SingletonMonoBehaviour<CommonData>.Instance.Armor;
            }
            else if (SingletonMonoBehaviour<CommonData>.Instance.Armor > QuestSelectMenuViewModel.questData.Armor)
            {
                if (QuestSelectMenuViewModel.questData.Id == 1012 ||　//トライアル
                    QuestSelectMenuViewModel.questData.Id == 1049 ||　//バグズ
                    QuestSelectMenuViewModel.questData.Id == 1052 ||　//ヴァスタール
                    QuestSelectMenuViewModel.questData.Id == 1057 ||　//ウォーカー
                    QuestSelectMenuViewModel.questData.Id == 1026 ||　//MOTHERSHIP
                    QuestSelectMenuViewModel.questData.Id == 1046)   //デッド
                {
                    armorGauge.maxValue = SingletonMonoBehaviour<CommonData>.Instance.Armor;
                }
                else
                {
                    armorGauge.maxValue = QuestSelectMenuViewModel.questData.Armor;
                }
            }
        }
        else
        {
            armorGauge.maxValue = SingletonMonoBehaviour<CommonData>.Instance.Armor;
        }
        // The bar follows the tweened value, while the text takes status.Armor directly. The
        // number therefore jumps to the final value while the bar is still moving.
        armorGauge.value = value;
        // With the "#" format the value is rounded to an integer and 0 prints as an empty string;
        // for example, 35.6 shows "36".
        this.armor.text = this.status.Armor.ToString("#");
    }

    /// <summary>
    /// E（エネルギー）消費
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public void OnConsumeEnergy(float from, float to)
    {
        // UpdateEnergy re-reads status rather than using from and to, so the gauge jumps to the
        // new value without a tween.
        UpdateEnergy();
    }

    /// <summary>
    /// E（エネルギー）回復
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="emargencyCharge"></param>
    /// <param name="chargeEnd"></param>
    public void OnRecoverEnergy(float from, float to, bool emargencyCharge, bool chargeEnd)
    {
        // Handled the same way as consumption. The emergency colour comes from UpdateColors
        // polling status.IsEmargencyCharge, not from the flags passed here.
        UpdateEnergy();
    }

    /// <summary>
    /// 武器が選ばれた
    /// </summary>
    /// <param name="oldWeapon"></param>
    /// <param name="newWeapon"></param>
    public void OnWeaponSelected(WeaponMasterRecord oldWeapon, WeaponMasterRecord newWeapon)
    {
        // UpdateWeapon reads status.CurrWeapon rather than the records passed in.
        UpdateWeapon();
    }

    /// <summary>
    /// このスクリプトがついたオブジェクトを有効化したら実行
    /// </summary>
    private void Awake()
    {
        // Runs before Start and again from Init. In quest mode it raises the static questStartFlag
        // so that Update waits on the start screen, and it hides the HUD with a 0.01 s fade so it
        // disappears almost at once.
        if (QuestSelectMenuViewModel.questFlag)
        {
            questStartFlag = true;
            changeColorFlag = false;            //時間表示の色変えフラグをオフ
            ShowUI(false, 0.01f);               //UIを非表示
        }
    }

    /// <summary>
    /// UIの初期化
    /// </summary>
    private void Start()
    {
        // Needs a SceneSet in the scene. With none, reading MissionNo throws and the rest of this
        // setup does not run.
        this.loadedMissionNo = FindObjectOfType<SceneSet>().MissionNo;
        // Cleared so that voice lines which Call refused as already played can play again after
        // Init re-runs Start.
        soundIds.Clear();
        // InitArmor sets the gauge maximum before writing the value; the other readouts are then
        // filled from status and CommonData.
        this.InitArmor();
        this.UpdateEnergy();
        this.UpdateScore();
        this.UpdateHighScore();
        this.UpdateWeapon();
        this.UpdateCharge();
        if (!QuestSelectMenuViewModel.questFlag)
        {
            // A zero fade time applies status.IsUiVisible at once instead of using the default 0.5
            // s fade.
            this.UpdateVisibility(0);

            // チュートリアルはUIを非表示にしておく
            if (SingletonMonoBehaviour<CommonData>.Instance.Period == 0)
            {
                // Period 0 starts with the HUD hidden. UpdateVisibility in Update shows it on a
                // later frame whenever status.IsUiVisible reads true.
                ShowUI(false, 0.01f);
            }

            questUI.SetActive(false);
            questStartUI.SetActive(false);
            fade.gameObject.SetActive(false);
        }
        else
        {
            // Resetting count re-arms the start-screen Submit check in Update, which runs only
            // while count is below 1.
            count = 0;
            changeColorFlag = false;                 //フラグを戻す。

            // A zero-time fade sets the black panel straight to alpha 0.
            this.Fade(0f, 0f, null);                // パネルを透明にしておく
            questActiveButton = false;
            ShowUI(false, 0.01f);
            // The quest readouts stay invisible through the CanvasGroup until QuestShowUI sets its
            // alpha back to 1 after Submit.
            questUI.GetComponent<CanvasGroup>().alpha = 0f;
            this.questStartTitleText.text = QuestSelectMenuViewModel.questData.Title;
            this.questDescriptionText.text = QuestSelectMenuViewModel.questData.Description;

            //進行度数値初期化
            if (questGameStatus.State != QuestStates.EndureQuest)
            {
                // EndureQuest measures the bar in AchievementConditionTime; every other quest type
                // measures it in AchievementConditionCount.
                questProgressBar_Gauge.maxValue = QuestSelectMenuViewModel.questData.AchievementConditionCount;
            }
            else
            {
                questProgressBar_Gauge.maxValue = QuestSelectMenuViewModel.questData.AchievementConditionTime;
                questProgressBar_Gauge.value = 0;
            }

            //進行度表示をオフに。
            if (QuestSelectMenuViewModel.questData.SubType == QuestType.None&&
                !(QuestSelectMenuViewModel.questData.Id == 1036)
                )
            {
                // Quests without a sub type hide the numeric progress, except Id 1036.
                questUIImageObj_Progerss.gameObject.SetActive(false);
            }

            //BossQuestの時にライフバーを消す（完成画面に残ってしまうから）
            if (QuestSelectMenuViewModel.questData.MainType == QuestStates.BossQuest)
            {
                // The boss bar is hidden here and kept hidden by Update while the start screen is
                // up. It is shown when Submit is pressed.
                questProgressBar_Gauge.gameObject.SetActive(false);
                this.OnShowBossLifeGauge(false);
            }

            //COMBO以外の時に消すUI
            if (QuestSelectMenuViewModel.questData.MainType != QuestStates.ComboQuest)
            {
                ComboObject.SetActive(false);
            }

            //特定のクエストの武器UIを消す用
            if (QuestSelectMenuViewModel.questData.MainType == QuestStates.MoveQuest || QuestSelectMenuViewModel.questData.MainType == QuestStates.EndureQuest)
            {
                // Move and Endure quests hide the weapon panel (the parent of the weapon name) and
                // every ButtonUsages object.
                weapon.transform.parent.gameObject.SetActive(false);
                foreach(GameObject obj in ButtonUsages)
                {
                    obj.SetActive(false);
                }
            }

            // 0/20表示
            this.questUIImageObj_Progerss.GetComponent<Text>().text = 0 + "/" + QuestSelectMenuViewModel.questData.AchievementConditionCount;

            switch (questGameStatus.State)
            {
                #region 押しや(DefenceQuestとEndureQuestは例外あり)
                case QuestStates.DefenseQuest:                 //防衛クエストの場合は、満タンから開始
                    // Defense quests start full: with an AchievementConditionCount of 20, both the
                    // text and the gauge read 20/20. Later OnQuestCheckCount calls move them from
                    // there.
                    questUIImageObj_Progerss.GetComponent<Text>().text = QuestSelectMenuViewModel.questData.AchievementConditionCount + "/" + QuestSelectMenuViewModel.questData.AchievementConditionCount;
                    questProgressBar_Gauge.value = questProgressBar_Gauge.maxValue = QuestSelectMenuViewModel.questData.AchievementConditionCount;
                    break;

                case QuestStates.EndureQuest:
                    questProgressBar_Gauge.value = 0;
                    break;

                default:
                    questProgressBar_Gauge.value = 0;
                    break;

                    #endregion
            }

            // The coroutine pauses the game and opens the start screen. Update then waits for
            // Submit.
            StartCoroutine(ShowQuestStartUI());
        }
    }

    /// <summary>
    /// クエスト開始UIを表示する
    /// </summary>
    /// <returns></returns>
    public IEnumerator ShowQuestStartUI()
    {

        // Quest 1036 also schedules Mission6Controller.SkipM6_OpenArms for one frame later. Both
        // paths wait 0.5 s before calling Pauser.Pause.
        if (QuestSelectMenuViewModel.questData.Id == 1036)
        {
            SingletonMonoBehaviour<CoroutineCommon>.Instance.CallWaitForOneFrame(() =>
            {
                Mission6Controller.SkipM6_OpenArms();
            }
            );
            yield return new WaitForSeconds(0.5f);
            Pauser.Pause();
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            Pauser.Pause();
        }


        // The fade image is set to a plain fade with a cutout range of 1 before FadeOut runs
        // below.
        fade.GetComponent<FadeImage>().Type = FadeType.Fade;
        fade.cutoutRange = 1f;

        // The InverseProjector is looked up by path under MissionCommon:Camera. When
        // status.MissionNo is 6, the third Inverse argument is 0 instead of 1000.
        InverseProjector inverse = UiUtil.FindComponent<InverseProjector>("MissionCommon:Camera");
        //ゼロ距離夜明け以外は実行
        if (status.MissionNo != 6)
        {
            inverse.Inverse(4f, 0f, 1000f);
        }
        else
        {
            inverse.Inverse(4f, 0f, 0f);
        }

        yield return new WaitForSeconds(0.5f);
        // The start screen appears only when FadeOut's callback runs. Update ignores Submit until
        // questActiveButton is set true.
        fade.FadeOut(0.5f, () =>
        {
            questStartUI.SetActive(true);
        });
    }


    #region 再初期化
    /// <summary>
    /// Re-runs the lifecycle setup in place. Awake raises questStartFlag again before Start resets
    /// count, so the start screen and the Submit wait come back; the armor bar is then refreshed
    /// and the quest-failed panel hidden.
    /// </summary>
    public void Init()
    {

        this.Awake();
        this.Start();
        this.OnUpdateArmor(this.status.Armor);

        this.questFailed.SetActive(false);
    }
    #endregion

    /// <summary>
    /// バックグラウンド移行前のタイムスケール
    /// </summary>
    private float prevTimeScale = 1f;

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // In quest mode the status-driven refreshes stop while status.IsPausing. Visibility, the
        // start-screen input and the fast-shot timer keep running regardless.
        if (QuestSelectMenuViewModel.questFlag)
        {
            if (!status.IsPausing)
            {
                UpdateColors();
                UpdatePause();
                UpdateCharge();
                UpdateAlerts();
                UpdateSkip();
            }
            UpdateVisibility();         // Visible系はPauseしてても実行

            #region 開始前のボタン入力待ち
            // Start-screen wait. It is active only while count is still 0 after Start and
            // questStartFlag holds.
            if (questStartFlag && count < 1)
            {
                if (QuestSelectMenuViewModel.questData.MainType == QuestStates.BossQuest)
                {
                    OnShowBossLifeGauge(false);
                }

                // Submit counts only once questActiveButton is true. count++ stops this block from
                // firing again, even though questStartFlag stays true for another 0.25 s.
                if (SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Submit) && questActiveButton)
                {
                    status.PauseReSortieCoroutineFlag = false;
                    count++;
                    questStartUI.GetComponentInChildren<QuestStartUI>().EndTween();
                    if (QuestSelectMenuViewModel.questData.MainType == QuestStates.BossQuest)
                    {
                        OnShowBossLifeGauge(true);
                    }
                    // The true argument makes both DelayedCall delays run on unscaled time, so
                    // they fire whatever the time scale is.
                    DOVirtual.DelayedCall(0.5f, () =>
                    {
                        questStartUI.SetActive(false);
                    }, true);
                    DOVirtual.DelayedCall(0.25f, () =>
                    {
                        questStartFlag = false;
                    }, true);
                    // The HUD is shown and play resumes first. The count, combo and time start
                    // messages then go to questGameStatus, followed by the BGM.
                    QuestShowUI();
                    Pauser.Resume();
                    questGameStatus.SendGameStateTaskMessage(CountQuestTaskMessages.TimeStart);
                    questGameStatus.SendGameStateTaskMessage(ComboQuestTaskMessages.TimeStart);
                    questGameStatus.SendGameStateTaskMessage(TimeQuestTaskMessages.Start);
                    questGameStatus.BGMPlay();
                }
            }

            #endregion

            if (fastShotTimeFlag)
            {
                questGameStatus.FastShotTime += Time.deltaTime;
                // Formats seconds and hundredths; for example, 3.456 gives "3:45". The target is
                // the Text on the second child of FastShootingUI.
                questGameStatus.FastShootingUI.transform.GetChild(1).GetComponent<Text>().text = string.Format("{0:d}:{1:d02}", Mathf.FloorToInt(questGameStatus.FastShotTime), (int)(questGameStatus.FastShotTime * 100) % 100);
            }
        }
        else if (!status.IsPausing)
        {
            // Pause中は実行しない
            UpdateColors();
            UpdatePause();
            UpdateCharge();
            UpdateVisibility();
            UpdateAlerts();
            UpdateSkip();
        }
    }

    /// <summary>
    /// ミッション成功後ムービー以外はskipに変更
    /// </summary>
    private void UpdateSkip()
    {
        // Task value 0 of the Event or clear state is cast to bool. The Event case shows skip,
        // either clear case shows next, and anything else hides both; this is re-evaluated on
        // every unpaused frame.
        if (status.State == GameStates.Event && (bool)status.GetGameStateTaskValue(GameStates.Event, 0))
        {
            skip.SetActive(true);
            next.SetActive(false);
        }
        else if (status.State == GameStates.MissonClear && (bool)status.GetGameStateTaskValue(GameStates.MissonClear, 0) ||
                 questGameStatus.State == QuestStates.QuestClear && (bool)questGameStatus.GetQuestGameStateTaskValue(QuestStates.QuestClear, 0))
        {
            skip.SetActive(false);
            next.SetActive(true);
        }
        else
        {
            skip.SetActive(false);
            next.SetActive(false);
        }
    }

    /// <summary>
    /// 耐久力、Eｘの低下アラート
    /// </summary>
    private void UpdateAlerts()
    {
        // The thresholds are absolute status values (25 energy, 35 armor), not percentages. Both
        // alerts stay off while the HUD is hidden.
        this.energyAlert.gameObject.SetActive(this.IsUIVisible && this.status.Energy <= 25);
        this.armorAlert.gameObject.SetActive(this.IsUIVisible && this.status.Armor <= 35);
    }

    /// <summary>
    /// 各パラメータの減少に従って色を変える
    /// </summary>
    private void UpdateColors()
    {
        // Gradients are sampled at realtimeSinceStartup modulo 0.5, so the colour loops over the 0
        // to 0.5 part of each gradient every half second, independent of time scale; at 12.3 s it
        // samples 0.3. Emergency charge takes priority over low energy.
        Color armorColor = this.gaugeColor;
        if (this.status.IsArmorLow)
        {
            armorColor = this.lowArmorColor.Evaluate(Time.realtimeSinceStartup % colorSpeed);
        }

        Color energyColor = this.gaugeColor;
        if (this.status.IsEmargencyCharge)
        {	// 緊急チャージ
            energyColor = this.emargencyColor.Evaluate(Time.realtimeSinceStartup % colorSpeed);
        }
        else if (this.status.IsEnergyLow)
        {
            energyColor = this.lowEnergyColor.Evaluate(Time.realtimeSinceStartup % colorSpeed);
        }

        this.armorGaugeBar.color = armorColor;
        this.energyGaugeBar.color = energyColor;
    }

    /// <summary>
    /// 耐久力を初期化
    /// </summary>
    private void InitArmor()
    {
        // Regular missions take the maximum straight from CommonData. Quests apply the same Id
        // rule as OnUpdateArmor and also write the maximum text and fill the bar.
        if (!QuestSelectMenuViewModel.questFlag)
        {
            this.armorGauge.maxValue = SingletonMonoBehaviour<CommonData>.Instance.Armor;
            this.maxArmor.text = SingletonMonoBehaviour<CommonData>.Instance.Armor.ToString("#");
        }
        else
        {
            if (SingletonMonoBehaviour<CommonData>.Instance.Armor > QuestSelectMenuViewModel.questData.Armor)
            {
                if (QuestSelectMenuViewModel.questData.Id == 1012 ||
                    QuestSelectMenuViewModel.questData.Id == 1049 ||
                    QuestSelectMenuViewModel.questData.Id == 1052 ||
                    QuestSelectMenuViewModel.questData.Id == 1057 ||
                    QuestSelectMenuViewModel.questData.Id == 1026 ||
                    QuestSelectMenuViewModel.questData.Id == 1046)
                {
                    this.armorGauge.maxValue = SingletonMonoBehaviour<CommonData>.Instance.Armor;
                    this.maxArmor.text = SingletonMonoBehaviour<CommonData>.Instance.Armor.ToString("#");
                }
                else
                {
                    this.armorGauge.maxValue = QuestSelectMenuViewModel.questData.Armor;
                    this.maxArmor.text = QuestSelectMenuViewModel.questData.Armor.ToString("#");
                }
            }
            else if (SingletonMonoBehaviour<CommonData>.Instance.Armor <= QuestSelectMenuViewModel.questData.Armor)
            {
                this.armorGauge.maxValue = SingletonMonoBehaviour<CommonData>.Instance.Armor;
                this.maxArmor.text = SingletonMonoBehaviour<CommonData>.Instance.Armor.ToString("#");
            }

            this.armorGauge.value =this.armorGauge.maxValue;
        }

        // Finally the bar value becomes status.Armor through OnUpdateArmor, which also recomputes
        // maxValue.
        this.OnUpdateArmor(this.status.Armor);
    }

    /// <summary>
    /// E（エネルギー）を更新
    /// </summary>
    private void UpdateEnergy()
    {
        this.energyGauge.maxValue = this.status.MaxEnergy;
        this.energyGauge.value = this.status.Energy;
        if (!QuestSelectMenuViewModel.questFlag)
        {
            // Regular missions show a floored percentage; for example, 37.5 out of 50 gives "75
            // %". Quests show the raw Energy value, floored, with a % sign.
            this.energy.text = string.Format("{0} %", Mathf.FloorToInt((this.status.Energy * 100) / this.status.MaxEnergy));
        }
        else
        {
            this.energy.text = string.Format("{0} %", Mathf.FloorToInt((this.status.Energy)));
        }

        if (this.status.CanBoost)
        {
            // Checking IsPlaying first avoids restarting the clip on every call. PlayMode.StopAll
            // stops the opposite clip.
            if (!this.boost.IsPlaying("BoostON"))
            {
                this.boost.Play("BoostON",PlayMode.StopAll);
            }
        }
        else
        {
            if (!this.boost.IsPlaying("BoostOFF"))
            {
                this.boost.Play("BoostOFF",PlayMode.StopAll);
            }
        }
    }

    /// <summary>
    /// スコアを更新
    /// </summary>
    private void UpdateScore()
    {
        // Capped at 9,999,999,999 so the displayed number has at most ten digits.
        score.Value = Math.Min(9999999999, SingletonMonoBehaviour<CommonData>.Instance.TotalScore);
    }

    /// <summary>
    /// ハイスコアを更新
    /// </summary>
    private void UpdateHighScore()
    {
        highScore.Value = Math.Min(9999999999, status.HighScore);
    }

    /// <summary>
    /// 武器を更新
    /// </summary>
    private void UpdateWeapon()
    {
        if (!QuestSelectMenuViewModel.questFlag)
        {
            this.weapon.text = SingletonMonoBehaviour<TextManager>.Instance.GetText("Weapon/" + this.status.CurrWeapon.ID.ToString() + "/Name");
            // The sprite is indexed by weapon TypeID, so weaponImages needs an element for every
            // TypeID in use; otherwise an index exception is thrown.
            this.weaponImage.sprite = weaponImages[this.status.CurrWeapon.TypeID];
        }
        else
        {
            QuestData temp = QuestSelectMenuViewModel.questData;

            if(temp.MainType == QuestStates.EndureQuest)
            {
                // Endure quests hide the noWeaponObj entries instead of writing weapon info.
                foreach (GameObject o in noWeaponObj)
                {
                    o.SetActive(false);
                }
            }
            else
            {
                this.weapon.text = SingletonMonoBehaviour<TextManager>.Instance.GetText("Weapon/" + this.status.CurrWeapon.ID.ToString() + "/Name");
                this.weaponImage.sprite = weaponImages[this.status.CurrWeapon.TypeID];
            }
        }
    }

    /// <summary>
    /// チャージを更新
    /// </summary>
    private void UpdateCharge()
    {
        this.chargeGauge.value = this.status.ChargeRate;
    }

    /// <summary>
    /// デバッグ用にUIの表示非表示を変更
    /// </summary>
    public DebugUIVisibility DebubIsUiVisible { get; set; }

    /// <summary>
    /// UIの表示、非表示を切り替える
    /// </summary>
    private void UpdateVisibility(float fadeTime = 0.5f)
    {
        // デバッグで表示制御したオブジェクトは常時非表示
        if (this.DebubIsUiVisible != DebugUIVisibility.None)
        {
            // Objects named Targets are left alone. The others have every child Graphic enabled or
            // disabled, and are themselves set active or inactive to match.
            foreach (GameObject g in hideEventObject)
            {
                // ターゲット表示部分は除く
                if (g.name == "Targets")
                {
                    continue;
                }

                Graphic[] G = g.GetComponentsInChildren<Graphic>();

                foreach (Graphic GG in G)
                {
                    GG.enabled = (this.DebubIsUiVisible == DebugUIVisibility.Show);
                }

                g.SetActive(this.DebubIsUiVisible == DebugUIVisibility.Show);
            }

            // 通信表示も切り替える
            var commonCanv = UiUtil.Find("MissionCommon:Canvas/FullHD/Call").GetComponentsInChildren<Graphic>();
            foreach (Graphic GG in commonCanv)
            {
                GG.enabled = (this.DebubIsUiVisible == DebugUIVisibility.Show);
            }
        }
        // Regular missions sync on every call. If ShowUI refuses because a fade is running, the
        // mismatch remains and the sync is retried next frame.
        if (!QuestSelectMenuViewModel.questFlag)
        {
            // ステータスのUIの表示状態が変化したら実行
            if (this.status.IsUiVisible != this.IsUIVisible)
            {
                this.ShowUI(this.status.IsUiVisible, fadeTime);
            }
        }
        //フラグがfalseの時のみ継続
        else if (!questStartFlag)
        {
            // Quests sync only after questStartFlag clears, so the HUD stays hidden behind the
            // start screen.
            if (this.status.IsUiVisible != this.IsUIVisible)
            {
                this.ShowUI(this.status.IsUiVisible, fadeTime);
            }
        }
    }


    /// <summary>
    /// ポーズを判定
    /// </summary>
    private void UpdatePause()
    {
        // The Pause key only sets status.IsPausing. In the overlay branch below, the game pauses
        // through status when pausing is allowed, and through Pauser directly otherwise.
        if (SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Pause) && this.status.IsAbleToPause)
        {
            this.status.IsPausing = true;
        }

        if (isOverlayEnable)
        {
            if (this.status.IsAbleToPause)
            {
                if (!this.status.IsPausing)
                {
                    this.status.IsPausing = true;
                }
            }
            else
            {
                if (!this.status.IsPausing)
                {
                    Pauser.Pause();
                }
            }
        }
        else
        {
            if (!this.status.IsAbleToPause)
            {
                // With no overlay and pausing not allowed, Pauser.Resume is called on every frame
                // that UpdatePause runs.
                Pauser.Resume();
            }
        }
    }


    /// <summary>
    /// オーバーレイのコールバック
    /// </summary>
    /// <param name="pCallback"></param>
    private void OnGameOverlayActivade(GameOverlayActivated_t pCallback)
    {
        // A nonzero m_bActive means the overlay opened. The flag is static, so all instances share
        // it.
        if (pCallback.m_bActive != 0)
        {
            isOverlayEnable = true;
        }
        else
        {
            isOverlayEnable = false;
        }
    }

    /// <summary>
    /// バックグラウンド実行に入ると同じ理由でとまるので字句ポーズをとるように
    /// </summary>
    /// <param name="pauseStatus"></param>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Going to the background requests a status pause when allowed, then stores Time.timeScale
        // and sets it to 0. Returning restores the stored value, which starts at 1.
        if (pauseStatus && !status.IsPausing && status.IsAbleToPause)
        {
            status.IsPausing = true;
        }
        if (pauseStatus)
        {
            prevTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = prevTimeScale;
        }
    }

    #region 通信
    /// <summary>
    /// 再生済みのセリフかチェック
    /// </summary>
    /// <param name="soundId"></param>
    /// <returns></returns>
    public bool HasVoicePlayed(int soundId)
    {
        // Only key presence matters here; the stored true value is not read.
        return this.soundIds.ContainsKey(soundId);
    }

    /// <summary>
    /// 通信：全てのメッセージが再生された
    /// </summary>
    /// <returns></returns>
    public bool IsCallingEmpty()
    {
        return this.callController.IsEmpty();
    }

    /// <summary>
    /// メッセージを通信で表示する
    /// </summary>
    /// <param name="soundId"></param>
    /// <param name="text"></param>
    /// <param name="faceId"></param>
    /// <param name="name"></param>
    /// <param name="time"></param>
    public void Call(int soundId, string text, int faceId, string name, float time)
    {
        // 同じIDを２回表示したら無視
        if (this.HasVoicePlayed(soundId))
        {
            return;
        }
        // The id is marked before the message is displayed, so the same soundId is refused until
        // Start clears the dictionary.
        this.soundIds[soundId] = true;

        // とりあえずのWordMasterRecord作成
        WordMasterRecord record = new WordMasterRecord();
        // The record's fields, including non-public ones, are written by name through reflection.
        // If any name stops matching, GetField returns null and SetValue throws
        // NullReferenceException.
        Type type = typeof(WordMasterRecord);
        BindingFlags flag = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        type.GetField("Name_", flag).SetValue(record, name);
        type.GetField("FaceID_", flag).SetValue(record, faceId);
        type.GetField("Word_", flag).SetValue(record, text);
        type.GetField("DisplayTime_", flag).SetValue(record, time);
        type.GetField("SoundID_", flag).SetValue(record, soundId);

        this.callController.Call(record);
    }

    /// <summary>
    /// 再生中の内容を中断する
    /// </summary>
    public void ClearCalling()
    {
        this.callController.ClearCalling();
    }
    #endregion


    /// <summary>
    /// フェードアウト／フェードインを行う
    /// </summary>
    /// <param name="alpha"></param>
    /// <param name="time"></param>
    public void Fade(float alpha, float time, Action callback = null)
    {
        // Tweens only the alpha, from the panel's current alpha to the target, with the colour
        // fixed to black. Fade(0.75f, 1f) from clear reaches 75% black in 1 s, and a time of 0
        // jumps at once; the optional callback runs on completion.
        DOTween.To
        (
            x => this.fadePanel.color = new Color(0.0f, 0.0f, 0.0f, x),
            this.fadePanel.color.a,
            alpha,
            time
        )
        .OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// ボスの体力バーの表示・非表示を行う
    /// </summary>
    /// <param name="show">表示状態</param>
    public void OnShowBossLifeGauge(bool show)
    {
        // Showing also replays the gauge's default Animation each time.
        this.bossLifeGauge.gameObject.SetActive(show);

        if (show)
        {
            this.bossLifeGauge.GetComponent<Animation>().Play();
        }
    }

    /// <summary>
    /// ボスの体力が変動した
    /// </summary>
    /// <param name="life"></param>
    public void OnBossLifeGaugeChanged(float life)
    {
        this.bossLifeGauge.value = life;
    }

    /// <summary>
    /// ボスの形態が変化し始めた
    /// </summary>
    /// <param name="phase"></param>
    /// <param name="maxPhase"></param>
    public void OnBossPhaseChanging(int phase, int maxPhase)
    {
    }

    /// <summary>
    /// ボスの形態が変わった
    /// </summary>
    /// <param name="phase"></param>
    /// <param name="maxPhase"></param>
    public void OnBossPhaseChanged(int phase, int maxPhase)
    {
        // Phases at or past maxPhase are ignored. The bar takes the colour of the current phase
        // and the backing bar takes the next one, or clear on the last phase: with maxPhase 3,
        // phase 0 shows colour 0 over colour 1 and phase 2 shows colour 2 over nothing.
        // bossGougeColors therefore needs maxPhase entries.
        if (phase >= maxPhase)
        {
            return;
        }
        this.bossLifeGaugeBar.color = this.bossGougeColors[phase];
        if (phase >= maxPhase - 1)
        {
            this.bossNextLifeGagueBar.color = Color.clear;
        }
        else
        {
            this.bossNextLifeGagueBar.color = this.bossGougeColors[phase + 1];
        }
        // Each new phase refills the slider to 1.
        this.bossLifeGauge.value = 1f;
    }

    /// <summary>
    /// ミッションクリア結果
    /// </summary>
    public void OnMissionClear()
    {
        this.missionClear.SetActive(true);
    }

    /// <summary>
    /// ミッションクリアの挙動終了
    /// </summary>
    public void OnMissionEnd()
    {
        // Dims the screen to 75% black over 1 s, with no callback.
        this.Fade(0.75f, 1f);
    }

    /// <summary>
    /// ミッション失敗
    /// </summary>
    public void OnMissionFailed()
    {
        this.missionFailed.SetActive(true);
        this.Fade(0.75f, 1f);
    }

    /// <summary>
    /// ミッションクエストクリア結果
    /// </summary>
    public void OnQuestClear()
    {
        this.questClear.SetActive(true);
    }

    /// <summary>
    /// ミッションクエストクリアの挙動終了
    /// </summary>
    public void OnQuestEnd()
    {
        this.Fade(0.75f, 1f);
    }

    /// <summary>
    /// ミッションクエスト失敗
    /// </summary>
    public void OnQuestFailed()
    {
        // Pause handlers on status receive OnPause(true) before the failure panel appears and the
        // screen dims.
        status.Execute<IPauseEvent>((x, y) => { x.OnPause(true); });

        this.questFailed.SetActive(true);
        this.Fade(0.75f, 1f);
    }

    public void OnMissionFailedRetry()
    {
        // After the screen fades fully black, all tweens are killed with completion, the mission
        // number is copied from SceneSet, and loading goes through the Startup scene.
        this.Fade(1f, 1f, () =>
        {
            // ポーズ中Tween止まっててもコルーチン回り実行される
            DOTween.KillAll(true);
            // Without a SceneSet, CommonData keeps whatever MissionNo it already had.
            var loadingData = FindObjectOfType<SceneSet>();
            if (loadingData != null)
            {
                SingletonMonoBehaviour<CommonData>.Instance.MissionNo = loadingData.MissionNo;
            }
            SingletonMonoBehaviour<CommonData>.Instance.TransitionTo = TransitionTo.Loading;

            Debug.Log("> SceneManager.LoadScene( \"Startup\", LoadSceneMode.Single );");
            // LoadScene takes effect on a later frame, so the BGM fade below still starts from
            // this callback.
            SceneManager.LoadScene("Startup");
            Debug.Log("< SceneManager.LoadScene( \"Startup\", LoadSceneMode.Single );");

            SingletonMonoBehaviour<SoundManager>.Instance.FadeoutBGM(1f);
        }
        );
    }

    public void OnMissionFailedGiveup()
    {
        this.Fade(1f, 1f, () =>
        {
            DOTween.KillAll(true);

            // Giving up records a failed result and retires the mission with status.GetPeriod(-1)
            // before returning to MenuManager.
            SingletonMonoBehaviour<CommonData>.Instance.MissionResult = MissionResuts.Failed;
            SingletonMonoBehaviour<CommonData>.Instance.RetireMission(this.status.GetPeriod(-1));

            Debug.Log("> SceneManager.LoadScene (\"MenuManager\");");
            SceneManager.LoadScene("MenuManager");
            Debug.Log("< SceneManager.LoadScene (\"MenuManager\");");

            SingletonMonoBehaviour<SoundManager>.Instance.FadeoutBGM(1f);
        }
        );
    }

    public void OnQuestFailedRetry()
    {
        this.Fade(1f, 1f, () =>
        {
            // Same sequence as OnMissionFailedRetry.
            DOTween.KillAll(true);
            var loadingData = FindObjectOfType<SceneSet>();
            if (loadingData != null)
            {
                SingletonMonoBehaviour<CommonData>.Instance.MissionNo = loadingData.MissionNo;
            }
            SingletonMonoBehaviour<CommonData>.Instance.TransitionTo = TransitionTo.Loading;

            Debug.Log("> SceneManager.LoadScene( \"Startup\", LoadSceneMode.Single );");
            SceneManager.LoadScene("Startup");
            Debug.Log("< SceneManager.LoadScene( \"Startup\", LoadSceneMode.Single );");

            SingletonMonoBehaviour<SoundManager>.Instance.FadeoutBGM(1f);
        }
        );
    }

    public void OnQuestFailedGiveup()
    {
        this.Fade(1f, 1f, () =>
        {
            // Same sequence as OnMissionFailedGiveup.
            DOTween.KillAll(true);

            SingletonMonoBehaviour<CommonData>.Instance.MissionResult = MissionResuts.Failed;
            SingletonMonoBehaviour<CommonData>.Instance.RetireMission(this.status.GetPeriod(-1));

            Debug.Log("> SceneManager.LoadScene (\"MenuManager\");");
            SceneManager.LoadScene("MenuManager");
            Debug.Log("< SceneManager.LoadScene (\"MenuManager\");");

            SingletonMonoBehaviour<SoundManager>.Instance.FadeoutBGM(1f);

        }
        );
    }

    /// <summary>
    /// UIが表示されているか
    /// </summary>
    public bool IsUIVisible { get { return hideGraphic == null; } }

    /// <summary> UIの表示非表示を行う。いちいちゲームオブジェクトを切るとみてくれないので表示非表示はアルファで対応 </summary>
    public bool ShowUI(bool show, float fadeTime = 0.5f)
    {
        // A second request during a fade returns false without changing anything. UpdateVisibility
        // then retries on a later frame, because the visibility mismatch remains.
        if (uiFading)
        {
            Debug.LogWarning("UIのフェード中にフェードした");
            return false;
        }

        // !hideGraphicは非表示にしていない状態
        if (!show)
        {
            Debug.Log("ShowUI false");

            // もともと表示中なら非表示にする
            hideGraphic = new Dictionary<Graphic, float>();
            // Only graphics under objects active in the hierarchy are collected, each with its
            // current alpha. OnDestroy restores those stored alphas, while showing fades each
            // graphic back to alpha 1.
            foreach (GameObject g in this.hideEventObject)
            {
                if (g.activeInHierarchy)
                {
                    Graphic[] G = g.GetComponentsInChildren<Graphic>();

                    foreach (Graphic GG in G)
                    {
                        hideGraphic[GG] = GG.color.a;
                    }
                }
            }
            uiFading = true;
            float alpha = 1;
            // IShowUIEvent handlers on this same GameObject are told before the fade starts.
            ExecuteEvents.Execute<IShowUIEvent>(gameObject, null, (x, y) => { x.OnShowUI(false); });
            foreach (KeyValuePair<Graphic, float> p in hideGraphic)
            {
                p.Key.DOColor(new Color(p.Key.color.r, p.Key.color.g, p.Key.color.b, 0), fadeTime);
            }
            // This tween drives no value: its setter ignores x and, on every step, switches each
            // deactiveEventObject off and on again. When it finishes after fadeTime, those objects
            // are left inactive and uiFading clears.
            DOTween.To(() => alpha, x => { foreach (GameObject g in this.deactiveEventObject) { g.SetActive(false); g.SetActive(true); } }, 0f, fadeTime).OnComplete(() =>
            {
                foreach (GameObject g in this.deactiveEventObject)
                {
                    g.SetActive(false);
                }
                uiFading = false;
            }
            );
        }
        else
        {
            // もともと非表示なら表示する
            if (hideGraphic != null)
            {
                // Showing requires a prior hide. hideGraphic stays non-null through the fade, so
                // IsUIVisible turns true only when the fade ends.
                uiFading = true;
                ExecuteEvents.Execute<IShowUIEvent>(gameObject, null, (x, y) => { x.OnShowUI(true); });
                float alpha = 0;
                foreach (KeyValuePair<Graphic, float> p in hideGraphic)
                {
                    p.Key.DOColor(new Color(p.Key.color.r, p.Key.color.g, p.Key.color.b, 1.0f), fadeTime);
                }
                // The same off-and-on toggle runs while showing. Its last step leaves the
                // deactiveEventObject entries active.
                DOTween.To(() => alpha, x => { foreach (GameObject g in this.deactiveEventObject) { g.SetActive(false); g.SetActive(true); } }, 1f, fadeTime).OnComplete(() =>
                {
                    uiFading = false;
                    hideGraphic = null;
                }
                );
            }
            else
            {
                Debug.LogWarning("UIが非表示にされていないのに非表示にしようとした");
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Makes the quest readouts visible and turns off every hideUI object; nothing in this class
    /// turns those objects back on.
    /// </summary>
    public void QuestShowUI()
    {
        questUI.GetComponent<CanvasGroup>().alpha = 1f;

        //クエスト開始で丸々隠すものを非表示にする
        foreach (GameObject g in hideUI)
        {
            g.SetActive(false);
        }
    }

    /// <summary>
    /// クエスト開始UIのアニメが再生されるまで待つ
    /// </summary>
    /// <returns></returns>
    public bool WaitAnimationEnd()
    {
        // Loops without yielding until the start UI's Animation reports playing, then returns
        // true. Because it does not yield, the frame does not advance while it waits.
        bool flag = false;      // アニメまで待つフラグ

        bool animationFlag;     // アニメが続いているかのフラグ

        while (!flag)
        {
            animationFlag = questStartUI.GetComponentInChildren<Animation>().isPlaying;

            if (animationFlag)
            {
                flag = true;
            }
        }
        return flag;
    }

    #region クエスト
    /// <summary>
    /// クエスト開始演出画面メソッド
    /// </summary>
    /// <param name="type"></param>
    /// <param name="count"></param>
    /// <param name="time"></param>
    public void OnStartQuest(QuestStates type, int count, float time)
    {
        // The gauge is set directly, without a tween. Times render as whole seconds and
        // hundredths, not minutes: 12.5 becomes "12:50".
        questProgressBar_Gauge.value = (float)count;
        switch (type)
        {
            #region 複合
            case QuestStates.CountQuest:
            case QuestStates.RescueQuest:
            case QuestStates.MoveQuest:
            case QuestStates.ComboQuest:
                //TimeとHitが基本値が0のためすっ飛ばして進行度に入っても0/0の時間が出てた。
                questUIImageObj_Progerss.GetComponent<Text>().text = count + "/" + QuestSelectMenuViewModel.questData.AchievementConditionCount;
                // For count-style quests, a Time sub type adds the timer, and a Hit sub type adds
                // the timer together with the fast-shooting UI.
                if (QuestSelectMenuViewModel.questData.SubType == QuestType.Time)
                {
                    QuestUIImageObj_Time.SetActive(true);
                    QuestUIImageObj_Time.GetComponentInChildren<Text>().text = string.Format("{0:d}:{1:d02}", Mathf.FloorToInt(time), (int)(time * 100) % 100);
                }
                else if (QuestSelectMenuViewModel.questData.SubType == QuestType.Hit)
                {
                    questGameStatus.FastShootingUI.transform.gameObject.SetActive(true);
                    QuestUIImageObj_Time.SetActive(true);
                    QuestUIImageObj_Time.GetComponentInChildren<Text>().text = string.Format("{0:d}:{1:d02}", Mathf.FloorToInt(time), (int)(time * 100) % 100);
                }
                break;
            #endregion

            #region 以下
            case QuestStates.DefenseQuest:
                questUIImageObj_Progerss.GetComponent<Text>().text = count + "/" + QuestSelectMenuViewModel.questData.AchievementConditionCount;
                break;

            // Time quests swap the numeric progress for the timer. Boss and Endure quests just
            // hide the progress text.
            case QuestStates.TimeQuest:
                questUIImageObj_Progerss.SetActive(false);
                QuestUIImageObj_Time.SetActive(true);
                QuestUIImageObj_Time.GetComponentInChildren<Text>().text = string.Format("{0:d}:{1:d02}", Mathf.FloorToInt(time), (int)(time * 100) % 100);
                break;

            case QuestStates.BossQuest:
            case QuestStates.EndureQuest:
                questUIImageObj_Progerss.SetActive(false);
                break;
            #endregion
        }

    }

    /// <summary>
    /// クエスト達成上でカウントした場合に進行度上げるため。
    /// ComboQuestの終了を待つ必要がなくなったので音を即時鳴らすように
    /// </summary>
    /// <param name="count"></param>
    /// <param name="oldCount"></param>
    public void OnQuestCheckCount(int count, int oldCount, int limitCount = -1)
    {
        // Any change replays the bar animation. The sound depends on the quest type: Defense plays
        // its own clip on every change, and Combo plays only when the count rises.
        if (count != oldCount)
        {
            if(QuestSelectMenuViewModel.questData.MainType == QuestStates.DefenseQuest){
                SingletonMonoBehaviour<SoundManager>.Instance.Play(20042, null, 1f);
            }else if(QuestSelectMenuViewModel.questData.MainType == QuestStates.ComboQuest){
                if(count > oldCount){
                    SingletonMonoBehaviour<SoundManager>.Instance.Play(3000004, null, 1f);
                }
            }else{
                SingletonMonoBehaviour<SoundManager>.Instance.Play(3000004, null, 1f);                
            }
            questProgressBar_Gauge.transform.GetComponentInChildren<Animation>().Play("Training_ProgressBar_Gage2");
        }

        // The bar tweens from its current value toward count.
        OnProgressBar(oldCount, count);

        questUIImageObj_Progerss.GetComponent<Text>().text = count + "/" + QuestSelectMenuViewModel.questData.AchievementConditionCount;
    }

    /// <summary>
    /// プログレスバー演出用 連続でなるのを修正
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public void OnProgressBar(float from, float to)
    {
        const float progressTime = 0.25f;

        if (questProgress != null)
        {
            DOTween.Kill(questProgress.id, true);
        }
        // The start is the gauge's live value, not from. A bar at 3 with to = 5 rises to 5 over
        // 0.25 s.
        questProgress = DOTween.To(() => questProgressBar_Gauge.value, g => questProgressBar_Gauge.value = g, to, progressTime).OnComplete(() =>
        {
            questProgress = null;

            // If the bar ends at its maximum (for example 20 of 20), a completion sound plays when
            // the tween finishes.
            if (questProgressBar_Gauge.value >= questProgressBar_Gauge.maxValue)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Play(3000001, null, 1f);
            }
        });
    }

    /// <summary>
    /// 一周回るまでの時間の更新
    /// </summary>
    /// <param name="time"></param>
    public void OnCountQuestTime(float time)
    {
        QuestUIImageObj_Time.GetComponentInChildren<Text>().text = string.Format("{0:d}:{1:d02}", Mathf.FloorToInt(time), (int)(time * 100) % 100);
        // A LimitTime of -1 turns the warning off. Below the limit, a looping red colour tween
        // starts once and a warning sound plays on every call; otherwise the tween is killed and
        // the text set yellow. changeColorFlag is not cleared in the else branch, so the red tween
        // is only recreated after Awake or Start resets the flag.
        if (QuestSelectMenuViewModel.questData.LimitTime != -1 && time < QuestSelectMenuViewModel.questData.LimitTime)
        {
            if (!changeColorFlag)
            {
                changeColorFlag = true;
                timeColor = QuestUIImageObj_Time.GetComponentInChildren<Text>().DOColor(Color.red, 0.5f).SetLoops(-1, LoopType.Yoyo).Play();     //時間色変え用タイマーオン
            }
            SingletonMonoBehaviour<SoundManager>.Instance.Play(3000002, null, 1f);
        }
        else
        {
            //切れてないならDoKill、切れてるならnullなのでスルー。
            if (timeColor != null &&timeColor.IsPlaying())
            {
                // Killing without completing leaves the colour wherever the loop was; the yellow
                // assignment below then overrides it.
                timeColor.Kill(false);
            }
            QuestUIImageObj_Time.GetComponentInChildren<Text>().color = Color.yellow;
        }
    }

    /// <summary>
    /// プログレスバーの時間進捗更新
    /// </summary>
    /// <param name="time"></param>
    /// <param name="oldTime"></param>
    public void OnQuestCheckTime(float time, float oldTime)
    {
        QuestUIImageObj_Time.GetComponentInChildren<Text>().text = string.Format("{0:d}:{1:d02}", Mathf.FloorToInt(time), (int)(time * 100) % 100);
        QuestData temp = QuestSelectMenuViewModel.questData;

        // The bar measures time used. With AchievementConditionTime 60 and time dropping from 46
        // to 45, it tweens toward 15.
        OnProgressBar((temp.AchievementConditionTime - oldTime), (temp.AchievementConditionTime - time));

        // Same limit warning as OnCountQuestTime.
        if (QuestSelectMenuViewModel.questData.LimitTime != -1 && time < QuestSelectMenuViewModel.questData.LimitTime)
        {
            if (!changeColorFlag)
            {
                changeColorFlag = true;
                timeColor = QuestUIImageObj_Time.GetComponentInChildren<Text>().DOColor(Color.red, 0.5f).SetLoops(-1, LoopType.Yoyo).Play();     //時間色変え用タイマーオン
            }
            SingletonMonoBehaviour<SoundManager>.Instance.Play(3000002, null, 1f);
        }
        else
        {
            if (timeColor != null &&timeColor.IsPlaying())
            {
                timeColor.Kill(false);
            }
            QuestUIImageObj_Time.GetComponentInChildren<Text>().color = Color.yellow;
        }

    }
    /// <summary>
    /// トレーニングの早撃ち用の表示
    /// </summary>
    public void OnFastShooting()
    {
        questGameStatus.FastShootingUI.color = Color.red;
        questGameStatus.FastShootingUI.text = "FIRE!";
    }

    #endregion

    /// <summary>
    /// Puts each graphic that is still hidden back to the alpha recorded when ShowUI hid it.
    /// </summary>
    private void OnDestroy()
    {
        if (hideGraphic != null)
        {
            foreach (KeyValuePair<Graphic, float> p in hideGraphic)
            {
                p.Key.color = new Color(p.Key.color.r, p.Key.color.g, p.Key.color.b, p.Value);
            }
        }
    }

    /// <summary>
    /// シューティングタイム開始
    /// </summary>
    public void OnStartShootUpTime()
    {
        // Reward slots are filled in dictionary enumeration order, and entries past
        // shootUpReward.Length are skipped. Each slot turns on the child whose index equals the
        // reward's ItemType.
        Dictionary<int, ShootUpTimeRewardMasterRecord> record = status.GetComponent<MasterData>().ShootUpTimeRewardMaster;
        int i = 0;
        foreach (KeyValuePair<int, ShootUpTimeRewardMasterRecord> p in record)
        {
            if (i < shootUpReward.Length)
            {
                var t = shootUpReward[i].GetComponentInChildren<Text>();
                t.text = p.Value.KillCount.ToString() + " Kill Bonus!";
                shootUpReward[i].GetChild((int)p.Value.ItemType).gameObject.SetActive(true);
            }
            ++i;
        }
        // After the panel is shown, ShootUpTimeAnimEnd is invoked by name 1 s later to start the
        // timer through status.
        shootUpTime.SetActive(true);

        // 表示演出終了後にシューティングタイム開始
        Invoke("ShootUpTimeAnimEnd", 1.0f);
    }

    /// <summary>
    /// シューティングタイムアニメーション終了
    /// </summary>
    public void ShootUpTimeAnimEnd()
    {
        // シューティング時間開始
        status.SendGameStateTaskMessage(ShootUpTimeTaskMessages.Start);
    }

    /// <summary>
    /// シューティングタイム中
    /// </summary>
    /// <param name="time"></param>
    public void OnShootUpTime(float time)
    {
        shootUpTimeTime.text = string.Format("{0:d}:{1:d02}", Mathf.FloorToInt(time), (int)(time * 100) % 100);
        // Under 10 s the timer turns red; nothing in this class turns it back.
        if (time < 10)
        {
            shootUpTimeTime.color = Color.red;
        }
    }

    /// <summary>
    /// シューティングタイム中のキルコール
    /// </summary>
    public void OnShootUpTimeKill(int killCount, int rewards)
    {
        // Every iteration uses slot rewards - 1. At most that newest slot's SUTReward animation
        // and sound start, and only if the clip is not already playing; rewards 0 plays nothing.
        shootUpKillCount.text = killCount.ToString();
        for (int i = 0; i < rewards; i++)
        {
            Animation a = shootUpReward[rewards - 1].GetComponent<Animation>();
            if (!a.IsPlaying("SUTReward"))
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Play(50008, null, 1f);
                a.Play("SUTReward");
            }
        }
    }

    /// <summary>
    /// シューティングタイム終了
    /// </summary>
    public void OnEndShootUpTime(int killCount)
    {
        shootUpTime.GetComponent<Animation>().Play("ShootUpTimeSuccess");
        // The bonus count runs as a coroutine on status, so it lives and stops with status rather
        // than with this component.
        status.StartCoroutine(ShootUpBonusCount(killCount));
    }

    /// <summary>
    /// シューティングタイム完全終了
    /// </summary>
    private void EndShootUpTime()
    {
        // Returns the game to the normal state and plays the closing animation.
        status.ChageGameStatus(GameStates.Normal, 0);
        shootUpTime.GetComponent<Animation>().Play("ShootUpTimeSuccessEnd");
    }

    /// <summary>
    /// シューティングタイムの撃破数ボーナスをカウントアップ
    /// </summary>
    /// <param name="killCount"></param>
    /// <returns></returns>
    private IEnumerator ShootUpBonusCount(int killCount)
    {
        // Counts the kills down one per frame while showing the running bonus, then waits 1 s. It
        // then moves the bonus into the score over up to 121 frames, waits 0.5 s and ends. Every
        // wait also halts while Pauser.IsPausing.
        yield return new WaitForSeconds(1.0f);

        SoundManager sndMngr = SingletonMonoBehaviour<SoundManager>.Instance;

        int bonus = 0;
        bool skip = false;

        for (int i = 0; i < killCount; i++)
        {
            while (Pauser.IsPausing)
            {
                yield return null;
            }

            bonus = status.GetShootUpTimeBonus(i);
            shootUpTimeBonus.text = bonus.ToString() + "pts";
            shootUpKillCount.text = (killCount - i).ToString();
            sndMngr.Play(50002, null, 1f);

            // Cancel ends the kill count-down early and speeds up the score transfer below.
            if (SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Cancel))
            {
                skip = true;
                break;
            }

            yield return null;
        }

        // The total bonus for all kills is shown, however far the loop got.
        bonus = status.GetShootUpTimeBonus(killCount);
        shootUpKillCount.text = "0";
        shootUpTimeBonus.text = bonus.ToString() + "pts";

        // 少し間を空ける
        float waitTime = 0.0f;
        // deltaTime is added after each frame, so frames spent paused do not count toward the 1 s.
        while (waitTime < 1.0f)
        {
            while (Pauser.IsPausing)
            {
                yield return null;
            }

            yield return null;
            waitTime += Time.deltaTime;
        }

        // 撃破数が0ならボーナスポイントカウントの必要なし
        if (killCount != 0)
        {
            int prev = 0;
            // i runs from 0 to 120, and b = bonus * i / 120 is the share transferred so far.
            // Adding b - prev each frame sums to exactly bonus: with bonus 1200, i = 1 adds 10 and
            // i = 120 brings the total to 1200. The product uses int arithmetic, so it stays exact
            // only while bonus * 120 fits in an int.
            for (int i = 0; i <= 120; i++)
            {
                while (Pauser.IsPausing)
                {
                    yield return null;
                }

                // スキップ処理
                if (skip)
                {
                    // Skipping advances i by 4 per frame (3 here plus the loop's 1), clamped to
                    // 120 so the last step still pays the full bonus. The transfer then takes
                    // about 31 frames instead of 121.
                    i += 3;
                    i = Mathf.Min(i, 120);
                }

                int b = bonus * i / 120;
                status.AddScore(b - prev);
                prev = b;
                shootUpTimeBonus.text = (bonus - b).ToString() + "pts";
                sndMngr.Play(50002, null, 1f);

                if (SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Cancel))
                {
                    skip = true;
                }

                yield return null;
            }
        }

        // 少し間を空ける
        waitTime = 0.0f;
        while (waitTime < 0.5f)
        {
            while (Pauser.IsPausing)
            {
                yield return null;
            }

            yield return null;
            waitTime += Time.deltaTime;
        }

        // Hands back to the normal game state only after both pauses and the transfer are done.
        EndShootUpTime();
    }
}
