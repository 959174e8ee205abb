/*
 * Provides the bullet pooling and firing base for weapons. ActiveObjectManager turns the children
 * of a transform into a pool, handing out inactive ones and taking them back. BulleteManagerBase
 * builds that pool from its own children on Awake and turns a button press or a charged release
 * into shots. WeaponManagerbase spreads each shot into several bullets at precomputed angles
 * around the player's facing and flashes the muzzle, while subclasses place each bullet in
 * ShotBullet. Boss phase changes make every active bullet disappear.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;


/// <summary>
/// 武器マネージャのインターフェース
/// </summary>
public abstract class IWeaponManage : MonoBehaviour
{
	/// <summary>
	/// 武器変更に伴う情報の更新
	/// </summary>
	/// <param name="weapon">武器情報クラス</param>
	/// <param name="selected">表示sするかどうか</param>
	public virtual void OnSelected(WeaponMasterRecord weapon, bool selected) { }
	/// <summary>
	/// 弾を撃たせる
	/// </summary>
	/// <param name="status">ゲームのステータス関連</param>
	/// <param name="position">発射する位置</param>
	/// <param name="buttonDown">ボタンの状態</param>
	/// <returns></returns>
	public abstract bool Shot(GameStatus status,Vector3 position, bool buttonDown);
	//リプレイ用デリゲート
	public abstract void Shot(Transform transform, int presetId, Vector3 shotPosition, Quaternion rotation, int localTime, int time);
	/// <summary>
	/// Deleteし忘れた場合に全部削除するやつ
	/// </summary>
	/// <param name="immediately"></param>
	public abstract void DestroyAll(bool immediately = true);

}

/// <summary>
/// 消えられることを意味するインターフェース
/// </summary>
public abstract class IDisappearableShot : MonoBehaviour
{
	//Disappear()を意味する
	public abstract void Disappear();
}

/// <summary>
/// アクティブになっているオブジェクトを管理するクラス
/// </summary>
public class ActiveObjectManager<T> where T : Component
{

	/// <summary>
	/// This observer is told the active count after each fetch and release, and it may be null.
	/// </summary>
	IActiveObjectCountObserver observer;
	System.Collections.Generic.List<T> emptyList = new System.Collections.Generic.List<T>();
	System.Collections.Generic.List<T> activeList = new System.Collections.Generic.List<T>();

	public System.Collections.Generic.List<T> ActiveList { get { return activeList; } }

	public void Init(Transform transform, IActiveObjectCountObserver observer = null)
	{
		this.observer = observer;
		for (int i = 0; i < transform.childCount; i++)
		{
			// Every child is deactivated and listed as free, so the pool size equals the child
			// count at Init.
			emptyList.Add(transform.GetChild(i).GetComponent<T>());
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	public T FetchObject()
	{

		if (emptyList.Count == 0)
		{
			return null;
		}

		// Objects are taken from the front of the free list and released ones are appended at the
		// back, so reuse goes round in order.
		T obj = emptyList[0];
		emptyList.RemoveAt(0);
		activeList.Add(obj);
		obj.gameObject.SetActive(true);
		if (observer != null)
		{
			observer.OnObjectCountChanged(activeList.Count);
		}

		return obj;
	}

	public void DestroyObject(T obj)
	{
		// An object in neither list belongs to another pool and is left alone. Both checks below
		// make a repeated release harmless: the object is never listed twice in either list.
		if (!activeList.Contains(obj) && !emptyList.Contains(obj))
		{
			return;
		}
		if (activeList.Contains(obj))
		{
			activeList.Remove(obj);
		}
		if (!emptyList.Contains(obj))
		{
			emptyList.Add(obj);
		}
		obj.gameObject.SetActive(false);
		if (observer != null)
		{
			observer.OnObjectCountChanged(activeList.Count);
		}
	}

	public void DestroyAll()
	{

		while (activeList.Count != 0)
		{
			// Releasing the last entry each time shrinks activeList by one per pass until it is
			// empty.
			DestroyObject(activeList[activeList.Count - 1]);
		}
	}

}
//アクティブなオブジェクトをカウントする
public interface IActiveObjectCountObserver
{

	void OnObjectCountChanged(int activeCount);
}

/// <summary>
/// 弾のマネージャの基盤
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class BulleteManagerBase<T> : IWeaponManage, IActiveObjectCountObserver where T : IDisappearableShot
{

	//子の弾を管理するクラス
	protected ActiveObjectManager<T> objManager;

	//ShotのOverride
	protected abstract bool Shot(Vector3 position, float time, WeaponMasterRecord weapon);



	//指定した弾数分のActiveObjectを起動して、無効な期にする
	protected virtual void Awake()
	{
		objManager = new ActiveObjectManager<T>();
		// Registers this manager as the observer, so OnObjectCountChanged runs after each fetch
		// and release.
		objManager.Init(transform, this);
	}

	/// <summary>
	/// たまが撃墜される度に呼ばれるCallback
	/// </summary>
	/// <param name="activeCount">現在のアクティブ数</param>
	public virtual void OnObjectCountChanged(int activeCount) {
	}



	//Objectを取得する
	public T FetchBullet()
	{
		return objManager.FetchObject();
	}

	//Objectの破棄
	public void DestroyBullet(T obj)
	{

		objManager.DestroyObject(obj);
	}

	/// <summary>
	/// すべての弾のDestroy
	/// </summary>
	/// <param name="immediately">即座に消去するかどうか。即座に消去する場合はObject自体が消え、互換性を失の可能性が有るが、SetActiveせづに終了する。Falseの場合はDisappearに移行する</param>
	public override void DestroyAll(bool immediately = true)
	{

		if (immediately)
		{
			if (objManager != null)
			{
				objManager.DestroyAll();
			}
		}
		else
		{
			// Here each active bullet is only told to Disappear, while the immediate branch
			// returns bullets to the pool at once.
			for (int i = 0; i < objManager.ActiveList.Count; i++)
			{
				T obj = this.objManager.ActiveList[i];
				if (obj != null)
				{
					obj.Disappear();
				}
			}
		}

		StopAllCoroutines();
	}

	//ここから外部公開関数


	/// <summary>
	/// 実際のメインルーチンにあたる
	/// </summary>
	/// <param name="status"></param>
	/// <param name="position">撃つ場所</param>
	/// <param name="buttonDown">ボタン</param>
	/// <returns>実際に撃ったかどうか</returns>
	public override bool Shot(GameStatus status, Vector3 position, bool buttonDown)
	{

		bool shot = false;
		if (buttonDown)
		{

			// A button press fires once with time 0, and Fire(true) is called only if a bullet
			// went out.
			shot = Shot(position, 0, status.CurrWeapon);
			if (shot)
			{

				status.Fire(true);

			}

		}
		else
		{

			while (status.CanFire())
			{

				// Each charged shot gets the time left over within one charge period. For example,
				// ChargeTime 2.5 and ChargeDuration 1 give 0.5.
				float time = status.ChargeTime % (status.ChargeDuration);

				if (Shot(position, time, status.CurrWeapon))
				{

					status.Fire(false);
					shot = true;

				}
				else
				{

					// Stops when nothing could be fired, such as when the pool is empty, so the
					// loop cannot spin while CanFire stays true.
					break;

				}
			}
		}

		return shot;

	}

}

/// <summary>
/// 武器マネージャのマネージャ
/// </summary>
public abstract class WeaponManagerbase<T> : BulleteManagerBase<T>, IBossPhaseChangedEvent where T : IDisappearableShot
{
	[SerializeField]
	private Mazzle mazzle;

	[SerializeField]
	private Color[] mazzleFlashColors;

	[SerializeField]
	private Player player;

	public Mazzle Mazzle { get { return mazzle; } }

	public Color[] MazzleFlashColors { get { return mazzleFlashColors; } }

	protected virtual float MazzleScale { get { return 2.5f; } }

	protected Player Player { get { return player; } }
	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();
		//武器のバレットの描画数・・・
		const int maxShots = 64;
		// Row i holds relative angles for i bullets, and Shot uses a row only when Count is above
		// 1, so Count must be at most 63.
		shotAngles = new float[maxShots][];
		shotAngles[1] = new float[1];
		for (int i = 2; i < maxShots; i++)
		{
			shotAngles[i] = new float[i];
			for (int j = 0; j < i; j++)
			{
				// Values run evenly from -0.5 to 0.5; for 3 bullets that is -0.5, 0, 0.5.
				shotAngles[i][j] = -0.5f + j / (float)(i - 1);
			}

			// Sorting by size, with negatives first on ties, puts the centre bullets first. For
			// example, 3 bullets become 0, -0.5, 0.5, and 4 become -1/6, 1/6, -0.5, 0.5.
			Array.Sort<float>(shotAngles[i], (a, b) =>
					{
						if (Mathf.Abs(a) == Mathf.Abs(b))
						{
							return a.CompareTo(b);
						}
						return Mathf.Abs(a).CompareTo(Mathf.Abs(b));
					});
		}
	}


	private float[][] shotAngles;


	public override void Shot(Transform transform, int presetId, Vector3 shotPosition, Quaternion rotation, int localTime, int time)
	{

	}


	protected override bool Shot(Vector3 position, float time, WeaponMasterRecord weapon)
	{

		bool shot = false;
		for (int i = 0; i < weapon.Count; i++)
		{
			float angle = 0;
			if (weapon.Angle != 0 && weapon.Count > 1)
			{
				// The table value scales the weapon's total spread. For example, Angle 30 with 3
				// bullets gives 0, -15 and 15 before jitter and the player's facing are added.
				angle = weapon.Angle * shotAngles[weapon.Count][i];
			}
			angle += UnityEngine.Random.Range(weapon.Fluctuations / -2, weapon.Fluctuations / 2);


			angle = angle + Player.GetYRotationAngle();
			if (ShotBullet(i, position, angle, time, weapon))
			{
				shot = true;
			}
		}


		if (shot)
		{
			// One flash is made per call however many bullets went out, coloured by weapon.Color
			// used as an index into MazzleFlashColors.
			mazzle.Flash(0.1f, MazzleFlashColors[weapon.Color], MazzleScale, 10 * MazzleScale);
		}

		return shot;
	}

	/// <summary>
	/// Does the same as the protected Shot, but can be called from outside without the button and
	/// charge handling.
	/// </summary>
	public bool EmitShot(Vector3 position, float time, WeaponMasterRecord weapon)
	{

		bool shot = false;
		for (int i = 0; i < weapon.Count; i++)
		{
			float angle = 0;
			if (weapon.Angle != 0 && weapon.Count > 1)
			{
				angle = weapon.Angle * shotAngles[weapon.Count][i];
			}
			angle += UnityEngine.Random.Range(weapon.Fluctuations / -2, weapon.Fluctuations / 2);


			angle = angle + Player.GetYRotationAngle();
			if (ShotBullet(i, position, angle, time, weapon))
			{
				shot = true;
			}
		}


		if (shot)
		{
			mazzle.Flash(0.1f, MazzleFlashColors[weapon.Color], MazzleScale, 10 * MazzleScale);
		}

		return shot;
	}


	/// <summary>
	/// The default fires nothing, so a subclass must override this for its shots to succeed.
	/// </summary>
	protected virtual bool ShotBullet(int index, Vector3 position, float angle, float time, WeaponMasterRecord weapon) { return false; }

	#region IBossPhaseChangedEvent implementation
	public void OnBossPhaseChanging(int phase, int maxPhase)
	{
		
	}

	public void OnBossPhaseChanged(int phase, int maxPhase)
	{	
		// Every active bullet is told to disappear when the boss changes phase.
		foreach (T obj in objManager.ActiveList)
		{
			obj.Disappear();
		}
	}

	#endregion
}
