/*
 * Spawns and recycles ItemBox objects from a pool under this transform. CreateItem drops None, and
 * in quest mode drops weapon and armor items. It also rejects repeated non-zero hashes. It then
 * projects the requested point from the main camera onto the plane through this transform and
 * configures a fetched box. ItemBox hands itself back through DestroyItemBox.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemManager : MonoBehaviour
{	static Dictionary<int, ItemTypes> userDataToItemType;

	static ItemManager()
	{
		// Maps numeric user-data codes 1 to 4 to item types.
		userDataToItemType = new Dictionary<int, ItemTypes>();
		userDataToItemType.Add(1, ItemTypes.Armor);
		userDataToItemType.Add(2, ItemTypes.Weapon);
		userDataToItemType.Add(3, ItemTypes.Recovery);
		userDataToItemType.Add(4, ItemTypes.BigRecovery);
	}

	/// <summary>
	/// Unknown codes give ItemTypes.None, which CreateItem ignores.
	/// </summary>
	public static ItemTypes UserDataToItemType(int userData)
	{				if (userDataToItemType.ContainsKey(userData))		{			return userDataToItemType[userData];		}		else		{			return ItemTypes.None;		}	}

	ActiveObjectManager<ItemBox> items = new ActiveObjectManager<ItemBox>();

	/// <summary>
	/// Holds every non-zero hash already used; nothing here removes entries, so each hash spawns at
	/// most one item.
	/// </summary>
	Dictionary<int, bool> hashTable = new Dictionary<int, bool>();

	/// <summary>
	/// 初期設定
	/// </summary>
	public void Init()
	{
		this.items.Init(this.transform, null);
	}

	void Start()
	{
		this.items.Init(this.transform, null);
	}

	/// <summary>
	/// アイテムを出現させる
	/// </summary>
	/// <param name="itemType">出現させるアイテムのタイプ</param>
	/// <param name="position">アイテムを出現させる位置</param>
	public void CreateItem(ItemTypes itemType, Vector3 position, int hash = 0)
	{
		if (itemType == ItemTypes.None ) return;

		if (QuestSelectMenuViewModel.questFlag && (itemType == ItemTypes.Weapon ||itemType ==ItemTypes.Armor )) return;

		if(hash != 0)
		{
			if(this.hashTable.ContainsKey(hash))
			{
				return;
			}
			// The hash is recorded before the pool fetch, so it counts as used even if no box is
			// free or the ray misses the plane.
			this.hashTable[hash] = true;
		}

		var item = this.items.FetchObject();
		if(item != null)
		{
			// The plane's normal is this transform's up. The item appears where the camera's line
			// of sight to the requested point crosses that plane.
			var plane = new Plane(this.transform.up, this.transform.position);
			var dir = (position - Camera.main.transform.position).normalized;
			var ray = new Ray(Camera.main.transform.position, dir);
			var entry = 0f;

			// バウンドからアイテム出現位置が外れている場合は、
			// アイテムを出現させない
			if (!plane.Raycast(ray, out entry))
			{
				return;
			}

			position = Camera.main.transform.position + dir * entry;
			item.ItemType = itemType;
			item.transform.position = position;
			// Random yaw, and a spin of up to 360 degrees per second in either direction.
			item.transform.rotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0 );
			item.RollSpeed = Random.Range(-360f, 360f);
			item.Speed = 3.0f;
		}
	}

	/// <summary>
	/// アイテムボックスを消す
	/// </summary>
	/// <param name="itemBox">消すアイテムボックス</param>
	public void DestroyItemBox(ItemBox itemBox)
	{
		this.items.DestroyObject(itemBox);
	}
}
