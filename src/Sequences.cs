/*
 * Tweens target as one sequence: it rises and turns together, then flattens, and the whole
 * sequence plays as four yoyo loops.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
	public Transform target;
	public Sequences ()
	{
	
	}
	void Start ()
	{
		Sequence sequence = DOTween.Sequence ();

		sequence.Append (target.DOMoveY (2f, 1));
		sequence.Join (target.DORotate (new Vector3 (0, 135, 0), 1f));
		sequence.Append (target.DOScaleY (0.2f, 1));
		// Duration() is 2 seconds at this point, so the relative x move of 4 spans both steps.
		sequence.Insert (0f, target.DOMoveX (4, sequence.Duration ()).SetRelative ());
		sequence.SetLoops (4, LoopType.Yoyo);

	}
}
