/*
 * Puts mission 5's beehive center plate into its dropped pose. Start does this at once for the
 * middle and boss periods, outside quest mode. DropCenterPart tweens to the same pose over 3
 * seconds. Period3 calls DeactiveAll on the StageDropAll component.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// ミッション5の演出用
/// </summary>
public class Mission5Controller : MonoBehaviour
{
	void Start()
	{
		if (QuestSelectMenuViewModel.questFlag) return;
		switch(SingletonMonoBehaviour<CommonData>.Instance.Period)
		{
		case Periods.middle:
			Period2();
			break;
		case Periods.boss:
			Period2();
			break;
		}
	}

	public static void Period2()
	{
		var core = UiUtil.FindTransform("beehive:beehive_detail/plate1f/beehive_plate8");
		var rigidbody = core.GetComponent<Rigidbody>();
		if (rigidbody != null)
		{
			// Removing the rigidbody and disabling StageDropPart stop physics and the drop script
			// from moving the plate after it is placed.
			Destroy (rigidbody);
		}
		core.localPosition = new Vector3 (-0.46f, -39.69f, -0.75f);
		core.localRotation = Quaternion.Euler (-9.71f, 0.74f, 2.58f);
		core.GetComponent<StageDropPart>().enabled = false;
	}

	public static void Period3()
	{
		var dropAll = UiUtil.FindComponent<StageDropAll>("beehive:DropAll");
		dropAll.DeactiveAll();
	}

	public static void DropCenterPart()
	{
		Transform core = UiUtil.FindTransform("beehive:beehive_detail/plate1f/beehive_plate8");
		Rigidbody rb = core.GetComponent<Rigidbody>();
		if (rb != null)
		{
			Destroy (rb);
		}
		core.GetComponent<StageDropPart>().enabled = false;
		// Same local position and rotation as Period2, reached with DOTween over 3 seconds.
		core.transform.DOLocalMove (new Vector3 (-0.46f, -39.69f, -0.75f), 3.0f);
		core.transform.DOLocalRotate (new Vector3 (-9.71f, 0.74f, 2.58f), 3.0f);
	}
}
