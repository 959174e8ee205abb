/*
 * Describes the voice lines of a timeline and derives the timeline's length from their audio. Each
 * VoiceInfo turns its text ID into a sound ID, asks SoundManager for that clip's length and adds a
 * wait. VoiceTimeLineObject sums the lengths per group and takes the longest group, converted to
 * frames. SetModified refreshes every clip length before passing on to the base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ShootingEngine;

[System.Serializable]
public class VoiceInfo
{
	public int group;

	public string textId;	/**< テキストID */

	public float voiceLength;	/**< 音声データの長さ(秒)  */

	public float wait; /**< 音声を流した後に待ち(秒) */

	public FaceTypes faceType = FaceTypes.None;

	/// <summary>
	/// Reads the clip length during construction, so the SoundManager singleton must be available
	/// at that point.
	/// </summary>
	public VoiceInfo(string textId, float wait = 0.1f) {
		this.textId = textId;
		this.wait = wait;
		UpdateVoiceLength ();
	}

	public float Length { get {
			return voiceLength + wait;
		}
	}

	public int SoundId {
		get {
			int soundId;
			// Removes every "E" and "_" and then offsets the number, so "E12_3" becomes 123 and
			// then 1000123. An ID that does not parse gives 0.
			if (Int32.TryParse(textId.Replace("E", String.Empty).Replace("_", String.Empty), out soundId)) {
				soundId = soundId + 1000000;
				return soundId;
			} else {
				return 0;
			}
		}
	}

	public float GetVoiceLength() {
		SoundManager sMgr = SingletonMonoBehaviour<SoundManager>.Instance;
		return sMgr.GetSoundLength (this.SoundId);
	}

	public void UpdateVoiceLength() {
		this.voiceLength = GetVoiceLength ();
	}
}

/// <summary>
/// Voice time line object.
/// </summary>
/// <description>
/// 単数、および複数の音声再生を含める事が出来るタイムライン.
/// </description>
public class VoiceTimeLineObject : ShootingEngine.TimeLineBaseObject
{

	[SerializeField]
	private List <VoiceInfo> voiceInfo = new List<VoiceInfo>();

	public bool textViewFlag = true;

	private Dictionary<int, float> dic = new Dictionary<int, float> ();

	public List<VoiceInfo> VoiceInfo {
		get {
			return voiceInfo;
		}
	}

	/// <summary>
	/// Reading always returns true; assigning any value refreshes the voice lengths through
	/// SetModified.
	/// </summary>
	public bool Update {
		get {
			return true;
		}
		set {
			SetModified ();
		}
	}

	public override int TimeLength
	{
        get
        {
            // A cached value other than -1 is returned as is, without looking at the voice
            // entries.
            if (wholeTimeLengthCache != -1) return wholeTimeLengthCache;

            if (voiceInfo.Count == 1)
            {
                // A single entry uses only its clip length, with no wait added.
                return (int)(voiceInfo[0].voiceLength * TimeManager.Fps);
            }

            // グループ毎に加算した値を求める
            dic.Clear();
            foreach (VoiceInfo vi in voiceInfo)
            {
                if (!dic.ContainsKey(vi.group)) {
                    dic[vi.group] = 0;
                }
                // Lengths in the same group add up, waits included, so entries of 1.5 s and 2.0 s
                // in group 0 total 3.5 s.
                dic[vi.group] += vi.Length;
            }

			// 一番長いグループの時間を適用
            float maxTime = 0;
            foreach (KeyValuePair<int, float> pair in dic)
            {
                // Only the longest group total counts: 3.5 s against 2 s gives 3.5 s, which
                // becomes 105 frames at 30 fps. An empty list gives 0.
                maxTime = Mathf.Max(maxTime, pair.Value);
            }

			return (int)(maxTime * TimeManager.Fps);
        }
	}

    public override int WholeTimeLength {
		get { return TimeLength; }
	}

	public override void SetModified (bool positionRalative = true)
	{
		foreach (VoiceInfo vi in voiceInfo) {
			vi.UpdateVoiceLength ();
		}
		base.SetModified (positionRalative);
	}

}
