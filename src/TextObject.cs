/*
 * Shows a voice line when a new voice timeline object reaches it. EmitObjects compares the
 * timeline object with the last one seen and, only on a change, picks a random VoiceInfo entry and
 * passes its sound id, its text looked up under "Voice/" plus textId, the text type and the voice
 * length to the TextUI.
 */
using UnityEngine;
using System;
using ShootingEngine;

public class TextObject : MoveObject
{
    [SerializeField]
    private TextTypes textType;

    private VoiceTimeLineObject prevTlo;

    [SerializeField] TextUI texUI;
    [SerializeField] SlideshowImage slideImage;

    public override void Awake()
    {
        base.Awake();
        prevTlo = null;
    }

    public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime)
    {

        var tlo = (VoiceTimeLineObject)tloBase;

        if (prevTlo != tlo)
        {
            prevTlo = tlo;
            // Range with int bounds excludes the maximum, so with 3 entries i is 0, 1 or 2.
            int i = UnityEngine.Random.Range(0, tlo.VoiceInfo.Count);

            switch (textType)
            {
                case TextTypes.Opening:
                    texUI.Call(tlo.VoiceInfo[i].SoundId, SingletonMonoBehaviour<TextManager>.Instance.GetText("Voice/" + tlo.VoiceInfo[i].textId), (int)textType, tlo.VoiceInfo[i].voiceLength);
                    break;
                case TextTypes.Ending:
                    texUI.Call(tlo.VoiceInfo[i].SoundId, SingletonMonoBehaviour<TextManager>.Instance.GetText("Voice/" + tlo.VoiceInfo[i].textId), (int)textType, tlo.VoiceInfo[i].voiceLength);
                    break;

            }
        }

        return toTime;
    }
}
