/*
 * Each frame, places this object between two bones. Each bone's world matrix maps a stored local
 * offset and rotation into world space, and the two results are blended by weight. The work is
 * done in LateUpdate so the bones are already posed for the frame.
 */
using UnityEngine;
using UnityEngine.Rendering;
using ShootingEngine;

/// <summary>
/// SkinnedMashから取ったデータを元に任意のオブジェクトをアタッチ.
/// デフォルトの子オブジェクト以上の柔軟な取り回しを実現.
/// メンテナンスが必須なら使えばいい. そうじゃないなら神経質になる必要はない.
/// </summary>
public class AttachToSkinnedMesh : MonoBehaviour
{
	[SerializeField] SkinnedMeshRenderer meshRenderer;
	[SerializeField] int[] nodeIndexFilter;
	[SerializeField] Vector3[] initialLocalPositions;
	[SerializeField] Quaternion[] initialLocalRotations;
	[SerializeField] Transform[] bones;
	/// <summary>
	/// Blend factor: 0 puts the object at the first bone's point, 1 at the second, and 0.5 halfway
	/// between.
	/// </summary>
	[SerializeField] float weight;

	void Start ()
	{
	}

	void LateUpdate ()
	{
		// Only the first two entries of bones, initialLocalPositions and initialLocalRotations are
		// read, so each array needs at least two.
		var first = bones[0].localToWorldMatrix.MultiplyPoint(initialLocalPositions[0]);
		var second = bones[1].localToWorldMatrix.MultiplyPoint(initialLocalPositions[1]);
		var firstRot = MathUtil.GetRotation(bones[0].localToWorldMatrix) * initialLocalRotations[0];
		var secondRot = MathUtil.GetRotation(bones[1].localToWorldMatrix) * initialLocalRotations[1];

		transform.position = Vector3.Lerp(first, second, weight);
		transform.rotation = Quaternion.Lerp(firstRot, secondRot, weight);
	}
}
