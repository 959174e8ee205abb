/*
 * Plays the quest start banner each time the object is enabled. After the menu appear animation
 * finishes, it fades the training log in, shows the second animation object and slides the panel
 * to x = 0. It then reveals the description and start button and sets
 * ShootingUI.questActiveButton. OnDisable resets the layout so the next enable replays from the
 * same start.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class QuestStartUI : MonoBehaviour
{
	[SerializeField]
	CanvasGroup trainingLog;

	[SerializeField]
	GameObject startButton;

	[SerializeField]
	Animation[] anim;

	[SerializeField]
	GameObject tweenObj;

	[SerializeField]
	GameObject DescriptionTextObj;

	RectTransform rectTransform;
	Vector3 originalPos;

	Sequence sequence;

	void OnEnable()
	{
		rectTransform =tweenObj.GetComponent<RectTransform> ();
		originalPos = tweenObj.GetComponent<RectTransform> ().localPosition;
		StartCoroutine(StartTween());
	}

	void OnDisable()
	{
		DOTween.Kill (this);
		// Restoring the position matters because OnEnable records the current position as the
		// original; without it, the next run would start from the slid position.
		rectTransform.localPosition = originalPos;
		DescriptionTextObj.SetActive (false);
		anim [1].gameObject.SetActive (false);
		trainingLog.alpha=0;
	}

	IEnumerator StartTween()
	{
		yield return new WaitForSeconds(anim[0].GetClip("MenuAppear").length);

		sequence = DOTween.
			Sequence ().
			OnStart (() => {
				trainingLog.alpha = 0;
				// The log starts transparent at three times its size, and over 0.5 seconds it
				// fades to full while scaling to 1.5.
				trainingLog.transform.localScale = Vector3.one * 3;
			}).
			Append (trainingLog.DOFade (1, 0.5f).SetEase (Ease.OutCubic)).Join (trainingLog.transform.DOScale (1.5f, 0.5f)).SetEase (Ease.OutBounce).OnComplete (() => 
				{
					trainingLog.alpha = 1;
				});
		

		sequence.Play ();
		SingletonMonoBehaviour <SoundManager>.Instance.Play (3000003);
		yield return new WaitForSeconds(0.2f);
		anim [1].gameObject.SetActive (true);
		yield return new WaitForSeconds(0.2f);
		var movePos=new Vector3(0,rectTransform.localPosition.y,rectTransform.localPosition.z);
		DOTween.To(()=>{return tweenObj.GetComponent<RectTransform>().localPosition;},x=>{tweenObj.GetComponent<RectTransform>().localPosition=x;},movePos,0.8f).SetEase(Ease.OutCubic).SetTarget(this).OnComplete(()=>{
			DescriptionTextObj.SetActive(true);
			GetComponentInParent<ShootingUI>().questActiveButton=true;
			startButton.SetActive(true);
		});
	}

	public void EndTween()
	{
		startButton.SetActive(false);
		anim[0].Play("MenuDisappear");
	}
}
