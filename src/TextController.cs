/*
 * Shows one line of text at a time through TextScroll. The Start coroutine waits for a queued
 * record, displays it through UpdateCall, holds it for DisplayTime minus half a second, fades it
 * out over 0.4 s, and clears it after 0.5 s. UpdateCall also passes the face and time to
 * TextScroll and plays the record's sound when one is set. Call replaces whatever is queued with a
 * single record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextController : MonoBehaviour {
    [SerializeField]
    private Text message;

    TextScroll textscroll;
    List<WordMasterRecord> words = new List<WordMasterRecord>();

	void Awake()
    {
        textscroll = GetComponent<TextScroll>();
    }

    private IEnumerator Start()
    {
        while (true)
        {
            yield return new WaitWhile(() => words.Count == 0);
            WordMasterRecord current = words[0];
            UpdateCall();
            // The total time on screen matches DisplayTime. For example, 3 s gives 2.5 s shown
            // plus the 0.5 s fade wait.
            yield return new WaitForSeconds(words[0].DisplayTime - 0.5f);
            textscroll.FadeOut(0.4f);
            yield return new WaitForSeconds(0.5f);
            textscroll.FadeIn(0);
            message.text = string.Empty;
            // The record is removed by reference rather than by position. If Call replaced the
            // list during display, current is already gone, and the new record stays queued for
            // the next loop.
            words.Remove(current);
        }
    }

    void UpdateCall()
    {
        textscroll.FadeIn(0.5f);
        message.text = words[0].Word;

        textscroll.textTypeNumber = words[0].FaceID;
        textscroll.timeLength = words[0].DisplayTime;

        // A SoundID of 0 means the line plays no sound.
        if (words[0].SoundID != 0)
        {
            SoundManager.Instance.Play(words[0].SoundID, null, 1.0f);
        }

        textscroll.startFlag = true;
    }

    public void Call(WordMasterRecord word)
    {
        words.Clear();
        words.Add(word);
    }
}
