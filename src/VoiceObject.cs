/*
 * A timeline object that fires when its voice entry's start time falls within the given window. It
 * picks one random voice group. When text display is on, each entry in that group is sent to
 * ShootingUI with localised text and a speaker name. Otherwise every entry's sound is played
 * directly, whatever its group. It returns toTime in both cases.
 */
using ShootingEngine;
using UnityEngine;

/// <summary>
/// ボイス再生処理
/// </summary>
public class VoiceObject : MoveObject
{
    /// <summary>
    /// フェイス表示タイプ
    /// </summary>
    [SerializeField]
    private FaceTypes faceType;

    /// <summary>
    /// UI
    /// </summary>
    private ShootingUI ui;

    /// <summary>
    /// TimeLineObjectからオブジェクトを出現させる処理
    /// </summary>
    /// <param name="tloBase">TimeLineObjectの基底クラス</param>
    /// <param name="fromTime">出現下限時間</param>
    /// <param name="toTime">出現上限時間</param>
    /// <returns>オブジェクトが出現した2D平面での時間</returns>
    public override int EmitObjects(TimeLineBaseObject tloBase, int fromTime, int toTime)
    {
        var voice = (VoiceTimeLineObject)tloBase;
        // Both ends of the window are inclusive.
        if (voice.StartTime >= fromTime && voice.StartTime <= toTime)
        {
            // group ends as the highest group number among the entries, or 0 if there are none.
            int group = 0;
            foreach (var voiceInfo in voice.VoiceInfo)
            {
                group = Mathf.Max(voiceInfo.group, group);
            }
            // Random.Range with ints excludes the upper bound, so groupIndex runs from 0 to group.
            // When every group is 0, the result is 0.
            int groupIndex = UnityEngine.Random.Range(0, group + 1);
            foreach (var voiceInfo in voice.VoiceInfo)
            {
                // With text display on, only entries in the chosen group are used. For example,
                // with groups 0, 1 and 1 and groupIndex 1, the two group-1 entries are sent in
                // order.
                if (voice.textViewFlag)
                {
                    if (groupIndex == voiceInfo.group)
                    {
                        var currFaceType = faceType;
                        // An entry's own face type overrides the serialized default unless it is
                        // None.
                        if (voiceInfo.faceType != FaceTypes.None)
                        {
                            currFaceType = voiceInfo.faceType;
                        }
                        var voiceName = SingletonMonoBehaviour<TextManager>.Instance.GetText(string.Format("VoiceName/{0}", currFaceType));
                        // The ShootingUI is looked up by path on the first text line and cached.
                        if (ui == null)
                        {
                            ui = UiUtil.FindComponent<ShootingUI>("MissionCommon:Canvas");
                        }
                        ui.Call(voiceInfo.SoundId, SingletonMonoBehaviour<TextManager>.Instance.GetText(string.Format("Voice/{0}", voiceInfo.textId)), (int)currFaceType, voiceName, voiceInfo.Length);
                    }
                }
                else
                {
                    SoundManager.Instance.Play(voiceInfo.SoundId, null, 1);
                }
            }
        }
        return toTime;
    }
}
