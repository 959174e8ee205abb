/*
 * Drives the player craft as a small state machine. Each Update zeroes the rigidbody velocity,
 * runs the IPlayerAction at the index of the current PlayerAction, and switches through
 * ChangeAction, which calls End on the old object and Start on the new one. The action objects
 * call back into Move, which clamps the target into a range scaled by the main camera's field of
 * view, pushes it off stage geometry with two raycasts, counts out-of-range frames and turns the
 * craft. Energy and weapon events toggle the overheat effect and notify the manager picked by
 * GetWeaponManager. Start must run before Update because it fills the layer masks and cached
 * components.
 */
using UnityEngine;
using ShootingEngine;

[DisallowMultipleComponent]
public class Player : MonoBehaviour, IConsumeEnergyEvent, IRecoverEnergyEvent, IWeaponSelectedEvent {
    /// <summary>
    /// PlayerActionBoost plays its dash sound under this group.
    /// </summary>
    public const int SoundGroupID = 20000;

    // 武器のマネージャ
    [SerializeField]
	IWeaponManage[] weaponManagers;

	// プレイヤーの移動速度
	[SerializeField]
	float speed = 8f;

	// 横方向の移動速度比率
	[SerializeField]
	float horizontalSpeedRatio = 1.25f;

	// 緊急加速時の移動速度
	[SerializeField]
	float emergencySpeed = 5f;

	// ブースト移動の移動距離
	[SerializeField]
	float boostDistance = 15f;

	// 移動範囲
	[SerializeField]
	float xFarRange = 12.5f;
	/// <summary>
	/// xNearRange and xFarRange are the lateral half-widths at zNearRange and zFarRange, and Move
	/// interpolates between them, so the reachable area is a trapezoid.
	/// </summary>
	[SerializeField]
	float xNearRange = 8.5f;
	[SerializeField]
	float zFarRange = 5.5f;
	[SerializeField]
	float zNearRange = -7.5f;

	// ステータス
	[SerializeField]
	GameStatus status;

	// ダメージエフェクト
	[SerializeField]
	DamageFlash damageFlash;

	// 銃口部
	[SerializeField]
	Transform mazzle;

	// 尾部の炎
	[SerializeField]
	TailEffect[] tails;

	// オーバーヒートのエフェクト
	[SerializeField]
	ParticleSystem overheatEffect;

	// プレイヤの行動
	IPlayerAction[] actions = new IPlayerAction[] {
		new PlayerActionNormal(),
		new PlayerActionSelectWeapon(),
		new PlayerActionBoost(),
		new PlayerActionOutOfScreen(),
		new PlayerActionDead(),
	};

	// 現在動作
	PlayerAction action;

	// 現在の武器
	IWeaponManage weapon;

	// ジェットのトランスフォーム
	[SerializeField]
	Transform[] Jets;

	// ブーストの動き
	[SerializeField]
	AnimationCurve boostCurve;

	// ブーストのエフェクト
	[SerializeField]
	ParticleSystem boostRipple;

    // アニメーター
    [SerializeField]
    Animator animator;

	// ボタンが押された際に移動開始の判定をブールで行う
	public bool BoostFlag { get; set; }

	public float Speed { get { return speed; } }
	public float HorizontalSpeedRatio { get { return horizontalSpeedRatio; } }
	public float BoostDistance { get { return boostDistance; } }
	public float EmergencySpeed { get { return emergencySpeed; } }

	public float XFarRange { get {return xFarRange; } }
	public float XNearRange { get {return xNearRange; } }
	public float ZNearRange { get { return zNearRange; } }
	public float ZFarRange { get { return zFarRange; } }

	public AnimationCurve BoostCurve { get { return boostCurve; } }
	public ParticleSystem BoostRipple { get { return boostRipple; } }
    public Transform Mazzle { get { return mazzle; } }
	public Animator Animator { get { return animator; } }
	public GameStatus Status { get { return status; } }

	// 武器定義から使うマネージャを取得
	public IWeaponManage GetWeaponManager(WeaponMasterRecord weapon) {
		// ID 7002 takes the manager one slot after its TypeID, so weaponManagers must hold TypeID
		// + 1 entries for that record.
		if(weapon.ID == 7002) {
			return weaponManagers[weapon.TypeID + 1];
		} else {
			return weaponManagers[weapon.TypeID];
		}
	}

	/// <summary>
	/// itemLayer is a layer index compared with gameObject.layer, while itemMask is a bit mask
	/// tested against the camera's culling mask; Start fills both.
	/// </summary>
	int itemLayer;
	int itemMask;
	int stageLayerMask;
	Camera fieldCamera;
	SphereCollider sphereCollider;
	Rigidbody rigidbodyComponent;
	/// <summary>
	/// Counts consecutive Move calls that end outside the z range; Move resets it to zero once back
	/// inside.
	/// </summary>
	int outOfScreenCount;

	/// <summary>
	/// World position at the end of the last unpaused Update; SetMoveAngle reads it.
	/// </summary>
	Vector3 prevPosition;
	public Vector3 PrevPosition { get { return prevPosition; } }

	// 初期化
	public void Init() {
		// Clears everything each non-null manager owns, then reruns Start.
		foreach(IWeaponManage weaponManage in weaponManagers) {
			if(weaponManage != null) {
				weaponManage.DestroyAll(true);
			}
		}
		// Start sets action to Normal directly, not through ChangeAction, so the current action's
		// End is not called here.
		Start();
	}

	// Use this for initialization
	void Start() {
		action = PlayerAction.Normal;
		itemLayer = LayerMask.NameToLayer("Item");
		itemMask = LayerMask.GetMask("Item");
		stageLayerMask = LayerMask.GetMask("Stage", "PlayerCollision");

		// 武器初期化
		status.CurrWeaponSlot = 0;
		// Resets to the first slot and tells that weapon's manager it is selected.
		GetWeaponManager(status.CurrWeapon).OnSelected(status.CurrWeapon, true);

		// よく使うコンポーネント
		sphereCollider = GetComponent<SphereCollider>();
		rigidbodyComponent = GetComponent<Rigidbody>();
		// The field camera must sit on the player's grandparent; GetYRotationAngle projects
		// through it.
		fieldCamera = transform.parent.parent.GetComponent<Camera>();

		// ドゥームカラー
		var m = transform.Find("WDM002/WingDiverBodyMesh").GetComponent<Renderer>().materials;
		m[1].color = SingletonMonoBehaviour<CommonData>.Instance.Color2;
		m[2].color = SingletonMonoBehaviour<CommonData>.Instance.Color1;
		m = transform.Find("WDM002/WingDiverFlightUnitMesh").GetComponent<Renderer>().materials;
		m[0].color = SingletonMonoBehaviour<CommonData>.Instance.Color2;
		m[2].color = SingletonMonoBehaviour<CommonData>.Instance.Color1;

		// 位置初期化
		transform.localPosition = new Vector3(0, 0, -5);
		prevPosition = transform.position;
	}

	// Update is called once per frame
	void Update() {
		// While both quest flags are set, the player is snapped back to the start point every
		// frame.
		if (QuestSelectMenuViewModel.questFlag && ShootingUI.questStartFlag && transform.localPosition != new Vector3(0, 0, -5)) {
			transform.localPosition = new Vector3(0, 0, -5);
		}

		// BoostFlag is cleared only once the boost key is released, and Boost starts only while it
		// is false, so holding the key gives a single boost.
		if (BoostFlag && !SystemManager.Instance.GamePad.GetKey(InputKeys.Boost)) {
			BoostFlag = false;
		}
		// パラメータが設定されてない場合は更新しない
		if(status == null || actions.Length == 0) { return; }
		if(status.IsPausing) { return; }
		// Movement sets transform.position directly; zeroing velocity keeps collision responses
		// from drifting the body.
		rigidbodyComponent.velocity = Vector3.zero;

		// 行動更新
		PlayerAction next = actions[(int)action].Update(status, this);
		ChangeAction(next);

		// アニメーターパラメータ
		Animator.SetBool("IsCharging", status.IsEmargencyCharge);

		prevPosition = transform.position;
	}

	// アクションを変更する
	void ChangeAction(PlayerAction action) {
		// Returning the same action does not restart it: neither End nor Start runs.
		if(this.action != action) {
			actions[(int)this.action].End(status, this);
			this.action = action;
			actions[(int)action].Start(status, this);
		}
	}

	public void OnConsumeEnergy(float from, float to) {
		// A level of zero starts the overheat effect; for the listed quest IDs it also increments
		// the quest counter.
		if (to == 0) {
			overheatEffect.Play();
			if (QuestSelectMenuViewModel.questFlag) {
				if (QuestSelectMenuViewModel.questData.Id == 1033 || QuestSelectMenuViewModel.questData.Id == 1048 || QuestSelectMenuViewModel.questData.Id == 1049 || QuestSelectMenuViewModel.questData.Id == 1018) {
					QuestGameStatus qgs = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
					qgs.Count();
				}
			}
		}
	}
	/// <summary>
	/// The overheat effect stops once energy reaches MaxEnergy, or, in a quest whose
	/// EnergyRestriction is not -1, once it reaches that restriction.
	/// </summary>
	public void OnRecoverEnergy(float from, float to, bool emargencyCharge, bool chargeEnd) {
		if (!QuestSelectMenuViewModel.questFlag) {
			if (to >= status.MaxEnergy) {
				overheatEffect.Stop();
			}
		} else if (QuestSelectMenuViewModel.questData.EnergyRestriction != -1) {
			if (to >= QuestSelectMenuViewModel.questData.EnergyRestriction) {
				overheatEffect.Stop();
			}
		} else if (to >= status.MaxEnergy) {
			overheatEffect.Stop();
		}
	}

	// 武器解除、選択イベント
	public void OnWeaponSelected(WeaponMasterRecord oldWeapon, WeaponMasterRecord newWeapon) {
		// oldWeapon is null when nothing was selected before, and only the new weapon is notified
		// then.
		if(oldWeapon != null) {
			GetWeaponManager(oldWeapon).OnSelected(oldWeapon, false);
		}
		GetWeaponManager(newWeapon).OnSelected(newWeapon, true);
	}

	public void GetMovingRange(out float xNear, out float xFar, out float zNear, out float zFar) {
		float rate = 1f;
		if(Camera.main != null) {
			// With a field of view of 60 the rate is 1.5, so zNearRange -7.5 becomes -11.25 and
			// xFarRange 12.5 becomes 18.75; without a main camera the ranges stay unscaled.
			rate = Camera.main.fieldOfView / 40f;
		}
		zNear = ZNearRange * rate;
		zFar = ZFarRange * rate;
		xNear = XNearRange * rate;
		xFar = XFarRange * rate;
	}

	/// <summary>
	/// Projects a point 200 pixels above the player on screen back into the world, intersects that
	/// camera ray with the plane through the player along the parent's up axis, and turns the local
	/// offset to the hit point into an angle.
	/// </summary>
	public float GetYRotationAngle() {
		// プレイヤーの中心座標
		Vector3 current = fieldCamera.WorldToScreenPoint(transform.position);

		// プレイヤーの上方向
		current.y += 200;
		Vector3 look = fieldCamera.ScreenToWorldPoint(current);

		// カメラ視線が地面と交差する座標
		Plane plane = new Plane();
		plane.SetNormalAndPosition(transform.parent.up, transform.position);
		Ray ray = new Ray(fieldCamera.transform.position, (look - fieldCamera.transform.position).normalized);
		float distance;
		plane.Raycast(ray, out distance);

		// 交差点への方向を角度に変換して向く
		Vector3 angle = transform.parent.worldToLocalMatrix.MultiplyPoint(ray.GetPoint(distance)) - transform.localPosition;
		return MathUtil.Get2DAngle(angle.x, angle.z) + 180;
	}

	// プレイヤーを移動させる
	public PlayerAction Move(Vector2 v) {
		// 位置から移動可能範囲を計算
		float xNear, xFar, zNear, zFar;
		GetMovingRange(out xNear, out xFar, out zNear, out zFar);

		// 奥行き方向の移動計算
		float z = Mathf.Clamp(transform.localPosition.z + v.y, zNear, zFar);

		// 位置から横方向の制限計算
		float ez = Mathf.Lerp(xNear, xFar, (z - zNear) / (zFar - zNear));
		float x = Mathf.Clamp(transform.localPosition.x + v.x, -ez, ez);

		// 移動先
		Vector3 goal = new Vector3(x, 0, z);
		// The goal is in the parent's local space with y fixed at 0; from here on the work is in
		// world space.
		Vector3 position = transform.parent.localToWorldMatrix.MultiplyPoint(goal);

		// スフィアキャストを使って障害物があるか判定
		Ray ray = new Ray();
		ray.origin = transform.localToWorldMatrix.MultiplyPoint(sphereCollider.center);
		Vector3 dir = position - transform.position;
		ray.direction = dir.normalized;
		// The ray starts one unit behind the collider centre and reaches radius + step + 1, and a
		// stage hit pushes the target out along the hit normal by the part of the ray that was not
		// travelled.
		ray.origin -= ray.direction * 1f;
		RaycastHit hit;
		float distance = sphereCollider.radius + dir.magnitude + 1f;
		Debug.DrawLine(ray.origin, ray.origin + dir.normalized * (distance), Color.red, 1);
		Debug.DrawLine(ray.origin, ray.origin + dir.normalized * (sphereCollider.radius), Color.green, 1);
		if(Physics.Raycast(ray, out hit, distance, stageLayerMask)) {
			Debug.DrawLine(hit.point, hit.point + hit.normal * (distance - hit.distance), Color.white, 1);
			position += hit.normal * (distance - hit.distance);
		}
		// A second probe runs straight ahead from one unit behind, with length radius + 2, and
		// adds the same push-out.
		ray.origin = transform.localToWorldMatrix.MultiplyPoint(sphereCollider.center) - transform.forward;
		ray.direction = transform.forward;
		distance = sphereCollider.radius + 2f;
		if(Physics.Raycast(ray, out hit, distance, stageLayerMask)) {
			Debug.DrawLine(hit.point, hit.point + hit.normal * (distance - hit.distance), Color.white, 1);
			position += hit.normal * (distance - hit.distance);
		}

		// 移動
		if (!QuestSelectMenuViewModel.questFlag) {
			transform.position = position;
		} else if (QuestSelectMenuViewModel.questData.Id != 1052 && !ShootingUI.questStartFlag) {
			transform.position = position;
		}

		// 範囲外の判定
		if (transform.localPosition.z < (zNear - 0.1f) || transform.localPosition.z > (zFar + 0.1f)) {
			outOfScreenCount++;
			if (outOfScreenCount > 15) {
				if (action != PlayerAction.Die && action != PlayerAction.MissionClear && action != PlayerAction.OutOfScreen) {
					return PlayerAction.OutOfScreen;
				}
			}
		} else {
			outOfScreenCount = 0;
		}

		// フォーカスにあわせて見る
		float yRad = GetYRotationAngle();
		Quaternion angle = Quaternion.Euler(0 , yRad, 0);
		Debug.DrawLine(transform.position, transform.position + transform.parent.localToWorldMatrix.MultiplyVector(angle * Vector3.forward) * 10, Color.white);
		// The body yaws only 80% of the way toward the target angle and keeps its current x and z
		// angles.
		angle = Quaternion.Euler(transform.localEulerAngles.x, yRad * 0.8f, transform.localEulerAngles.z);
		
		transform.localRotation = angle;

		// Callers treat any other result as an interruption.
		return PlayerAction.Normal;
	}

	/// <summary>
	/// Only the z scale of each jet changes; x and y stay at 1.
	/// </summary>
	public void SetJetBoost(float value) {
		Vector3 local = new Vector3(1, 1, value);
		foreach(Transform jet in Jets) {
			jet.localScale = local;
		}
	}

	void OnCollisionEnter(Collision other) {
		// アイテム取得の判定
		if ((Camera.main.cullingMask & itemMask) != 0 && other.gameObject.layer == itemLayer) {
			// アイテムを取得
			ItemBox item = other.gameObject.GetComponentInParent<ItemBox>();
			// The ItemBox is found on the collided object or its parents and is removed through
			// the ItemManager under the player's parent.
			status.GetItem(item.ItemType, other.transform.position);

			// アイテムを破壊
			transform.parent.GetComponentInChildren<ItemManager>().DestroyItemBox(item);
		}
	}

	public bool IsPressHomingButton() {
		// SelectWeapon and Boost derive from PlayerActionNormal, so this also reports true during
		// those actions.
		PlayerActionNormal action = actions[(int)this.action] as PlayerActionNormal;
		if(action != null) {
			return action.IsPressHomingBUtton;
		} else {
			return false;
		}
	}
}
