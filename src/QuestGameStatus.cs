/*
 * Drives the quest layer of a mission. It holds one task object per quest state, forwards Unity's
 * Awake, Start and Update calls to the task for the current state, and broadcasts quest events to
 * itself and to the receivers registered on GameStatus. Awake calls Init, which disables the
 * component when no quest was selected. Otherwise Init resets the per-quest counters, enters the
 * quest's main state and runs that task's Awake, and Start then runs the task's Start.
 * ChageGameStatus switches tasks, and SendGameStateTaskMessage passes messages to whichever task
 * is current.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class QuestGameStatus : MonoBehaviour {
	
	[SerializeField]
	private ShootingEngine.TimeManager mainTimeManager;
	public ShootingEngine.TimeManager MainTimeManager{
		get
		{
			if(mainTimeManager!=null){
				return mainTimeManager;
			}
			return null;
		}
	}

	//クエストの状態
	[SerializeField]
	private	QuestStates state;

	//ゲーム側の情報
	[SerializeField]
	private GameStatus gameStatus;
	public GameStatus GameStatus {get{return gameStatus;}}


	[SerializeField]
	private QuestInfoManager infoManager; 
	//射撃速度表示用
	[SerializeField]
	private EDFText fastShootingUI;
	public EDFText FastShootingUI{get{ return fastShootingUI; } }


	[SerializeField]
	private EnemyPartsManager [] enemyPartsManagers;

	

	public GameObject questFadeCanvas;

	public QuestInfoManager InfoManager { get { return infoManager; } }

	//QuestGameManagerが参照している・・クエストがあるかどうか
	private bool questFlag;

	//セーブデータからクエストを参照
	private QuestData data;

	public int ShotCount{get{ return shotCount; }}

	private int shotCount;

	
	public int BoostCount{get{return boostCount;}}

	private int boostCount;

	//被弾フラグ
	private bool isDamege;

	public bool IsDamege {
		get {
			return isDamege;
		}
		set {
			isDamege = value;
		}
	}

	private float fastShotTime;

	//連射速度ON井時間
	public float FastShotTime {  get {return fastShotTime; }set {  fastShotTime = value; }}

	public QuestStates State
	{
		get{ return state; }
	}

	/// <summary>
	/// クエストの内容の担当クラス
	/// </summary>
	IQuestGameStateTask [] gameStateTask =
	{
		new CountQuestStateTask(),
		new TimeQuestStateTask(),
		new CountQuestStateTask(),
		new BossQuestStateTask(),
		new DefenseQuestStateTask(),
		new EndureQuestStateTask(),
		new MoveQuestStateTask(),
		new ComboQuestStateTask (),
		new QuestClearGameStateTask (),
		new QuestFailedGameStateTask ()
	};

	//各クエストの状態遷移ごとの値を記憶する
	public object GetQuestGameStateTaskValue(QuestStates state, int index)
	{
		// Each QuestStates value indexes gameStateTask by its integer value, so the array order
		// has to follow the enum. The first and third entries are separate CountQuestStateTask
		// instances.
		return gameStateTask[(int)state].GetValue (this, index);
	}
	public IQuestGameStateTask CurrTask{get{return gameStateTask[(int)state];}}


	private bool isClearWeaponMedal;

	public bool IsClearWeaponMedal { get { return isClearWeaponMedal; } set { isClearWeaponMedal = value; } }

	private bool isClearArmorMedal;

	public bool IsClearArmorMedal { get { return isClearArmorMedal; } set { isClearArmorMedal = value; } }



	//Awake時にはQuestがあるかどうかを調べるだけにして、次のStartでQuestのインスタンスを作ります。
	//理由はイベントシステムが有効になってるかどうかの都合上。
	public void Init(){
		questFlag = QuestSelectMenuViewModel.questFlag;
		data=QuestSelectMenuViewModel.questData;
		if( !questFlag)
		{
			//クエストが無効な場合は
			this.enabled = false;
		}
		else
		{
			isClearWeaponMedal = false;
			isClearArmorMedal = false; 
			isDamege = false;
			fastShotTime=0;
			shotCount = 0;

			// state is set before ChageGameStatus, so that call sees no change and only runs the
			// task's SetParam instead of End and Start; the task's Start waits for this
			// component's Start.
			state = data.MainType;

			ChageGameStatus(state,0);
			CurrTask.Awake (this,0);

			foreach (var manager in enemyPartsManagers) {
				manager.Init();
			}

			fastShootingUI.text = string.Empty;
		}

		// Mission 6 parts are looked up by name and initialised whether or not a quest is active.
		if (gameStatus.MissionNo == 6 ) {
		var partManager=(new EnemyPartsManager[]
		{
			UiUtil.FindComponent<EnemyPartsManager>("Mission6:DroneParts"),
			UiUtil.FindComponent<EnemyPartsManager>("Mission6:PanelParts"),
			UiUtil.FindComponent<EnemyPartsManager>("Mission6:GenocideCannonPartARM"), 
			UiUtil.FindComponent<EnemyPartsManager>("Mission6:GenocideCannonPartSHIELD_OL"), 
			UiUtil.FindComponent<EnemyPartsManager>("Mission6:GenocideCannonPartSHIELD_OR"), 
			UiUtil.FindComponent<EnemyPartsManager>("Mission6:GenocideCannonPartSHIELD_IL"), 
			UiUtil.FindComponent<EnemyPartsManager>("Mission6:GenocideCannonPartSHIELD_IR"), 
			UiUtil.FindComponent<EnemyPartsManager>("Mission6:MotherShipCannonParts"), 
			UiUtil.FindComponent<EnemyPartsManager>("Mission6:MotherShipCannonArmParts")
		});

		foreach(var manager in partManager)
		{
			manager.Init ();
			
		}
		}
	}

	public void Awake()
	{

		SingletonMonoBehaviour<CommonData>.Instance.StartQuest ();
		Init ();
	}


	/// <summary>
	/// Start this instance.
	/// </summary>
	/// 
	public void Start() {
		
		if( questFlag) {
			CurrTask.Start (this,0);
		}
	}
	
	// Update is called once per frame
	void Update () {

		if( questFlag) {

            //リザルト時は動かさない
                if (gameStatus.IsPausing) return;

			CurrTask.Update(this);
			// For quest 1052, once the playing time reaches the FastShooting label, OnFastShooting
			// is broadcast on every later frame, not just once.
			if(data.Id == 1052)
			{
				if(mainTimeManager.GetPlayingTime() >= mainTimeManager.GetLabelTime("FastShooting"))
					this.Execute<ICountQuestEvent>(recieveTarget =>
					               {
										recieveTarget.OnFastShooting();
					               });
			}
		}
	}

	/// <summary>
	/// 再出撃で呼ばれるCoroutineだけ殺す
	/// </summary>
	public void ReSortieCoroutine() {


			CurrTask.End (this);


	}

	/// <summary>
	/// ゲームのステータスの変更を伝えるライン
	/// </summary>
	/// <param name="newState">New state.</param>
	/// <param name="param">Parameter.</param>
	public void ChageGameStatus (QuestStates newState, int param = 0)
	{
		// Setting the current state again does not restart its task; it only passes the new param
		// to SetParam.
		if (state != newState) 
		{
			CurrTask.End(this);
			state = newState;
			CurrTask.Start (this,param);
		} 
		else 
		{
			CurrTask.SetParam(this, param);
		}
	}

	/// <summary>
	/// ゲームのステータスに対してメッセージを送る
	/// </summary>
	/// <param name="param">Parameter.</param>
	public void SendGameStateTaskMessage( params object[] param){
		
		CurrTask.Message(this, param);
	}

	public void AddReciever(GameObject go)
	{
		// Skipping duplicates keeps Execute from delivering an event twice to the same object.
		if(!gameStatus.EventReciever.Contains(go))
		{
			gameStatus.EventReciever.Add (go);
		}
	}


	public void Execute<T>(System.Action<T> functor) where T : IEventSystemHandler
	{
		Execute<T>((target, eventData) => functor(target));
	}

	public void Execute<T>(	ExecuteEvents.EventFunction<T> functor)
		where T : IEventSystemHandler
	{
		// This object receives the event first, then each registered receiver in list order.
		ExecuteEvents.Execute<T>(gameObject, null, functor);
		
		foreach(var recieveTarget in gameStatus.EventReciever )
		{
			//対象にイベントを通知させる
			ExecuteEvents.Execute<T> (recieveTarget, null, functor);

		}
	}

	public void Damage(){

		// Tasks that check the message type, such as the boss and combo tasks, ignore this
		// message.
		SendGameStateTaskMessage (DefenseQuestTaskMessages.RemoveCount,0);
	}

	IEnumerator DamageCoroutine()
	{
		while(true)
		{
			// Deals 1 damage every 2 seconds while ShootingUI.questStartFlag is false.
			yield return new WaitForSeconds(2f);
			if(!ShootingUI.questStartFlag)
			{
				gameStatus.Damage (1);
			}

		}
	}

	IEnumerator EnergyDown()
	{
		while (true) {
			yield return new WaitForSeconds (2f);
			// Both maximum and current energy drop by 1 every 2 seconds until the maximum reaches
			// 30. For example, a maximum of 33 takes three ticks, six seconds, and then stays at
			// 30.
			if (!ShootingUI.questStartFlag && gameStatus.MaxEnergy > 30) {
				gameStatus.MaxEnergy--;
				gameStatus.Energy--;
			}
		}
	}

	public void BGMPlay() {

		var common = SingletonMonoBehaviour <CommonData>.Instance;

		// Missions 1 to 6 each map to one sound ID; any other number plays nothing.
		switch (common.MissionNo) {
		case 1:
			SingletonMonoBehaviour <SoundManager>.Instance.Play (10002);
			break;
		case 2:
			SingletonMonoBehaviour <SoundManager>.Instance.Play (10003);
			break;
		case 3:
			SingletonMonoBehaviour <SoundManager>.Instance.Play (10004);
			break;
		case 4:
			SingletonMonoBehaviour <SoundManager>.Instance.Play (10005);
			break;
		case 5:
			SingletonMonoBehaviour <SoundManager>.Instance.Play (10006);
			break;
		case 6:
			SingletonMonoBehaviour <SoundManager>.Instance.Play (10007);
			break;
		}
	}

	public void OnFire()
	{
		SendGameStateTaskMessage(CountQuestTaskMessages.FastShooting ,0);
	}

	public void Count()
	{
		shotCount += 1;
	}

	public void CheckBoostCount()
	{
		boostCount++;
	}
}
