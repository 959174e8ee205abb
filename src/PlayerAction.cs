/*
 * Holds the per-state behaviours that Player.Update runs through IPlayerAction: each Update
 * returns the PlayerAction to run next. PlayerActionNormal reads the gamepad for weapon switching,
 * boosting, firing and moving, and feeds the animator's tilt parameters. PlayerActionSelectWeapon
 * and PlayerActionBoost extend it and reuse Move and UpdateShot. PlayerActionOutOfScreen damages
 * the player, puts it behind the near edge and walks it forward while blinking, and
 * PlayerActionDead stays in Die. Quest mode, read from the static QuestSelectMenuViewModel and
 * ShootingUI flags, blocks, counts or mirrors input for specific quest IDs.
 */
using System.Linq;
using UnityEngine;
using ShootingEngine;

public class PlayerActionNormal : IPlayerAction {
	/// <summary>
	/// x and y are smoothed tilt values kept in [-1, 1] across frames and sent to the animator.
	/// </summary>
	float x;
	float y;
	/// <summary>
	/// Tilt change per second, also reused as the jet-scale factor in Move.
	/// </summary>
	const float katamukiSpeed = 10;
	/// <summary>
	/// Set by UpdateShot each call and read through Player.IsPressHomingButton.
	/// </summary>
	bool pressHomingButton;
	public bool IsPressHomingBUtton { get { return pressHomingButton; } }
	public virtual void Start(GameStatus status, Player player) { }
	public virtual void End(GameStatus status, Player player) { }
	public virtual PlayerAction Update(GameStatus status, Player player) {
		// The death check comes first, so Die overrides every other outcome.
		if (status.IsDead) { return PlayerAction.Die; }
		if (!status.IsControllable) {
			// With no input, Move still clamps, pushes out and turns the craft, but its result is
			// discarded, so it cannot enter OutOfScreen here.
			Move(status, player, Vector2.zero);
			// 移動方向からかたむきを計算
			SetMoveAngle(player);
			return PlayerAction.Normal;
		}
		return UpdateNormal(status, player);
	}

	PlayerAction UpdateNormal(GameStatus status, Player player) {
		// 武器切り替え
		if (SystemManager.Instance.GamePad.GetKeyDown(InputKeys.ChangeWeapon)) { return PlayerAction.SelectWeapon; }
		// ブースト
		PlayerAction next =  Boost(status, player, SystemManager.Instance.GamePad.GetMoveAxis());
		if(next != PlayerAction.Normal) {
			return next;
		}
		// ショット
		UpdateShot(status, player);
		// 移動
		next = Move(status, player, SystemManager.Instance.GamePad.GetMoveAxis());
		return next;
    }

    /// <summary>
    /// pressHomingButton ends true exactly when Fire returns true, which means the fire key is
    /// held.
    /// </summary>
    protected void UpdateShot(GameStatus status, Player player) {
		// ホーミングボタンが押されているか
		pressHomingButton = false;

		// 通常レーザー(押下時単発ショット)
		if (Fire(status, player, status.CurrWeapon, InputKeys.Fire1)) {
			pressHomingButton = true;
		}
	}

	PlayerAction Boost(GameStatus status, Player player, Vector2 axis) {
		if (!QuestSelectMenuViewModel.questFlag) {
			// Needs the boost key released since the last boost, a stick deflection above 0.1, the
			// key held and status.CanBoost.
			if (!player.BoostFlag && axis.magnitude > 0.1f && SystemManager.Instance.GamePad.GetKey(InputKeys.Boost) && status.CanBoost) {
                player.BoostFlag = true;
                return PlayerAction.Boost;
			}
		} else if (!ShootingUI.questStartFlag && QuestSelectMenuViewModel.questData.Id != 1052 && !player.BoostFlag && axis.magnitude > 0.1f && SystemManager.Instance.GamePad.GetKey(InputKeys.Boost) && status.CanBoost) {
			QuestGameStatus qgs = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
			if (QuestSelectMenuViewModel.questData.Id == 1049 || QuestSelectMenuViewModel.questData.Id == 1050 || QuestSelectMenuViewModel.questData.Id == 1057 || QuestSelectMenuViewModel.questData.Id == 1022 || QuestSelectMenuViewModel.questData.Id == 1054) {
				qgs.CheckBoostCount();
			}
			player.BoostFlag = true;
			return PlayerAction.Boost;
		}

		return PlayerAction.Normal;
	}

	protected PlayerAction Move(GameStatus status, Player player, Vector2 axis) {
		// In quest 1052 neither tilt nor position is updated.
		if (QuestSelectMenuViewModel.questFlag && QuestSelectMenuViewModel.questData.Id == 1052) {
			return PlayerAction.Normal;
		}

		// 方向からアニメパラメータを計算して設定
		if (axis.x < -0.5f) { x -= katamukiSpeed * Time.deltaTime; }
		else if (axis.x > 0.5f) { x += katamukiSpeed * Time.deltaTime; }
		else { x *= 0.95f; }

		if (axis.y < -0.5f) { y -= katamukiSpeed * Time.deltaTime; }
		else if (axis.y > 0.5f) { y += katamukiSpeed * Time.deltaTime; }
		else { y *= 0.95f; }

        x = MathUtil.Clamp(x, -1, 1);
        y = MathUtil.Clamp(y, -1, 1);

		// In quests the animator is updated only before questStartFlag is set, and the listed IDs
		// get mirrored tilt.
		if (!QuestSelectMenuViewModel.questFlag) {
			player.Animator.SetFloat("X", x);
			player.Animator.SetFloat("Y", y);
			player.Animator.SetFloat("XYLength", Mathf.Sqrt(x * x + y * y));
		} else if (!ShootingUI.questStartFlag) {
			if (QuestSelectMenuViewModel.questData.Id == 1019 || QuestSelectMenuViewModel.questData.Id == 1038 || QuestSelectMenuViewModel.questData.Id == 1058) {
				player.Animator.SetFloat("X", -x);
				player.Animator.SetFloat("Y", -y);
				player.Animator.SetFloat("XYLength", Mathf.Sqrt(-x * -x + -y * -y));
            } else {
				player.Animator.SetFloat("X", x);
				player.Animator.SetFloat("Y", y);
				player.Animator.SetFloat("XYLength", Mathf.Sqrt(x * x + y * y));
			}
		}

		// 実際の移動
		if(axis.magnitude > 1) {
			axis.Normalize();
		}
		axis *= (status.IsEmargencyCharge?player.EmergencySpeed:player.Speed) * Time.deltaTime;
		axis.x *= player.HorizontalSpeedRatio;
		if (QuestSelectMenuViewModel.questFlag && (QuestSelectMenuViewModel.questData.Id == 1019 || QuestSelectMenuViewModel.questData.Id == 1038 || QuestSelectMenuViewModel.questData.Id == 1058)) {
			// The same listed quest IDs reverse the movement direction.
			axis = -axis;
		}
		PlayerAction result = player.Move(axis);
		if(status.IsEmargencyCharge) {
			// Jet length follows this frame's step: 1 + step × 5 while charging, otherwise 2 +
			// step × 10, so a 0.2 step gives 4.
			player.SetJetBoost(1 + axis.magnitude * 5);
		} else {
			player.SetJetBoost(2 + axis.magnitude * katamukiSpeed);
		}

		return result;
	}

	void SetMoveAngle(Player player) {
		// The previous position in the player's local space, divided by deltaTime, serves only as
		// a sanity check: above 100 the animator is left untouched.
		Vector3 axis = player.transform.worldToLocalMatrix.MultiplyPoint(player.PrevPosition) / Time.deltaTime;

        // 異常値が出た時はアニメを変更しない
        if (axis.magnitude > 100) {
			return;
		}

		x *= 0.95f;
		y *= 0.95f;

        x = MathUtil.Clamp(x, -1, 1);
        y = MathUtil.Clamp(y, -1, 1);

		player.Animator.SetFloat("X", x);
		player.Animator.SetFloat("Y", y);
		player.Animator.SetFloat("XYLength", Mathf.Sqrt(x * x + y * y));
	}

    /// <summary>
    /// A press can shoot twice in one frame, once through GetKeyDown with true and once through
    /// GetKey with false. The result is whether the key is held, whether or not a shot happened,
    /// except for the quest early returns, which give false.
    /// </summary>
    protected bool Fire(GameStatus status, Player player, WeaponMasterRecord weaponInfo, InputKeys inputKey) {
		Vector3 mazzle = player.Mazzle.position;

        if (status.CanFire()) {
			if (!QuestSelectMenuViewModel.questFlag) {
				if (SystemManager.Instance.GamePad.GetKeyDown(inputKey) && player.GetWeaponManager(weaponInfo).Shot(status, mazzle, true)) {
					player.Animator.SetTrigger("Shot");
					SingletonMonoBehaviour<SoundManager>.Instance.Play(weaponInfo.SoundGroup, SoundVerbs.Shot, null);
				}

				if (SystemManager.Instance.GamePad.GetKey(inputKey) && player.GetWeaponManager(weaponInfo).Shot(status, mazzle, false)) {
					player.Animator.SetTrigger("Shot");
					SingletonMonoBehaviour<SoundManager>.Instance.Play(weaponInfo.SoundGroup, SoundVerbs.Shot, null);
				}
			} else {
				QuestData qd = QuestSelectMenuViewModel.questData;
				// Move and Endure quests, a started quest and the listed IDs never fire.
				if (qd.MainType == QuestStates.MoveQuest || qd.MainType == QuestStates.EndureQuest || ShootingUI.questStartFlag) {
					return false;
				}
				if (qd.Id == 1002 || qd.Id == 1022 || qd.Id == 1028 || qd.Id == 1042) {
					return false;
				}

				if (SystemManager.Instance.GamePad.GetKeyDown(inputKey) && player.GetWeaponManager(weaponInfo).Shot(status, mazzle, true)) {
					player.Animator.SetTrigger("Shot");
					SingletonMonoBehaviour<SoundManager>.Instance.Play(weaponInfo.SoundGroup, SoundVerbs.Shot, null);
				}

				// While the key is held, the listed quests count each frame and quest 1052 gets
				// OnFire before the held shot is tried.
				if (SystemManager.Instance.GamePad.GetKey(inputKey)) {
					QuestGameStatus qgs = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
					if (QuestSelectMenuViewModel.questData.Id == 1011 || QuestSelectMenuViewModel.questData.Id == 1031) {
						qgs.Count();
					}
					if (QuestSelectMenuViewModel.questData.Id == 1052) {
						qgs.OnFire();
					}
					if (player.GetWeaponManager(weaponInfo).Shot(status, mazzle, false)) {
						player.Animator.SetTrigger("Shot");
						SingletonMonoBehaviour<SoundManager>.Instance.Play(weaponInfo.SoundGroup, SoundVerbs.Shot, null);
					}
				}
			}
		}

		return SystemManager.Instance.GamePad.GetKey(inputKey);
	}
}

public class PlayerActionSelectWeapon : PlayerActionNormal {
	const float selectTime = 0.25f;
	float time;
	public override void Start(GameStatus status, Player player) {
		time = 0;
		// Toggles between slots 0 and 1; any other value goes to 0.
		status.CurrWeaponSlot = status.CurrWeaponSlot == 0 ? 1 : 0;
	}

	/// <summary>
	/// Keeps moving but does not fire, and returns to Normal once more than 0.25 seconds of frame
	/// time have passed.
	/// </summary>
	public override PlayerAction Update(GameStatus status, Player player) {
		if (status.IsDead) { return PlayerAction.Die; }
		Move(status, player, SystemManager.Instance.GamePad.GetMoveAxis());
		time += Time.deltaTime;
		if(time > selectTime) {
			return PlayerAction.Normal;
		} else {
			return PlayerAction.SelectWeapon;
		}
	}
}

public class PlayerActionBoost : PlayerActionNormal {
	float time;
	Vector2 dir;
	Vector3 startPosition;
	Vector3 rippleDir;
	const int stopCheckCount = 3;
	ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
	public override void Start(GameStatus status, Player player) {
		// status.Boost() runs once per boost, and Update reports each frame's share through
		// Boosting.
		status.Boost();
		time = 0;
		dir = SystemManager.Instance.GamePad.GetMoveAxis().normalized;
		// Ripple points start 1.5 units below the player and trail opposite to the stick direction
		// in world space.
		startPosition = player.transform.position + player.transform.parent.localToWorldMatrix.MultiplyVector(Vector3.down) * 1.5f;
		rippleDir = player.transform.parent.localToWorldMatrix.MultiplyVector(new Vector3(-dir.x, 0, -dir.y));
        emitParams.rotation3D = MathUtil.LookVectorToEuler(rippleDir);
		SingletonMonoBehaviour<SoundManager>.Instance.Play(Player.SoundGroupID, SoundVerbs.Dash, null);
	}

	public override PlayerAction Update(GameStatus status, Player player) {
		// 1フレームの時間を求める
		float deltaTime = Time.deltaTime;
		// Clamps the last step so time lands exactly on BoostTime; for example, BoostTime 0.5,
		// time 0.49 and deltaTime 0.02 give a step of 0.01.
		if(time + deltaTime > status.BoostTime) {
			deltaTime = status.BoostTime - time;
		}

		// 経過時間を保存
		float prev = time;
		time += deltaTime;

		// 時間設定
		status.Boosting(deltaTime);

		// 現在の移動方向を求める
		dir = SystemManager.Instance.GamePad.GetMoveAxis().normalized;
		if(QuestSelectMenuViewModel.questFlag) {
			if(QuestSelectMenuViewModel.questData.Id == 1019 || QuestSelectMenuViewModel.questData.Id == 1038 || QuestSelectMenuViewModel.questData.Id == 1058) {
				dir = -dir;
			}
		}
		rippleDir = player.transform.parent.localToWorldMatrix.MultiplyVector(new Vector3(-dir.x, 0, -dir.y));
		// BoostCurve maps elapsed fraction to distance fraction, so this frame moves (new − old) ×
		// BoostDistance; a curve going from 0.3 to 0.5 with distance 15 moves 3 units.
		float easingOld = player.BoostCurve.Evaluate(prev / status.BoostTime);
		// The ripple origin is shifted back by the distance covered so far, so emitted points lie
		// along the path already travelled.
		startPosition = player.transform.position + player.transform.parent.localToWorldMatrix.MultiplyVector(Vector3.down) * 1.5f + rippleDir * (easingOld * player.BoostDistance);
        emitParams.rotation3D = MathUtil.LookVectorToEuler(rippleDir);

		// イージングをかけて移動
		float easingNew = player.BoostCurve.Evaluate(time / status.BoostTime);
		Vector3 prevPos = player.transform.position;
		PlayerAction result = player.Move(dir * (easingNew - easingOld) * player.BoostDistance);
		// Any non-Normal result from Move, such as OutOfScreen, ends the boost at once.
		if(result != PlayerAction.Normal) {
			return result;
		}
		float moved = (player.transform.position - prevPos).magnitude;

		// 実際に移動した場合にのみ移動エフェクトを出す
		if(moved > ((easingNew - easingOld) * player.BoostDistance * 0.9f)) {
			for(float t = Mathf.Floor(easingOld * player.BoostDistance); t < easingNew * player.BoostDistance; t += 0.5f) {
				emitParams.position = player.transform.parent.worldToLocalMatrix.MultiplyPoint(startPosition - rippleDir * t);
				player.BoostRipple.Emit(emitParams, 1);
			}
		}

		// 終了の判定
		if(time >= status.BoostTime * 0.25f && !SystemManager.Instance.GamePad.GetKey(InputKeys.Boost)) {
			return PlayerAction.Normal;
		}

		if (time >= status.BoostTime) {
			return PlayerAction.Normal;
		}

		// ジェットの演出
		player.SetJetBoost(10f + 20 * (1f - time / status.BoostTime));

		// ショットは動作中も可能
		UpdateShot(status, player);

		return PlayerAction.Boost;
	}
}

public class PlayerActionOutOfScreen : IPlayerAction {
	/// <summary>
	/// Cached on the first Start, so only renderers that are enabled and active then take part in
	/// the blink.
	/// </summary>
	Renderer[] renderer = null;

	public void Start(GameStatus status, Player player) {
		// ダメージを与える
		status.Damage(30);
		status.Muteki(0.5f, 0); // 一定時間ダメージはこれ以上受け付けない

		// 後ろにずれてしまうのでオフセットする
		float xNear, xFar, zNear, zFar;
		player.GetMovingRange(out xNear, out xFar, out zNear, out zFar);
		// Example at rate 1: zNear -7.5 puts the player at z -10.5, and moving at 10 units per
		// second it passes -3 after about 0.75 seconds.
		player.transform.localPosition = new Vector3(0, 0, zNear - 3);

		if(renderer == null) {
			renderer = player.GetComponentsInChildren<Renderer>().Where(i => i.enabled && i.gameObject.activeInHierarchy).ToArray();
		}
	}

	public void End(GameStatus status, Player player) {
		// Restores visibility that the blink may have left off.
		Show(true);
	}

	public PlayerAction Update(GameStatus status, Player player) {
		if (status.IsDead) { return PlayerAction.Die; }
		status.Muteki(0.5f, 0); // 一定時間ダメージはこれ以上受け付けない
		Vector3 initialPosition = player.transform.localPosition;
		initialPosition += Vector3.forward * 10 * Time.deltaTime;
		player.transform.localPosition = initialPosition;

		// 前進終了したら終了
		if(initialPosition.z > -3) {
			// Move is not called during this action, so outOfScreenCount is next reset by a Normal
			// move.
			return PlayerAction.Normal;
		}

		// かたむきを0にしていく
		player.Animator.SetFloat("X", 0f);
		player.Animator.SetFloat("Y", 0f);
		player.Animator.SetFloat("XYLength", 0f);

		// プレイヤの画面中央の方向を向かせる
		float yRad = player.GetYRotationAngle();
		Quaternion angle = Quaternion.Euler(0, yRad, 0);
		Debug.DrawLine(player.transform.position, player.transform.position + player.transform.parent.localToWorldMatrix.MultiplyVector(angle * Vector3.forward) * 10, Color.white);
		angle = Quaternion.Euler(player.transform.localEulerAngles.x, yRad * 0.8f, player.transform.localEulerAngles.z);
		player.transform.localRotation = angle;


		// 点滅させる
		Show((int)(Time.realtimeSinceStartup * 20) % 2 == 0);

		return PlayerAction.OutOfScreen;
	}

	private void Show(bool visible) {
		if (renderer == null) { return; }
		foreach (Renderer r in renderer) {
			r.enabled = visible;
		}
	}
}

public class PlayerActionDead : IPlayerAction {
	public void Start(GameStatus status, Player player) { }
	public virtual void End(GameStatus status, Player player) { }
	/// <summary>
	/// Always returns Die, so this action never leaves the state by itself.
	/// </summary>
	public PlayerAction Update(GameStatus status, Player player) {
		return PlayerAction.Die;
	}
}

/// <summary>
/// プレイヤーの行動.
/// </summary>
public enum PlayerAction
{
	/// <summary>
	/// The value order doubles as the index into Player's action array.
	/// </summary>
	Normal,        //!< 通常状態.
	SelectWeapon,  //!< 武器選択中
	Boost,         //!< 加速中
	OutOfScreen,   //!< 画面外にいる
	Die,           //!< 撃墜された
	MissionClear   //!< ミッションクリア.
};

/* vim:set et ts=4 sts=4 fdm=marker: */
