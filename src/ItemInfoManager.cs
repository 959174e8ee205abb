/*
 * Shows a pooled popup at the screen point of a picked-up item, rising 64 units over 1.5 s and
 * fading out before it returns to the pool. The popup's three children select recovery (with its
 * amount shown through ImageNum), weapon or armor, and the tween's OnComplete hands the object
 * back to objManager.
 */
using UnityEngine;

using DG.Tweening;

public class ItemInfoManager : MonoBehaviour, IGetItemEvent
{
	protected ActiveObjectManager<Component> objManager;

	void Start()
	{
		objManager = new ActiveObjectManager<Component>();
		// Pool objects come from this transform's hierarchy, so the popups are positioned in its
		// local space.
		objManager.Init(this.transform);
	}

	public void OnGetItem(ItemTypes itemType, Vector3 worldPos, int param)
	{
		var obj = objManager.FetchObject();
		// When the pool returns null nothing is shown for this pickup.
		if (obj != null)
		{
			Vector2 pos = UiUtil.WorldToLocalPosition(GetComponent<RectTransform>(), GetComponentInParent<Canvas>(), worldPos);

			obj.transform.localPosition = new Vector3(pos.x, pos.y, 0);
			obj.gameObject.SetActive(true);

			bool[] actives = new bool[3];

			switch (itemType)
			{
				case ItemTypes.Recovery:
				case ItemTypes.BigRecovery:
					actives[0]=true;
					// Only recovery popups show a number; param is drawn by the ImageNum under
					// child 0.
					obj.transform.GetChild(0).GetComponentInChildren<ImageNum>(true).Value = param;
					break;
				case ItemTypes.Weapon:
					actives[1] = true;
					break;
				case ItemTypes.Armor:
					actives[2] = true;
					break;

			}
			// Every child is set explicitly because a reused popup may still have the child from
			// its previous pickup active.
			for (int i=0;i<3;++i)
			{
				obj.transform.GetChild(i).gameObject.SetActive(actives[i]);
			}

			// アニメーション
			UnityEngine.UI.Image[] renderers = obj.GetComponentsInChildren<UnityEngine.UI.Image>();

			// Resets alpha to 1 since a reused popup was left fully faded by the previous tween.
			foreach ( UnityEngine.UI.Image r in  renderers)
			{
				r.color = new Color(1, 1, 1, 1);
			}

			float time = 1;

			// Fades all images from 1 to 0 over 1 s after a 0.5 s delay, so it ends at 1.5 s
			// together with the rise.
			DOTween.To(() => time, (float x) =>
			{
				foreach (UnityEngine.UI.Image r in renderers)
				{
					r.color = new Color(1, 1, 1, x);
				}
			}, 0, 1)
				.SetDelay(0.5f)
				.OnComplete(() =>
				{
					objManager.DestroyObject(obj);
				});

			obj.transform.DOLocalMoveY(obj.transform.localPosition.y + 64, 1.5f);
		}
	}
}
