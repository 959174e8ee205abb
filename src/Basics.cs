/*
 * Starts two endless yoyo tweens, each moving its cube by (-2, 2, 0) from where it starts over one
 * second and back, via DOMove for cubeA and a generic getter/setter tween for cubeB.
 */
using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
	/*
	 * シーン上にあるGameObjectのTransformコンポーネントを貼り付けてください
	 */
	public Transform cubeA;
	public Transform cubeB;

	void Start ()
	{

		DG.Tweening.DOTween.Init (false, true, LogBehaviour.ErrorsOnly) ;


		//cubeAに対しての`相対的`な`移動`を`ループ命令`にて
		cubeA.DOMove (new Vector3 (-2, 2, 0), 1)
			.SetRelative (true)
			.SetLoops (-1, LoopType.Yoyo);


		//cubeBに対しての`相対的`な`移動`を`疑似的に実現（DOTweenのメソッドで実現不可）`し、`ループ命令`にて
		DOTween.To (() => cubeB.position, x => cubeB.position = x, new Vector3 (-2, 2, 0), 1)
			.SetRelative (true)
			.SetLoops (-1, LoopType.Yoyo);
	}
}
