/*
 * Plays one voice each time the timeline hands over a different voice time point, picked at random
 * from that point's VoiceInfo. Returning toTime marks the whole span as handled.
 */
using System;
using UnityEngine;

public class Mission1Demo_Voice_NPC : VoiceObject
{
    public override int EmitObjects(ShootingEngine.TimeLineBaseObject tloBase, int fromTime, int toTime)
    {
        VoiceTimeLineObject tlo = (VoiceTimeLineObject)tloBase;

        if (prevTlo != tlo)
        {
            prevTlo = tlo;
            // タイムポイントが切り替わったら、ボイスを決める
            int idx = UnityEngine.Random.Range(0, tlo.VoiceInfo.Count);
            SingletonMonoBehaviour<SoundManager>.Instance.Play(tlo.VoiceInfo[idx].SoundId);
        }

        return toTime;
    }

    private VoiceTimeLineObject prevTlo;
}
