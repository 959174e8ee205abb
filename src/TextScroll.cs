/*
 * UI text helper that fades its CanvasGroup with DOTween. The RectTransform and CanvasGroup are
 * fetched in Start, so the fade methods rely on Start having run.
 */
using UnityEngine;
using DG.Tweening;

public class TextScroll : MonoBehaviour
{
    [SerializeField]
    private TextTypes textType;

    public bool startFlag = false;

    /// <summary>
    /// エディタから入る値：上位から調整されることあり
    /// </summary>
    public float timeLength;

    public int textTypeNumber;

    RectTransform rectTransform;
    CanvasGroup canvasGroup;

   

    // Use this for initialization
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();

        startFlag = false;

    }

    // Update is called once per frame
    void Update()
    {
        if (startFlag)
        {
        }
    }

    void Scroll()
    {
        // Opening tweens local Y to 0 linearly over half of timeLength, for example 10 seconds for
        // a timeLength of 20; Ending moves up one unit per call.
        switch (textType)
        {
            case TextTypes.Opening:
                rectTransform.DOLocalMoveY(0f, timeLength / 2f).SetEase(Ease.Linear);
                break;

            case TextTypes.Ending:
                rectTransform.Translate(Vector3.up);
                break;
        }
    }

    public void FadeOut(float duration)
    {
        canvasGroup.DOFade(0f, duration);
    }

    public void FadeIn(float duration)
    {
        canvasGroup.DOFade(1.0f, duration);
    }
}
