/*
 * Builds a WordMasterRecord from raw arguments by setting its non-public fields through
 * reflection, then hands it to TextController. That replaces any line still queued there.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// テキスト表示管理
/// </summary>
public class TextUI : MonoBehaviour
{
    [SerializeField]
    private TextController textController = null;
	public void Call(int soundId, string text, int faceId, float time) {
        WordMasterRecord word = new WordMasterRecord();
        System.Type type = typeof(WordMasterRecord);
        var flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;
        // If a field name is not found, GetField returns null, and the SetValue call then throws.
        type.GetField("Word_", flags).SetValue(word, text);
        type.GetField("FaceID_", flags).SetValue(word, faceId);
        type.GetField("DisplayTime_", flags).SetValue(word, time);
        type.GetField("SoundID_", flags).SetValue(word, soundId);
        textController.Call(word);
	}
}
