/*
 * Plays sound-master records through four audio sources on this object, one each for BGM, one-shot
 * SE, voice and looping SE. Callers pass an ID, a group and verb pair, or a record; every path
 * ends in Play(record), which picks a source by sound type. BGM volume fades run in Update through
 * bgmState and fadeVolume. The playingSE map holds, per ID, a realtime deadline that IsSEPlaying
 * checks to suppress repeats. A single PlayWhile condition is polled each frame until it turns
 * false.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Audio;

[RequireComponent(typeof(AudioSource))]
public partial class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	/// <summary>
	/// Searched first by ID lookups; voiceMaster is only a fallback and may be null.
	/// </summary>
	public SoundMaster soundMaster;

	public SoundMaster voiceMaster;

	[SerializeField]
	AudioMixer mixer = null;

	/// <summary>
	/// Fade rate in volume units per second, signed: negative fades out, positive fades in.
	/// </summary>
	float fadeVolume;
	/// <summary>
	/// The one pending PlayWhile stop check; a new PlayWhile call replaces it.
	/// </summary>
	Action sePlayWhile;

	enum BGMStates
	{
		Playing,
		Stop,
		Fade,
	}

	AudioSource bgmAudioSource;
	AudioSource seAudioSource;
	AudioSource voiceAudioSource;
	AudioSource loopSEAudioSource;

	[SerializeField]
	float bgmMasterVolume = 1.0f;

	/// <summary>
	/// Maps sound ID to the realtimeSinceStartup value up to which that sound counts as playing.
	/// </summary>
	Dictionary<int, float> playingSE = new Dictionary<int, float>();

	BGMStates bgmState = BGMStates.Stop;

	readonly string bgmVolumeParamName = "BGMVolume";
	readonly string seVolumeParamName = "SEVolume";
	readonly string voiceVolumeParamName = "VoiceVolume";

	public float BGMVolume
	{
		set
		{
			mixer.SetFloat(bgmVolumeParamName, VolumeToDb(value));
		}
	}

	public float SEVolume
	{
		set
		{
			mixer.SetFloat(seVolumeParamName, VolumeToDb(value));
		}
	}

	public float VoiceVolume
	{
		set
		{
			mixer.SetFloat(voiceVolumeParamName, VolumeToDb(value));
		}
	}

	/// <summary>
	/// Maps 0..1 to -80..0 dB with a quartic curve, so most change sits near silence: 1 gives 0 dB,
	/// 0.5 gives (1 - 0.0625) * 80 - 80 = -5 dB, 0 gives -80 dB.
	/// </summary>
	float VolumeToDb(float volume)
	{
		return (1f - Mathf.Pow((1f - volume), 4f)) * 80f - 80f;
	}

	protected override void Awake()
	{
		base.Awake();
        SoundManager instance = SoundManager.Instance;
		// Relies on at least four AudioSource components in this fixed order: BGM, SE, voice,
		// looping SE.
		AudioSource[] audioSources = GetComponents<AudioSource>();
		bgmAudioSource = audioSources[0];
		seAudioSource = audioSources[1];
		voiceAudioSource = audioSources[2];
		loopSEAudioSource = audioSources[3];
	}

	void Update()
	{
		if (bgmState == BGMStates.Fade)
		{
			float volume = bgmAudioSource.volume;
			// Example: after FadeoutBGM(5), fadeVolume is -0.2, so a volume of 1.0 reaches 0 in
			// five seconds and the state becomes Stop.
			volume += fadeVolume * Time.deltaTime;
			if (volume >= bgmMasterVolume)
			{
				volume = bgmMasterVolume;
				bgmState = BGMStates.Playing;
			}
			else if (volume <= 0.0f)
			{
				volume = 0.0f;
				bgmState = BGMStates.Stop;
			}
			bgmAudioSource.volume = volume;
		}

		if (sePlayWhile != null)
		{
			sePlayWhile();
		}
	}

	public SoundMasterRecord Find(int id)
	{
		var record = soundMaster.Find(id);
		if (record == null && voiceMaster != null)
		{
			record = voiceMaster.Find(id);
		}
		return record;
	}

	public SoundMasterRecord Find(int groupID, SoundVerbs verb)
	{
		// Picks one value of the index uniformly at random; returns null when nothing matched.
		var records = soundMaster.MakeIndex(r => r.Group == groupID && r.SoundVerb == verb ? r.ID : 0);
		if (records.Count == 0) return null;
		int rand = UnityEngine.Random.Range(0, records.Values.Count);
		var recordArray = records.Values.ToArray();
		return recordArray[rand];
	}

	public void Play(int groupID, SoundVerbs verb, AudioSource audioSource = null)
	{
		var record = Find(groupID, verb);
		if (record == null) return;
		Play(record, audioSource);
	}

	public void Play(int soundID, AudioSource audioSource = null, float volume = 1f)
	{
		// Looks in soundMaster first, then voiceMaster, logging a warning and playing nothing if
		// neither has the ID.
		var record = soundMaster.Find(soundID);
		if (record == null)
		{
			if (voiceMaster == null)
			{
				Debug.LogWarningFormat("Sound ID {0} is not exist. VoiceMaster is null!", soundID);
				return;
			}
			record = voiceMaster.Find(soundID);
			if (record == null)
			{
				Debug.LogWarningFormat("Sound ID {0} is not exist.", soundID);
				return;
			}
		}
		Play(record, audioSource, volume);
	}

	/// <summary>
	/// サウンドの再生
	/// </summary>
	/// <param name="sound"></param>
	/// <param name="audioSource"></param>
	public void Play(SoundMasterRecord sound, AudioSource audioSource = null, float volume = 1f)
	{
		// Only warns; playback still goes ahead with the null clip.
		if (sound.AudioClip == null)
		{
			Debug.LogWarningFormat("サウンドID {0} の AudioClip が null（SoundMasterのファイルパスが間違っている？）", sound.ID);
		}

		switch (sound.SoundType)
		{
			case SoundTypes.BGM:
				if (audioSource == null) audioSource = bgmAudioSource;
				// A BGM whose clip is already on the source is not restarted while playing or
				// fading, so repeated calls keep its position.
				if (bgmState == BGMStates.Stop || audioSource.clip != sound.AudioClip)
				{
					audioSource.Stop();
					audioSource.clip = sound.AudioClip;
					audioSource.volume = bgmMasterVolume * sound.Volume * volume;
					fadeVolume = 0f;
					audioSource.loop = true;
					audioSource.Play();
					bgmState = BGMStates.Playing;
				}
				break;

			// Uses the BGM source without looping and leaves bgmState unchanged.
			case SoundTypes.Jingle:
				if (audioSource == null) audioSource = bgmAudioSource;
				audioSource.Stop();
				audioSource.clip = sound.AudioClip;
				audioSource.volume = bgmMasterVolume * sound.Volume * volume;
				fadeVolume = 0f;
				audioSource.loop = false;
				audioSource.Play();
				break;

			case SoundTypes.SE:
				if (!IsSEPlaying(sound.ID))
				{
					if (audioSource == null) audioSource = seAudioSource;
					audioSource.PlayOneShot(sound.AudioClip, sound.Volume * volume);
					// Blocks the same SE for one frame only: at 60 fps the deadline is about
					// 0.0167 s ahead.
					playingSE[sound.ID] = Time.realtimeSinceStartup + 1.0f / ShootingEngine.TimeManager.Fps;
				}
				break;

			case SoundTypes.SingleSE:
				if (!IsSEPlaying(sound.ID))
				{
					if (audioSource == null) audioSource = seAudioSource;
					audioSource.PlayOneShot(sound.AudioClip, sound.Volume * volume);
					// Blocks the same ID for the full clip length, so it never overlaps itself.
					playingSE[sound.ID] = Time.realtimeSinceStartup + sound.AudioClip.length;
				}
				break;

			case SoundTypes.Voice:
				if (!IsSEPlaying(sound.ID))
				{
					if (audioSource == null) audioSource = voiceAudioSource;
					audioSource.PlayOneShot(sound.AudioClip, sound.Volume * volume);
					playingSE[sound.ID] = Time.realtimeSinceStartup + sound.AudioClip.length;
				}
				break;
		}
	}

    /// <summary>
    /// 条件式が通っている間SEを再生し続ける
    /// </summary>
    /// <param name="sound"></param>
    /// <param name="sePlayConditionFunc"></param>
    /// <param name="audioSource"></param>
	public void PlayWhile(SoundMasterRecord sound, Func<bool> sePlayConditionFunc, AudioSource audioSource = null)
	{
		if (audioSource == null) audioSource = loopSEAudioSource;
		audioSource.Stop();
		audioSource.clip = sound.AudioClip;
		audioSource.volume = sound.Volume;
		audioSource.loop = true;
		audioSource.Play();
		// Marks the sound as playing for a day (86400 s), until the stop check below removes the
		// entry.
		playingSE[sound.ID] = Time.realtimeSinceStartup + 60 * 60 * 24;

		sePlayWhile = () =>
		{
			// Runs from Update each frame; once the condition fails it stops the source, clears
			// itself and frees the ID.
			if (!sePlayConditionFunc())
			{
				audioSource.Stop();
				audioSource.clip = null;
				sePlayWhile = null;
				playingSE.Remove(sound.ID);
			}
		};
	}

	/// <summary>
	/// サウンドIDに紐づく音声の長さ(秒)を取得
	/// </summary>
	/// <param name="soundID"></param>
	/// <returns></returns>
	public float GetSoundLength(int soundID)
	{
		var record = soundMaster.Find(soundID);
		// A record without a clip also falls through to voiceMaster; 0 is returned when neither
		// gives a clip.
		if (record == null || record.AudioClip == null)
		{
			if (voiceMaster == null)
			{
				return 0;
			}
			record = voiceMaster.Find(soundID);
			if (record == null || record.AudioClip == null)
			{
				return 0;
			}
		}
		return record.AudioClip.length;
	}

	/// <summary>
	/// 指定したサウンドIDのSEが再生中なら true
	/// </summary>
	/// <param name="soundID"></param>
	/// <returns></returns>
	public bool IsSEPlaying(int soundID)
	{
		if (!playingSE.ContainsKey(soundID)) return false;
		// Inclusive, so the sound still counts as playing at exactly its deadline.
		return Time.realtimeSinceStartup <= playingSE[soundID];
	}

	/// <summary>
	/// BGM を停止
	/// </summary>
	public void StopBGM()
	{
		bgmAudioSource.Stop();
		bgmState = BGMStates.Stop;
	}

	/// <summary>
	/// フェードアウトBGM
	/// </summary>
	/// <param name="fade_time"></param>
	public void FadeoutBGM(float fade_time)
	{
		// Has no effect while stopped; the fade is then advanced by Update.
		if (bgmState != BGMStates.Stop)
		{
			fadeVolume = -1f / fade_time;
			bgmState = BGMStates.Fade;
		}
	}

	/// <summary>
	/// フェードインBGM
	/// </summary>
	/// <param name="fade_time"></param>
	public void FadeinBGM(float fade_time)
	{
		// Update clamps the rise at bgmMasterVolume and then returns the state to Playing.
		if (bgmState != BGMStates.Stop)
		{
			fadeVolume = 1f / fade_time;
			bgmState = BGMStates.Fade;
		}
	}

	/// <summary>
	/// BGM音量変更
	/// </summary>
	/// <param name="vol"></param>
	public void SetBGMVolume(float vol)
	{
		bgmAudioSource.volume = vol;
	}

	/// <summary>
	/// ボイスを停止
	/// </summary>
	public void StopVoice()
	{
		voiceAudioSource.Stop();
		voiceAudioSource.Play();
	}
}
