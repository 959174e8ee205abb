/*
 * Timeline item that plays a voice chosen either by one text ID or by a random pick from several
 * IDs. The sound ID comes from the digits of that text ID. Its length starts at 60 frames and is
 * recomputed from the sound's length whenever the Update property is assigned.
 */
using System;
using ShootingEngine;
using UnityEngine;

[Serializable]
public class OtherVoiceObject : TimeObject {
	[SerializeField]
	private string textID;

    [SerializeField]
    private string[] textIDs;

    public OtherVoiceObject() {
		this.TimeLength = 60;

	}

    public override int TimeLength {
        get {
            return this.timeLength;
        }
        set {
            timeLength = value;
        }
    }

    /// <summary>
    /// Reading always returns true. Assigning any value converts the resolved sound's length in
    /// seconds to frames with TimeManager.Fps; for example, 2.5 s at 60 fps gives 150.
    /// </summary>
    public bool Update {
        get {
            return true;
        }
        set
        {
            if (SoundId != 0) {
                this.TimeLength = (int)(SingletonMonoBehaviour<SoundManager>.Instance.GetSoundLength(SoundId) * TimeManager.Fps);
            } else if(textIDs.Length > 0 && SoundIds != 0) {
                this.TimeLength = (int)(SingletonMonoBehaviour<SoundManager>.Instance.GetSoundLength(SoundIds) * TimeManager.Fps);
            }
        }
    }

    public string TextID {
        get {
            return this.textID;
        }
        set {
            this.textID = value;
        }
    }

    public int SoundId {
        get {
            int VoiceID;
            // Removes every E and underscore and parses what is left, so "E12_3" gives 1000123;
            // text that still does not parse returns 0.
            var tmpId = textID.Replace("E", string.Empty);
            tmpId = tmpId.Replace("_", string.Empty);
            if (Int32.TryParse(tmpId, out VoiceID)) {
                return VoiceID + 1000000;
            }
            return 0;
        }
    }

    public string[] TextIDs {
        get {
            return this.textIDs;
        }
        set {
            this.textIDs = value;
        }
    }

    public int SoundIds {
        get {
            int VoiceID;
            // Each read draws a new random entry from textIDs, so two reads can return different
            // IDs.
            var tmpId = textIDs[UnityEngine.Random.Range(0, textIDs.Length)].Replace("E", string.Empty);
            tmpId = tmpId.Replace("_", string.Empty);
            if (Int32.TryParse(tmpId, out VoiceID)) {
                return VoiceID + 1000000;
            }
            return 0;
        }
    }
}
