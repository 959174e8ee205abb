/*
 * Shows sprites one by one on a UI Image, each for about waitTime seconds, with a fade between
 * them and a slow scale growth. The coroutine starts on enable and advances count. With chain set
 * it waits for more images after the last one. Otherwise it resets count and deactivates the
 * parent, which stops the coroutine.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlideshowImage : MonoBehaviour
{
    [SerializeField]
    private Sprite[] captureImages;

    public Sprite[] CaptureImages
    {
        get
        {
            return captureImages;
        }
        set
        {
            captureImages = value;
        }
    }

    private Image image;
    private CanvasGroup canvasGroup;
    private RectTransform rectTransform;
    public float waitTime;
    public int count;
    public bool chain;

    private void Awake()
    {
        image = GetComponent<Image>();
        canvasGroup = GetComponent<CanvasGroup>();
        rectTransform = GetComponent<RectTransform>();
    }
    void OnEnable()
    {
        count = 0;
        StartCoroutine(slide());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    void Update()
    {
        // Grows by 0.005 per second; UpdateCall resets the scale to one for each new image.
        rectTransform.localScale += Vector3.one * 0.005f * Time.deltaTime;
    }

    public IEnumerator slide()
    {
        while (true)
        {
            if (chain)
            {
                // Pauses once every image has been shown, resuming when count drops or more
                // sprites are assigned.
                yield return new WaitWhile(() => count >= captureImages.Length);
                UpdateCall();
                // Each cycle shows an image and waits waitTime minus 0.1 s. It then starts a 1 s
                // fade-out, and 0.5 s later a 1 s fade-in.
                yield return new WaitForSeconds(waitTime - 0.1f);
                FadeOut(1.0f);
                yield return new WaitForSeconds(0.5f);
                FadeIn(1.0f);
            }
            else
            {
                // Without chain, the slideshow ends after the last image.
                if (count >= captureImages.Length)
                {
                    count = 0;
                    transform.parent.gameObject.SetActive(false);
                    yield break;
                }
                yield return new WaitWhile(() => count >= captureImages.Length);
                UpdateCall();
                yield return new WaitForSeconds(waitTime - 0.1f);
                FadeOut(1.0f);
                yield return new WaitForSeconds(0.5f);
                FadeIn(1.0f);
            }
        }
    }

    void UpdateCall()
    {
        image.sprite = captureImages[count];
        rectTransform.localScale = Vector3.one;
        count++;
    }

    void FadeOut(float duration)
    {
        canvasGroup.DOFade(0f, duration);
    }
    void FadeIn(float duration)
    {
        canvasGroup.DOFade(1f, duration);
    }
}
