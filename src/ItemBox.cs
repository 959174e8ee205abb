/*
 * Drives one item pickup. Setting ItemType shows only the matching child model. Each frame, the
 * box hides while the game is not controllable or the EventPlayer object is active. Otherwise it
 * spins around Y and drifts back along local Z. A raycast from its parent keeps it in front of
 * stage geometry. Past local z -10, it returns itself to the parent ItemManager.
 */
using UnityEngine;

public class ItemBox : MonoBehaviour
{
	[SerializeField]
	GameObject[] items;

	#region 内部プロパティ

	/// <summary>
	///  ゲームステータス
	/// </summary>
	GameStatus status;

	/// <summary>
	/// アイテムのタイプ
	/// </summary>
	ItemTypes itemType;

	/// <summary>
	/// プレイヤー位置
	/// </summary>
	GameObject playerPosition;
	#endregion
	#region プロパティ
	/// <summary>
	/// 回転量
	/// </summary>
	/// <value>The speed.</value>
	public float RollSpeed
	{
		get;
		set;
	}


	/// <summary>
	/// 移動量 秒速
	/// </summary>
	/// <value>The speed.</value>
	public float Speed
	{
		get;
		set;
	}

	/// <summary>
	/// アイテムのタイプ
	/// </summary>
	public ItemTypes ItemType
	{
		get
		{
			return this.itemType;
		}
		set
		{
			this.itemType = value;

			foreach(var child in this.items)
			{
				child.SetActive(false);
			}

			// The enum value is used directly as an index, so items must follow the ItemTypes
			// order and hold an entry for every value assigned.
			this.items[(int)this.itemType].SetActive(true);
		}
	}
	#endregion

	#region メソッド
	void Start()
	{
		// Both lookups run once; Update then uses them every frame.
		this.status = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
		this.playerPosition = UiUtil.Find("MissionCommon:EnemyTimeManager/EventPlayer");
	}

	// Update is called once per frame
	void Update()
	{
		// 操作可能な状態でない場合は、
		// 見た目を表示しない状態にする
		if (!this.status.IsControllable ||
			 this.playerPosition.activeSelf)
		{
			this.transform.GetComponentInChildren<Renderer>().enabled = false;
			return;
		}
		this.transform.GetComponentInChildren<Renderer>().enabled = true;

		var rot = this.transform.rotation.eulerAngles;
		rot.y += this.RollSpeed * Time.deltaTime;
		this.transform.rotation = Quaternion.Euler(rot);

		// Moves 1 unit per second toward negative local Z.
		this.transform.localPosition += Vector3.forward * -1 * Time.deltaTime;

		// The diagonal of the active model's collider bounds serves as a clearance distance from
		// stage geometry.
		float size = items[(int)itemType].GetComponent<Collider>().bounds.size.magnitude;

		RaycastHit hitInfo;
		var startPos = this.transform.parent.position;
		var direction = this.transform.position - startPos;
		if (Physics.Raycast(startPos, direction.normalized, out hitInfo, direction.magnitude + size, CollisionUtil.StageMask))
		{
			// Places the box size units short of the stage hit, on the line from the parent. For
			// example, a hit 8 units away with size 1.5 leaves it 6.5 units from the parent.
			this.transform.position = startPos + direction.normalized * ((hitInfo.point - startPos).magnitude - size);
		}

		if (this.transform.localPosition.z < -10.0f)
		{
			var manager = GetComponentInParent<ItemManager>();
			manager.DestroyItemBox(this);
		}

	}
	#endregion
}
