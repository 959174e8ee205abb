/*
 * Holds the player and game state for one mission or quest: armor, energy, combo, the two equipped
 * weapons, and the boost and invulnerability timers. Every change is broadcast through Unity's
 * ExecuteEvents to this GameObject and to a list of receiver objects. Awake seeds the values from
 * CommonData, and from the selected quest when the quest flag is set; Start then moves the main
 * TimeManager to the starting period or label. Each frame, Update advances energy recovery,
 * invulnerability, the combo countdown and payout, the current state task, and the three charge
 * gauges. DefaultExecutionOrder(-1) runs its Awake and Update ahead of components that use the
 * default order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ゲームの状態を保持し、イベントを通知する
/// </summary>
[DefaultExecutionOrder(-1)]
public class GameStatus : MonoBehaviour
{
	#region フィールド

	/// <summary>
	/// スコア最大値
	/// </summary>
	public static readonly long MaxScore = 9999999999L;

	/// <summary>
	/// 最大エネルギー
	/// </summary>
	[SerializeField]
	private int maxEnergy = 100;

	/// <summary>
	/// ゲーム難易度
	/// </summary>
	[SerializeField]
	private Difficulties difficulty;

	/// <summary>
	/// ミッション番号(1～10)
	/// </summary>
	[SerializeField]
	private int missionNo;

	/// <summary>
	/// コンボ継続時間
	/// </summary>
	[SerializeField]
	private float maxComboTime = 1f;

	/// <summary>
	/// 通常発射エネルギー回収時間(1ゲージが回復する時間(秒))
	/// </summary>
	[SerializeField]
	private float chargeSpeed = 20f;

	/// <summary>
	/// 全弾発射エネルギー回収時間(1ゲージが回復する時間(秒))
	/// </summary>
	[SerializeField]
	private float emargencyChargeSpeed = 50f;

	/// <summary>
	/// 被弾時無敵時間
	/// </summary>
	[SerializeField]
	private float mutekiTimeLength = 0.25f;

	/// <summary>
	/// ゲームステート
	/// </summary>
	[SerializeField]
	private GameStates state;

	/// <summary>
	/// イベント通知用GameObject
	/// </summary>
	[SerializeField]
	private List<GameObject> eventReciever = new List<GameObject> ();

	/// <summary>
	/// 装甲
	/// </summary>
	[SerializeField]
	private float armor;

	/// <summary>
	/// 現在のエネルギー
	/// </summary>
	[SerializeField]
	private float energy;

	/// <summary>
	/// 装備武器
	/// </summary>
	[SerializeField]
	private int[] weaponIds = new int[2];

	/// <summary>
	/// 現在のコンボ
	/// </summary>
	[SerializeField]
	private int combo;

	/// <summary>
	/// 現在のコンボ継続残り時間
	/// </summary>
	[SerializeField]
	private float comboTime;

	/// <summary>
	/// 全弾発射可能状態フラグ
	/// </summary>
	[SerializeField]
	private bool isEmargencyCharge;

	/// <summary>
	/// ブースト使用量
	/// </summary>
	[SerializeField]
	private float boostEnergy = 50f;

	/// <summary>
	/// マスターデータ
	/// </summary>
	[SerializeField]
	private MasterData masterData;

	/// <summary>
	/// ブースト時間
	/// </summary>
	[SerializeField]
	private float boostTime = 0.3f;

	/// <summary>
	/// ブースト被ダメージ無敵時間
	/// </summary>
	[SerializeField]
	private float boostMutekiTime = 0.5f;

	/// <summary>
	/// メインタイムマネージャー
	/// </summary>
	[SerializeField]
	private ShootingEngine.TimeManager mainTimeManager;

	/// <summary>
	/// 各ゲームステートのタスク
	/// </summary>
	private IGameStateTask[] gameStateTask = new IGameStateTask[] {
		new NormalGameStateTask (),
		new ShootupTimeGameStateTask (),
		new Mission1BossGameStateTask (),
		new MissionClearGameStateTask (),
		new MissionFailedGameStateTask (),
		new EventGameStateTask ()
	};

	/// <summary>
	/// ゲージ変動情報
	/// </summary>
	private Charge[] charges = new Charge[3];

	/// <summary>
	/// 現在装備している武器スロット番号(0か1)
	/// </summary>
	private int currWeaponSlot = -1;

	/// <summary>
	/// コンボレベルが上がる境界のコンボ数
	/// </summary>
	[SerializeField]
	int[] comboLevels;

	/// <summary>
	/// コンボレベルごとのボーナス倍率
	/// </summary>
	[SerializeField]
	int[] comboBonus;

	/// <summary>
	/// シーンの切り替わり時間(秒, 0=序盤, 1=中盤, 2=ボス)
	/// </summary>
	private int[] periodTimes = new int[3];

	/// <summary>
	/// クエスト用ゲームステータス
	/// </summary>
	[SerializeField]
	QuestGameStatus questGameStatus;

	/// <summary>
	/// Combo counts at which the quest whose Id is 1003 receives a ComboCount message, one for each
	/// multiple of 100 up to 1000.
	/// </summary>
	private int[] combocount = new int[] { 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000 };

	#endregion

	#region プロパティ

	#region プロパティ：ゲーム設定

	/// <summary>
	/// イベント通知先ゲームオブジェクトリスト
	/// </summary>
	public List<GameObject> EventReciever {
		get {
			return this.eventReciever;
		}
		set {
			this.eventReciever = value;
		}
	}

	/// <summary>
	/// 装備している武器のID
	/// </summary>
	public int[] WeaponIds {
		get {
			return weaponIds;
		}
	}

	/// <summary>
	/// ポーズ中か
	/// </summary>
	private bool isPausing;
	public bool IsPausing {
		get {
			return this.isPausing;
		}
		set {
            // Acts only on a real change. It refuses to pause or resume once the mission is
            // cleared or failed, or, in quest mode, once the quest is cleared or failed or while
            // ShootingUI.questStartFlag is set. Otherwise it toggles Pauser and notifies
            // IPauseEvent receivers with the new value.
            if (isPausing != value) {
                    if (questFlag == false){
				        if (State == GameStates.MissonClear || State == GameStates.MissonFailed) { return; }
                    }else{
                        if(questGameStatus.State == QuestStates.QuestClear || questGameStatus.State == QuestStates.QuestFailed || ShootingUI.questStartFlag) { return; }
                    }

				isPausing = value;
				if (isPausing) {
					Pauser.Pause();
				} else {
					Pauser.Resume();
				}
				Execute<IPauseEvent>(delegate(IPauseEvent recieveTarget, BaseEventData y) {
					recieveTarget.OnPause(isPausing);
				});
			}
		}
	}

	/// <summary>
	/// ゲーム難易度
	/// </summary>
	public Difficulties Difficulty {
		get {
			return difficulty;
		}
	}

	/// <summary>
	/// ミッション番号(0～10)
	/// </summary>
	public int MissionNo {
		get {
			return missionNo;
		}
	}

	/// <summary>
	/// A snapshot of QuestSelectMenuViewModel.questFlag taken in Awake. Some members read this copy
	/// and others read the static flag directly.
	/// </summary>
	private bool questFlag;

	#endregion

	#region プロパティ：プレイヤーの状態

	/// <summary>
	/// 装甲残量
	/// </summary>
	public float Armor {
		get {
			return armor;
		}
	}

	/// <summary>
	/// 死んでいるか
	/// </summary>
	public bool IsDead {
		get {
			// Damage clamps armor at 0, so this becomes true exactly when armor reaches 0.
			return armor <= 0f;
		}
	}

	/// <summary>
	/// 装甲が危ないか
	/// </summary>
	public bool IsArmorLow {
		get {
            // Low means below 20% of the armor cap. In quest mode the cap is the smaller of
            // CommonData armor and quest armor. Example: CommonData 500, quest 200 and armor 30
            // gives 30 / 200 = 0.15, so the result is true.
            bool f = false;
            if(QuestSelectMenuViewModel.questFlag == false){
                f = (armor / CommonData.Instance.Armor) < 0.2f;
            }else{
                if (CommonData.Instance.Armor <= QuestSelectMenuViewModel.questData.Armor)
                {
                    f = (armor / CommonData.Instance.Armor) < 0.2f;
                }
                else if (CommonData.Instance.Armor > QuestSelectMenuViewModel.questData.Armor)
                {
                    f = (armor / QuestSelectMenuViewModel.questData.Armor) < 0.2f;
                }
            }
			return f;
		}
	}

	/// <summary>
	/// エネルギーの最大値
	/// </summary>
	public float MaxEnergy {
		get {
			return maxEnergy;
		}
		set {
			// The value is truncated to an int, so setting 99.7 stores 99.
			maxEnergy = (int)value;
		}
	}

	/// <summary>
	/// 現在のエネルギー
	/// </summary>
	public float Energy {
		get {
			return energy;
		}
		set {
			energy = value;
		}
	}

	/// <summary>
	/// エネルギーが少ないか
	/// </summary>
	public bool IsEnergyLow {
		get {
			// Always measured against maxEnergy, even when a quest's EnergyRestriction caps energy
			// lower. Example: 19 / 100 = 0.19 is low.
			return (energy / maxEnergy) < 0.2f;
		}
	}

	/// <summary>
	/// ハイスコア
	/// </summary>
	public long HighScore {
		get {
			return Singleton<SaveData>.Instance.GetHighScore(difficulty, 0);
		}
	}

	/// <summary>
	/// コンボ数
	/// </summary>
	public int Combo {
        get {
            // While a finished combo is still being paid out (comboScore > 0), this returns the
            // remaining payout count instead of the live combo.
            return comboScore == 0 ? combo : comboScore;
        }
	}

	/// <summary>
	/// コンボ継続時間
	/// </summary>
	public float MaxComboTime {
		get {
			return maxComboTime;
		}
	}

	/// <summary>
	/// コンボ継続残り時間
	/// </summary>
	public float ComboTime {
		get {
			return comboTime;
		}
	}

	/// <summary>
	/// コンボ継続残り時間の割合
	/// </summary>
	public float ComboTimeRate {
		get {
			// Runs from 1 right after a hit down to 0 when the combo window runs out.
			return comboTime / maxComboTime;
		}
	}

	/// <summary>
	/// 現在のコンボレベル(0～8)
	/// </summary>
	public int ComboLevel {
		get {
			return GetComboLevel(combo);
		}
	}

	/// <summary>
	/// 全弾発射可能状態
	/// </summary>
	public bool IsEmargencyCharge {
		get {
			return this.isEmargencyCharge;
		}
	}

	/// <summary>
	/// ブースト使用量
	/// </summary>
	public float BoostEnergy { get { return this.boostEnergy; } }

	/// <summary>
	/// ブースト時間
	/// </summary>
	public float BoostTime { get { return this.boostTime; } }

	/// <summary>
	/// ブースト被ダメージ無敵時間
	/// </summary>
	public float BoostMutekiTime { get { return this.boostMutekiTime; } }

	/// <summary>
	/// ブーストできるか
	/// </summary>
	public bool CanBoost {
		get {
			// Boosting needs energy outside emergency recharge and a finished boost gauge
			// (charges[2]).
			return !isEmargencyCharge && !charges[2].IsCharging;
		}
	}

	/// <summary>
	/// 無敵か
	/// </summary>
	public bool IsMuteki {
		get {
			return mutekiTime > 0f;
		}
	}

	/// <summary>
	/// 無敵時間
	/// </summary>
	private float mutekiTime;

	/// <summary>
	/// 射撃していない時間
	/// </summary>
	private float noShotTime;
	#endregion

	#region プロパティ：武器の状態

	/// <summary>
	/// 武器庫アイテムの中の主兵装ID
	/// 武器庫に登録されている武器の中の、Type = "Main" の武器のID
	/// 区別が付かないのでプロパティ設定で参照先を書き換えたいときは注意が必要
	/// </summary>
	public int MainWeaponID {
		get {
			// The getter always reads slot 0, but the setter writes the current slot. The two
			// refer to the same entry only while slot 0 is selected.
			return weaponIds[0];
		}
		set {
			weaponIds[currWeaponSlot] = value;
		}
	}

	/// <summary>
	/// 武器庫の中の主兵装
	/// </summary>
	public WeaponMasterRecord MainWeapon {
		get {
			return masterData.WeaponMaster[MainWeaponID];
		}
	}

	/// <summary>
	/// 武器庫の中の副兵装ID
	/// </summary>
	public int SubWeaponID {
		get {
			return weaponIds[1];
		}
		set {
			weaponIds[1] = value;
		}
	}

	/// <summary>
	/// 武器庫の中の副兵装
	/// </summary>
	public WeaponMasterRecord SubWeapon {
		get {
			return masterData.WeaponMaster[SubWeaponID];
		}
	}

	/// <summary>
	/// 現在の装備スロット(0か1)
	/// </summary>
	public int CurrWeaponSlot {
		get {
			return currWeaponSlot;
		}
		set {
           
            // Ignores the same slot and any index outside weaponIds. In quest mode it also leaves
            // the slot unchanged for Move and Endure quests and for a fixed list of quest Ids. The
            // old weapon is captured before the slot changes, so receivers get both the previous
            // and the new record.
            if(currWeaponSlot != value){
                if (value >= 0 && value < weaponIds.Length)
                {
                    if (QuestSelectMenuViewModel.questFlag == false){
                        WeaponMasterRecord oldWeapon = CurrWeapon;
                        currWeaponSlot = value;
                        Execute<IWeaponSelectedEvent>(delegate (IWeaponSelectedEvent recieveTarget, BaseEventData y) {
                            recieveTarget.OnWeaponSelected(oldWeapon, CurrWeapon);
                        });
                    }
                    else{
                        QuestData quest = QuestSelectMenuViewModel.questData;
                        if (quest.MainType != QuestStates.MoveQuest && quest.MainType != QuestStates.EndureQuest)
                        {
                            if(quest.Id != 1002 && quest.Id != 1017 && quest.Id != 1019 && quest.Id != 1022 && quest.Id != 1028 && quest.Id != 1039 && quest.Id != 1042 && quest.Id != 1059)
                            { 
                                WeaponMasterRecord oldWeapon = CurrWeapon;
                                currWeaponSlot = value;
                                Execute<IWeaponSelectedEvent>(delegate (IWeaponSelectedEvent recieveTarget, BaseEventData y) {
                                    recieveTarget.OnWeaponSelected(oldWeapon, CurrWeapon);
                                });
                            }
                        }
                    }
                }
            }
		}
	}

	/// <summary>
	/// 現在の装備武器ID
	/// </summary>
	public int CurrWeaponID {
		get {
			// Indexes by currWeaponSlot, which is -1 until Awake sets it to 0. Read this only
			// after Awake.
			return weaponIds[currWeaponSlot];
		}
	}

	/// <summary>
	/// 現在の装備武器
	/// </summary>
	public WeaponMasterRecord CurrWeapon {
		get {
			return masterData.WeaponMaster[CurrWeaponID];
		}
	}

	/// <summary>
	/// マスターデータ
	/// </summary>
	public MasterData MasterData {
		get {
			return this.masterData;
		}
	}

	#endregion

	#region プロパティ：ゲーム状態

	/// <summary>
	/// 現在のステート分岐
	/// </summary>
	public IGameStateTask CurrTask {
		get {
			// The state's enum value indexes gameStateTask directly. The array order therefore has
			// to match the numeric values of GameStates.
			return gameStateTask[(int)state];
		}
	}

	/// <summary>
	/// ゲームの状態
	/// </summary>
	public GameStates State {
		get {
			return state;
		}
	}

	/// <summary>
	/// ポーズ可能かどうか
	/// </summary>
	public bool IsAbleToPause {
		get {
			// Pausing is allowed only for mission numbers below 10 and outside the Event and
			// MissonClear states.
			return MissionNo < 10 && State != GameStates.Event && State != GameStates.MissonClear;
		}
	}

	/// <summary>
	/// プレイヤーが動かせる状態か
	/// </summary>
	public bool IsControllable {
		get {
			return CurrTask.IsControllable;
		}
	}

	/// <summary>
	/// プレイヤーが攻撃できる状態か
	/// </summary>
	public bool IsShottable {
		get {
			return CurrTask.IsShottable;
		}
	}

	/// <summary>
	/// 操作系アイコンを表示するか
	/// </summary>
	public bool IsUiVisible {
		get {
			return CurrTask.IsUIVisible;
		}
	}

	#endregion

	#region プロパティ：エネルギー回収

	public float ChargeRate {
		get {
			// Elapsed gauge time over its duration for the current slot, capped at 1. Example:
			// time 0.3 and duration 0.6 gives 0.5. Start sets every gauge to (1, 1, 0), so the
			// rate begins at 1 and a weapon can fire at once.
			return Mathf.Min (1f, charges [currWeaponSlot].time / charges [currWeaponSlot].duration);
		}
	}

	public float ChargeTime {
		get {
			return charges [currWeaponSlot].time;
		}
	}

	public float ChargeDuration {
		get {
			return charges [currWeaponSlot].duration;
		}
	}

	#endregion
	public void ResetFireTime()
    {

	}
	/// <summary>
	/// While this is true, Damage returns without doing anything.
	/// </summary>
	public bool PauseReSortieCoroutineFlag{
		get{
			return pauseReSortieCoroutineFlag;
		}
		set{
			 pauseReSortieCoroutineFlag =  value;
		}
	}
 	private bool pauseReSortieCoroutineFlag;
	#endregion

	#region メソッド

	#region メソッド:イベント処理

	/// <summary>
	/// イベント通知先にゲームオブジェクトを追加する
	/// </summary>
	/// <param name="go">追加するゲームオブジェクト</param>
	public void AddReciever(GameObject go) {
		// Skips objects already in the list, so Execute reaches each receiver only once.
		if (!eventReciever.Contains (go)) {
			eventReciever.Add (go);
		}
	}

	/// <summary>
	/// 自分が持つComponentのうち IEventSystemHandler を実装した全てのComponentのメソッド(ExecuteEvent)を呼び出す
	/// </summary>
	/// <typeparam name="T">ExecuteEventsで実装されたメソッドのIEventSystemHandler派生クラス名</typeparam>
	/// <param name="functor">呼び出すコールバック</param>
	public void Execute<T> (ExecuteEvents.EventFunction<T> functor) where T : IEventSystemHandler {
		// Sends to this GameObject first, then to each receiver in list order. ExecuteEvents calls
		// every component on an object that implements T. The event data passed is null, so
		// callbacks receive null as their second argument.
		ExecuteEvents.Execute<T> (gameObject, null, functor);
		foreach (var obj in eventReciever) {
			ExecuteEvents.Execute<T> (obj, null, functor);
		}
	}

	/// <summary>
	/// 自分が持つComponentのうち T を実装した全てのComponentのメソッドを呼び出す
	/// </summary>
	/// <typeparam name="T">メソッドの実装クラス名</typeparam>
	/// <param name="action">呼び出すコールバック</param>
	public void ExecuteAll<T> (System.Action<T> action) where T : IEventSystemHandler {
		// Uses GetComponent, so only one component implementing T per object is called. Execute,
		// by contrast, calls all such components.
		T interfaceImpl = GetComponent<T> ();
		if (interfaceImpl != null) {
			action (interfaceImpl);
		}
		foreach (var obj in eventReciever) {
			interfaceImpl = obj.GetComponent<T> ();
			if (interfaceImpl != null) {
				action (interfaceImpl);
			}
		}
	}

	#endregion

	#region メソッド:スコア

	/// <summary>
	/// スコアを加算
	/// </summary>
	/// <param name="score"></param>
	public void AddScore(long score)
    {
		// CommonData accumulates the score, and receivers are handed the new total rather than the
		// amount added.
		CommonData.Instance.AddScore(score);
        Execute<IScoreChangedEvent>(delegate (IScoreChangedEvent recieveTarget, BaseEventData y) {
            recieveTarget.OnScoreChanged(CommonData.Instance.TotalScore);
        });
    }

	/// <summary>
	/// 拠点先制突入ボーナススコアを数える
	/// </summary>
	/// <param name="killCount">撃破した雑魚の数</param>
	/// <returns></returns>
	public int GetShootUpTimeBonus(int killCount) {
		// Always reads value 0 of the ShootUp task, whatever the current state. The cast unboxes,
		// so the task must return a boxed int. Example: bonus 100 and 7 kills gives 700.
		int bonus = (int)(gameStateTask[(int)GameStates.ShootUp].GetValue (this, 0));
		return killCount * bonus;
	}

	/// <summary>
	/// 拠点先制突入ボーナススコアを加算
	/// </summary>
	/// <param name="killCount"></param>
	public void AddShootUpTimeBonus (int killCount) {
		AddScore(GetShootUpTimeBonus (killCount));
	}


	/// <summary>
	/// Payout state for a combo that has ended: the count still to pay, the level fixed when it
	/// ended, and how much of it Update pays each frame.
	/// </summary>
	private int comboScore = 0;
	private int comboScoreLevel = 0;
	private int comboScoreIncrease = 0;
	#endregion

	#region メソッド：敵

	/// <summary>
	/// 命中通知
	/// </summary>
	public void Hit() {
        // A hit extends the combo only while the window is open. The first hit after a lapse just
        // reopens the window, leaving combo at 0, so combo counts the hits after the first.
        if (comboTime > 0f)
        {
            // Any unpaid remainder of the previous combo is paid at once at its own bonus, so it
            // never mixes with the new combo.
            if (comboScore > 0)
            {
                AddScore(comboScore * comboBonus[comboScoreLevel]);
                comboScore = 0;
            }

            int lastLv = GetComboLevel(combo);
            combo++;
			CommonData.Instance.MaxCombo = combo;
			int newLv = GetComboLevel(combo);
			// Receivers hear of the combo only when its level changes, or on the first counted
			// hit.
			if (newLv != lastLv || combo == 1) {
				Execute<IComboChangedEvent>(delegate(IComboChangedEvent recieveTarget, BaseEventData y) {
					recieveTarget.OnComboLevelChanged (combo, newLv, comboBonus [newLv]);
				});
			}

            if(QuestSelectMenuViewModel.questFlag == true && QuestSelectMenuViewModel.questData.Id == 1003)
            {
                foreach (int cc in combocount)
                {
                    if(combo == cc)
                    {
                        questGameStatus.SendGameStateTaskMessage(ComboQuestTaskMessages.ComboCount, 0);
                    }
                }
            }
		}
		// Every hit restarts the full window, whether or not it added to the combo.
		comboTime = maxComboTime;
	}

	/// <summary>
	/// 撃墜通知
	/// </summary>
	/// <param name="score"></param>
	public void Kill(long score, string name) {
		// The kill goes to whichever state task is current; a task other than the one counting
		// kills may receive it. The quest status counts kills by the enemy name.
		AddScore (score);
		SendGameStateTaskMessage (ShootUpTimeTaskMessages.KillEnemy);
		questGameStatus.SendGameStateTaskMessage(CountQuestTaskMessages.AddCount, name);
	}

	/// <summary>
	/// ダメージ
	/// </summary>
	/// <param name="damage"></param>
	public void Damage(float damage)
    {
        // && binds tighter than ||, so this returns either when a quest is already cleared or
        // whenever pauseReSortieCoroutineFlag is set.
        if (QuestSelectMenuViewModel.questFlag == true && questGameStatus.State == QuestStates.QuestClear || pauseReSortieCoroutineFlag == true){return;}

        // Damage lands only while the player can both move and shoot and is not invulnerable. Each
        // hit then grants mutekiTimeLength seconds of invulnerability (0.25 by default).
        if (IsControllable && IsShottable) {
			if(mutekiTime <= 0f) {
				float oldArmor = armor;
				armor = Mathf.Max (0f, armor - damage);
				Execute<IDamageEvent>(delegate(IDamageEvent recieveTarget, BaseEventData y) {
                    recieveTarget.OnDamage(oldArmor, armor);
                });
				mutekiTime = mutekiTimeLength;

				if (QuestSelectMenuViewModel.questFlag == true) {

					QuestData quest = QuestSelectMenuViewModel.questData;
					// For quests whose ArmorMedal equals their Armor, the first hit that lands
					// sets questGameStatus.IsDamege.
					if (quest.ArmorMedal == quest.Armor) {
						if (questGameStatus.IsDamege == false) {
							questGameStatus.IsDamege = true;
						}
					}
				}

				// Taking damage ends the combo and starts paying it out.
				EndCombo();

				// Death sends mission play to MissonFailed and quest play to QuestFailed on the
				// quest status.
				if (IsDead) {
					if (QuestSelectMenuViewModel.questFlag == false) {
						ChageGameStatus (GameStates.MissonFailed, 0);
					} else {
						questGameStatus.ChageGameStatus (QuestStates.QuestFailed, 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// 無敵になる。既に無敵でも呼ばれたら時間はリセットされる
	/// </summary>
	/// <param name="time">時間</param>
	/// <param name="index">無敵タイプ 0=レバー無敵 1=ブースト無敵</param>
	public void Muteki(float time, int index = 0) {
        // Overwrites the remaining time instead of extending it, so a shorter call can cut an
        // existing invulnerability short.
        mutekiTime = time;
        Execute<IMutekiEvent>(delegate (IMutekiEvent recieveTarget, BaseEventData y) {
            recieveTarget.OnMuteki(time, index);
        });
	}

	#endregion

	#region メソッド：アイテム

	/// <summary>
	/// 装甲値回復
	/// </summary>
	/// <param name="up"></param>
	public void RecoverArmor(float up) {
		// Heals up to the armor cap: CommonData armor, or in quest mode the smaller of that and
		// the quest armor. Example: armor 150, up 100 and cap 200 gives 200. The event fires even
		// when nothing changed.
		float oldArmor = armor;

		if (questFlag == true) {

			if (CommonData.Instance.Armor <= QuestSelectMenuViewModel.questData.Armor) {
				armor = System.Math.Min (CommonData.Instance.Armor, armor + up);
			} else if (CommonData.Instance.Armor > QuestSelectMenuViewModel.questData.Armor) {
				armor = System.Math.Min (QuestSelectMenuViewModel.questData.Armor, armor + up);
			}
		} else {
			armor = System.Math.Min (CommonData.Instance.Armor, armor + up);
		}

		Execute<IRecoverArmorEvent>(delegate(IRecoverArmorEvent recieveTarget, BaseEventData y) {
            recieveTarget.OnRecoverArmor(oldArmor, armor);
        });

    }
    #endregion

    #region メソッド：ゲームステート遷移

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init () {
		// Reruns the full setup, including CommonData.StartMission, without a scene reload.
		Awake ();
		Start ();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Awake () {
      	// StartMission runs first. A difficulty of None keeps the inspector value.
      	CommonData commonData= CommonData.Instance;

		commonData.StartMission();
		if (CommonData.Instance.Difficulty != Difficulties.None) {
			this.difficulty = CommonData.Instance.Difficulty;
		}

		//ミッション番号の設定（設定項目で指定したミッション番号とは変数の意味が異なる)
		if (CommonData.Instance.MissionNo != 0) {
			// A CommonData mission number of 0 means the SceneSet in the scene supplies it, and
			// the result is written back to CommonData. That path needs a SceneSet to exist.
			this.missionNo = CommonData.Instance.MissionNo;

		} else {
			//現在クエストシーンをフォーカスしているSceneSetのMissionNoを取得
			SceneSet current_scene = FindObjectOfType<SceneSet>();
			//ミッションのステージ番号を明確にする<1~10>
			this.missionNo = CommonData.Instance.MissionNo = current_scene.MissionNo;
		}

		// Master data is initialised only after both difficulty and mission number are settled.
		if (this.MasterData != null) {
			this.MasterData.Init (difficulty, this.missionNo);
		}
		questFlag = QuestSelectMenuViewModel.questFlag;

		state = GameStates.Normal;
		// Assigned directly rather than through CurrWeaponSlot, so no weapon-selected event fires.
		currWeaponSlot = 0;
        
		// Energy is filled from maxEnergy before the mission branch below sets maxEnergy to 100.
		energy = maxEnergy;
		//武器庫の導入
		if (questFlag == false) {

			// An id of 0 in CommonData keeps the inspector weapon for that slot.
			if (CommonData.Instance.Weapon1ID != 0) {
				weaponIds [0] = CommonData.Instance.Weapon1ID;
			}

			if (CommonData.Instance.Weapon2ID != 0) {
				weaponIds [1] = CommonData.Instance.Weapon2ID;
			}
			armor = CommonData.Instance.Armor;

			this.maxEnergy = 100;
		} else {
			QuestData quest = QuestSelectMenuViewModel.questData;
			//武器庫のデータに優先して、クエストで武器を直接指定する場合がある
			if (quest.Weapon1Designation != -1) {
				if (CommonData.Instance.Weapon1ID != 0) {
					weaponIds [0] = quest.Weapon1Designation;
				}
			} else {
				if (CommonData.Instance.Weapon1ID != 0) {
					weaponIds [0] = CommonData.Instance.Weapon1ID;
				}
			}

			if (quest.Weapon2Designation != -1) {
				if (CommonData.Instance.Weapon2ID != 0) {
					weaponIds [1] = quest.Weapon2Designation;
				}
			} else {
				if (CommonData.Instance.Weapon2ID != 0) {
					weaponIds [1] = CommonData.Instance.Weapon2ID;
				}
			}


			// Example: CommonData armor 300 and quest armor 200 gives a starting armor of 200.
			// CommonData armor 150 and quest armor 200 gives 150.
			if (CommonData.Instance.Armor <= quest.Armor) {
				armor = CommonData.Instance.Armor;
			} else if (CommonData.Instance.Armor > quest.Armor || quest.Armor != -1) {
				armor = quest.Armor;
			}

			// A quest energy restriction other than -1 also sets the starting energy.
			if (quest.EnergyRestriction != -1) {
				energy = quest.EnergyRestriction;
			}

		}


		combo = 0;
		comboTime = 0f;
		isEmargencyCharge = false;
	}

    /// <summary>
    /// 初期化
    /// </summary>
    void Start () {

		if (questFlag == false) {
			Pauser.IsPausing = false;

			//クエスト選択画面で指定した言語設定を受け取る
			TextManager.Instance.Language = (Singleton<SaveData>.Instance.TextLanguage);

			// Period1 to Period3 label times on the main timeline are stored in periodTimes.
			// GetPeriod compares against them.
			for (var i = 0; i < periodTimes.Length; ++i) {
				periodTimes [i] = mainTimeManager.GetLabelTime (string.Format ("Period{0}", i + 1));
			}
			//インゲームを開始するタイミング(区間)をクエスト選択画面で指定する
			if (CommonData.Instance.Period != Periods.none) {
				// Jumps the timeline to the chosen period and announces the jump. It then sets
				// Event directly, so no task End, Start or state-changed event runs. The Periods
				// value indexes periodTimes, so it must be 0, 1 or 2 here.
				mainTimeManager.Time = periodTimes [(int)(CommonData.Instance.Period)];
				mainTimeManager.SetTime (periodTimes [(int)(CommonData.Instance.Period)]);
				mainTimeManager.Execute<ShootingEngine.ITimeManagerTimeChangedEvent> (delegate(ShootingEngine.ITimeManagerTimeChangedEvent recieveTarget, BaseEventData y) {
					recieveTarget.OnJumpToLabel (string.Empty, mainTimeManager.GetPlayingTime ());
				});
				state = GameStates.Event;
			}

			// Index 3 is overwritten, so the receiver list needs at least four entries when Start
			// runs.
			eventReciever [3] = SoundManager.Instance.gameObject;

			for (var i = 0; i < charges.Length; ++i) {
				// time equals duration, so every gauge starts idle and full, and drains no energy.
				charges [i].Set(1f, 1f, 0f);
			}

			Singleton<SaveData>.Instance.ApplyKeySettings ();
		} else {

			//クエスト選択画面で指定した言語設定を受け取る
			TextManager.Instance.Language = (Singleton<SaveData>.Instance.TextLanguage);
			// クエスト開始ピリオドの指定
			if (QuestSelectMenuViewModel.questData.StartPeriod != -1) {

				// StartPeriod is in minutes, and the jump lands 2 seconds before it. Example: 2
				// gives 118. Time is held at 0 when StartPeriod is 0 (0 × 60 − 2 = −2).
				mainTimeManager.Time = QuestSelectMenuViewModel.questData.StartPeriod * 60 - 2;

				if (mainTimeManager.Time < 0) {
					mainTimeManager.Time = 0;
				}
				mainTimeManager.SetTime (QuestSelectMenuViewModel.questData.StartPeriod * 60 - 2);
				state = GameStates.Normal;
			} else {
				for (var i = 0; i < periodTimes.Length; ++i) {
					periodTimes [i] = mainTimeManager.GetLabelTime (string.Format ("Period{0}", i + 1));
				}

				if (CommonData.Instance.Period != Periods.none) {
					mainTimeManager.Time = periodTimes [(int)(CommonData.Instance.Period)];

					mainTimeManager.SetTime (periodTimes [(int)(CommonData.Instance.Period)]);
					state = GameStates.Event;
				} else {

					// With no StartPeriod and no chosen period, the quest's Label sets where play
					// begins.
					mainTimeManager.Time = mainTimeManager.GetLabelTime (QuestSelectMenuViewModel.questData.Label);
					mainTimeManager.SetTime (mainTimeManager.GetLabelTime (QuestSelectMenuViewModel.questData.Label));
					state = GameStates.Event;
				}
			}

			mainTimeManager.Execute<ShootingEngine.ITimeManagerTimeChangedEvent> (delegate(ShootingEngine.ITimeManagerTimeChangedEvent recieveTarget, BaseEventData y) {
				recieveTarget.OnJumpToLabel (string.Empty, mainTimeManager.GetPlayingTime ());
			});

			// Boss quests get per-Id scene adjustments and then start the boss coroutine.
			if (QuestSelectMenuViewModel.questData.Category == "Boss") {
				if (missionNo == 1 && QuestSelectMenuViewModel.questData.Id == 1002) {
					UiUtil.Find ("Mission1:spidernet").SetActive (false);
				}
				if (QuestSelectMenuViewModel.questData.Id == 1056) {
					Mission6Controller.SkipM6_OpenArms(1);
				}
				StartCoroutine (boss ());
			}
			


			eventReciever [3] = SoundManager.Instance.gameObject;

			for (var i = 0; i < charges.Length; ++i) {
				charges [i].Set(1f, 1f, 0f);
			}

			Singleton<SaveData>.Instance.ApplyKeySettings ();
		}
	}

	/// <summary>
	/// After a 0.01 s wait, this enters Mission1Boss. For mission 1 with quest 1002 it switches
	/// back to Normal at once, so that boss task's Start and End run back to back.
	/// </summary>
	IEnumerator boss(){
		yield return new WaitForSeconds (0.01f);
		ChageGameStatus(GameStates.Mission1Boss, 0);
		if (missionNo == 1 && QuestSelectMenuViewModel.questData.Id == 1002)
        {
            ChageGameStatus(GameStates.Normal, 0);
        }
	}
    /// <summary>
    /// Each frame, in this order: pause gate, energy recovery, invulnerability countdown, combo
    /// countdown, combo payout, state task update, charge gauges.
    /// </summary>
    void Update ()
    {
        if (QuestSelectMenuViewModel.questFlag == false)
        {
			if (IsPausing) { return; }
		} else {
			if (IsPausing || ShootingUI.questStartFlag) { return; }
		}

		float chargeEnergy = 0f;
		// Emergency recharge adds emargencyChargeSpeed per second. Otherwise energy recovers only
		// once the current slot's gauge is full, by chargeSpeed × noShotTime. The gain per frame
		// therefore grows the longer nothing has fired. Example: 20 × 0.5 = 10 this frame.
		if (isEmargencyCharge) {
			chargeEnergy = emargencyChargeSpeed * Time.deltaTime;
		} else {
			if (ChargeRate >= 1f) {
				chargeEnergy = chargeSpeed * noShotTime;
			}
		}
		noShotTime += Time.deltaTime;


		if (questFlag == false) {
			float oldEnergy = energy;
			energy += chargeEnergy;
			energy = Mathf.Min (MaxEnergy, energy);

			bool chargeEnd = false;
			// Captured before the flag is cleared, so the event reports the mode that was active
			// during this frame's recovery.
			bool emargencyCharge = isEmargencyCharge;
			// Reaching the cap this frame ends emergency recharge and marks the charge as
			// complete.
			if (oldEnergy != MaxEnergy && energy == MaxEnergy) {
				isEmargencyCharge = false;
				chargeEnd = true;
			}

			// Sent every unpaused frame, even when nothing was gained.
			Execute<IRecoverEnergyEvent> (delegate(IRecoverEnergyEvent recieveTarget, BaseEventData y) {
				recieveTarget.OnRecoverEnergy (oldEnergy, energy, emargencyCharge, chargeEnd);
			});
		} else {
			QuestData quest = QuestSelectMenuViewModel.questData;
			// A quest energy restriction replaces MaxEnergy as the cap.
			if (quest.EnergyRestriction != -1) {
				float oldEnergy = energy;
				energy += chargeEnergy;
				energy = Mathf.Min ((float)quest.EnergyRestriction, energy);

				bool chargeEnd = false;
				bool emargencyCharge = isEmargencyCharge;
				if (oldEnergy != quest.EnergyRestriction && energy == quest.EnergyRestriction) {
					isEmargencyCharge = false;
					chargeEnd = true;
				}

				Execute<IRecoverEnergyEvent> (delegate (IRecoverEnergyEvent recieveTarget, BaseEventData y) {
					recieveTarget.OnRecoverEnergy (oldEnergy, energy, emargencyCharge, chargeEnd);
				});
			} else {
				float oldEnergy = energy;
				energy += chargeEnergy;
				energy = Mathf.Min (MaxEnergy, energy);

				bool chargeEnd = false;
				bool emargencyCharge = isEmargencyCharge;
				if (oldEnergy != MaxEnergy && energy == MaxEnergy) {
					isEmargencyCharge = false;
					chargeEnd = true;
				}

				Execute<IRecoverEnergyEvent> (delegate(IRecoverEnergyEvent recieveTarget, BaseEventData y) {
					recieveTarget.OnRecoverEnergy (oldEnergy, energy, emargencyCharge, chargeEnd);
				});
			}
		}

		mutekiTime = Mathf.Max (0f, mutekiTime - Time.deltaTime);

        // When the window crosses below zero, EndCombo moves the combo into payout.
        if (comboTime > 0f) {
            comboTime -= Time.deltaTime;
            if (comboTime < 0f) {
                EndCombo();
            }
        }

		// The payout trickles into the score each frame. Example: a combo of 35 gives an increase
		// of 3; at bonus 2, frames pay 6 until the last one pays 2 × 2. At zero, receivers get a
		// level-changed event with all zeros.
		if (comboScore > 0) {
			int score = Mathf.Min (comboScoreIncrease, comboScore);
			AddScore(score * comboBonus[comboScoreLevel]);
			comboScore -= score;
            if (comboScore == 0)
            {
                Execute<IComboChangedEvent>(delegate(IComboChangedEvent recieveTarget, BaseEventData y)
                {
                    recieveTarget.OnComboLevelChanged(0, 0, 0);
                });
            }
		}

		// The state task runs after the timers, so it sees this frame's armor, energy and combo.
		CurrTask.Update (this);

		// Gauges advance only outside emergency recharge. Each active gauge drains energy through
		// ConsumeEnergy. Any active gauge resets noShotTime, which restarts the passive recovery
		// ramp from zero.
		if (!isEmargencyCharge) {
			float oldEnergy = energy;

			//何か撃っているか
			bool charging = false;
			for (int i = 0; i < charges.Length; i++) {
				charges [i].Upate (this);
				charging |= charges[i].IsCharging;
			}
			
            if (charging) {
				noShotTime = 0f;
			}

            // If the gauge step raised energy to MaxEnergy, a full-gauge event with chargeEnd true
            // is sent.
            if (oldEnergy < MaxEnergy && energy >= MaxEnergy)
            {
                Execute<IRecoverEnergyEvent>(delegate(IRecoverEnergyEvent recieveTarget, BaseEventData y) {
                    //ゲージが満タンになったSE
                    recieveTarget.OnRecoverEnergy(oldEnergy, energy, false, true);
                });
            }
		}
    }
	#endregion

    #region メソッド：ゲームステート

    /// <summary>
    /// ゲームステートを変更する。
    /// ゲームステート遷移前にExitState、変更後にEnterStateを実行する
    /// </summary>
    /// <param name="nextState">次のゲームステート</param>
    /// <param name="param">ステートの引数</param>
    public void ChageGameStatus(GameStates newState, int param = 0) {
        // On a real change, the old task's End runs before the state switches and the new task's
        // Start receives param; receivers then get old and new states. Re-entering the same state
        // only passes param to SetParam and sends no event.
        if (state != newState) {
			var oldState = state;
			CurrTask.End (this);
			state = newState;
			CurrTask.Start (this, param);
			Execute<IStateChangedEvent>(delegate(IStateChangedEvent recieveTarget, BaseEventData y) {
				recieveTarget.OnStateChanged(oldState, state);
			});
		} else {
			CurrTask.SetParam (this, param);
		}
	}

	/// <summary>
	/// ゲームステートのタスクにメッセージを送信する
	/// </summary>
	/// <param name="param">メッセージ</param>
	public void SendGameStateTaskMessage(params object[] param) {
		// Only the task of the current state receives the message.
		CurrTask.Message (this, param);
	}

	/// <summary>
	/// ゲームステートのタスクから特定の値を取得する
	/// </summary>
	/// <returns>The game state task value.</returns>
	/// <param name="state">State.</param>
	/// <param name="index">Index.</param>
	public object GetGameStateTaskValue(GameStates state, int index) {
		// Reads from the task of any state, not only the current one.
		return gameStateTask [(int)state].GetValue(this, index);
	}

	/// <summary>
	/// The same value converted, not unboxed: a boss life is a boxed float and may be read as int.
	/// </summary>
	public T GetGameStateTaskValue<T>(GameStates state, int index) {
		// Convert rounds instead of truncating: 12.7f read as int gives 13.
		return (T)System.Convert.ChangeType(GetGameStateTaskValue(state, index), typeof(T));
	}

	#endregion

	#region メソッド：ゲームプレイ

	/// <summary>
	/// 装甲値を回復する
	/// </summary>
	/// <param name="itemType">アイテムの種類</param>
	public void GetItem(ItemTypes itemType, Vector3 pos) {
		// Armor and Weapon pickups are only counted, leaving param at 0. The recovery types heal
		// by the amount in the difficulty's recovery record. The event fires for every type, with
		// the amount healed or 0.
		int param = 0;
		switch (itemType) {
		case ItemTypes.Armor:
			CommonData.Instance.IncrementBootyItem (itemType);
			break;
		case ItemTypes.Weapon:
			CommonData.Instance.IncrementBootyItem (itemType);
			break;
		case ItemTypes.Recovery:
			param = RecoveryMasterEx.FindEx (masterData.RecoveryMaster, Difficulty).Recovery;
			RecoverArmor (param);
			break;
		case ItemTypes.BigRecovery:
			param = RecoveryMasterEx.FindEx (masterData.RecoveryMaster, Difficulty).BigRecovery;
			RecoverArmor (param);
			break;
		}
		Execute<IGetItemEvent>(delegate(IGetItemEvent recieveTarget, BaseEventData y) {
			recieveTarget.OnGetItem(itemType, pos, param);
		});
	}

	/// <summary>
	/// 現在装備している武器スロットの武器を変更する
	/// 現在装備している武器庫のIDを上書きするのは注意が必要
	/// </summary>
	/// <param name="weaponId">武器ID</param>
	public void SetCurrWeapon(int weaponId) {
        // The new id stays in weaponIds for the rest of the mission, until Awake reloads it.
        WeaponMasterRecord oldWeapon = CurrWeapon;
        weaponIds[currWeaponSlot] = weaponId;
        Execute<IWeaponSelectedEvent>(delegate (IWeaponSelectedEvent recieveTarget, BaseEventData y) {
            recieveTarget.OnWeaponSelected(oldWeapon, CurrWeapon);
        });
	}

	/// <summary>
	/// -1 means use the timeline's current time. MissonClear overrides everything else. The highest
	/// period already reached wins. Example: periodTimes {10, 60, 120} and time 75 gives middle.
	/// </summary>
	public Periods GetPeriod(int time = -1) {
		if (time == -1) {
			time = mainTimeManager.Time;
		}
		if (state == GameStates.MissonClear) {
			return Periods.missionClear;
		} else if (time >= periodTimes [2]) {
			return Periods.boss;
		} else if (time >= periodTimes [1]) {
			return Periods.middle;
		} else if (time >= periodTimes [0]) {
			return Periods.begining;
		}
		return Periods.none;
	}

	#endregion

	#region メソッド：ゲームシステム

	/// <summary>
	/// エネルギー消費
	/// </summary>
	/// <param name="energy">消費量</param>
	public void ConsumeEnergy (float energy) {

		// Zero is ignored and sends no event. Min caps the result at the energy maximum, so a
		// negative amount refills up to the cap.
		if (energy == 0) {
			return;
		}
		float oldEnergy = this.energy;
			
		if (QuestSelectMenuViewModel.questFlag == false) {
			this.energy = Mathf.Min (MaxEnergy, this.energy - energy);
		} else {
			QuestData quest = QuestSelectMenuViewModel.questData;
			if (quest.EnergyRestriction != -1) {
				this.energy = Mathf.Min ((float)quest.EnergyRestriction, this.energy - energy);
			} else {
				this.energy = Mathf.Min (MaxEnergy, this.energy - energy);
			}
		}

		// Running dry clamps energy at 0 and starts emergency recharge. That blocks firing,
		// boosting and gauge updates until Update refills energy to the cap.
		if (this.energy <= 0f) {
			this.energy = 0f;
			isEmargencyCharge = true;
		}
		Execute<IConsumeEnergyEvent>(delegate(IConsumeEnergyEvent recieveTarget, BaseEventData y) {
			recieveTarget.OnConsumeEnergy(oldEnergy, this.energy);
		});
	}

	public bool CanFire() {

		if (!IsShottable) {
			return false;
		}

		// Firing needs energy outside emergency recharge and a full gauge on the current slot.
		if (isEmargencyCharge || ChargeRate < 1f) {
            return false;
		}

		return true;
	}
	/// <summary>
	/// resetCharge restarts the gauge from 0 with the weapon's Interval and Energy. Otherwise one
	/// Interval is taken from the elapsed time and the surplus is kept. Example: time 0.25 and
	/// Interval 0.2 leaves 0.05, so the gauge charges another 0.15 s.
	/// </summary>
	public void Fire (bool resetCharge) {
		if (resetCharge) {
			StartCharging (CurrWeapon.Interval, CurrWeapon.Energy);
		} else {
			charges [currWeaponSlot].Set (charges [currWeaponSlot].time - CurrWeapon.Interval, CurrWeapon.Interval, CurrWeapon.Energy);
		}
		noShotTime = 0f;
	}

	/// <summary>
	/// ブーストを開始する
	/// </summary>
	public void Boost() {
		// The boost gauge lasts boostMutekiTime and drains boostTime × 0.25 energy over that span.
		// With the defaults, 0.075 energy over 0.5 s. Type 1 marks the invulnerability as
		// boost-granted.
		charges[2].Set(0f, boostMutekiTime, boostTime * 0.25f);
		Muteki(boostMutekiTime, 1);
	}

	/// <summary>
	/// ブースト中
	/// </summary>
	/// <param name="timeDelta">ブースト延長時間(秒)</param>
	public void Boosting(float timeDelta) {
		// Extends the gauge and adds energy in proportion. Example with defaults: 50 × 0.1 / 0.3 ≈
		// 16.7 for a 0.1 s extension. The drain rate is recomputed from these totals every frame.
		charges [2].duration += timeDelta;
		charges [2].energy  += boostEnergy * timeDelta / boostTime;
		Muteki(boostMutekiTime, 1);
	}

	/// <summary>
	/// エネルギーチャージを開始する
	/// </summary>
	/// <param name="duration">発射までの時間(秒)</param>
	/// <param name="energy">消費エネルギー</param>
	private void StartCharging(float duration, float energy) {
		charges [currWeaponSlot].Set (0f, duration, energy);
	}

	/// <summary>
	/// チャージ状態
	/// </summary>
	private struct Charge {

		public float time;

		public float duration;

		public float energy;

		public void Set(float chargeTime, float chargeDuration, float chargeEnergy) {
			time = chargeTime;
			duration = chargeDuration;
			energy = chargeEnergy;
		}

		/// <summary>
		/// While charging, time advances and energy drains at energy / duration per second, so a
		/// full charge costs exactly `energy`. Example: 10 over 0.5 s drains 20 per second.
		/// </summary>
		public void Upate(GameStatus status) {
			if (IsCharging) {
				time += Time.deltaTime;
				status.ConsumeEnergy(energy / duration * Time.deltaTime);
			}
		}

		public bool IsCharging {
			get {
				return time < duration;
			}
		}
	}

	#endregion
	
    /// <summary>
    /// コンボ数からコンボレベルを求める
    /// </summary>
    /// <param name="combo"></param>
    /// <returns></returns>

    private int GetComboLevel(int combo) {
		// comboLevels holds ascending thresholds. The result is the index of the last threshold
		// not above combo. Example: {0, 10, 30, 60} gives 1 for 25 and 3 for 60 or more.
		for (int i = 0; i < comboLevels.Length - 1; i++) {
			if (combo < comboLevels [i + 1]) {
				return i;
			}
		}
		return comboLevels.Length - 1;
	}

	private void EndCombo() {
        // A nonzero combo becomes the payout, with its level fixed now. A tenth of it is paid per
        // frame, at least 1: 35 pays 3 per frame and 7 pays 1. The timer and the count reset in
        // every case.
        if (combo > 0) {
            comboScore = Combo;
            comboScoreLevel = GetComboLevel(combo);
            comboScoreIncrease = Mathf.Max(1, combo / 10);
        }
        comboTime = 0f;
        combo = 0;
	}



    #endregion
}
