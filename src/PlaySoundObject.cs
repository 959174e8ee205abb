/*
 * Starts or stops sound through SoundManager when a timeline reaches this command. A nonzero
 * soundId is played at volume, with a BGM fade-in over fadeTime when that is nonzero. soundId 0
 * stops the BGM, faded over fadeTime or at once when fadeTime is 0. Skip runs Do, so skipped
 * commands still change the music.
 */
using UnityEngine;
using ShootingEngine;


/// <summary>
/// 曲を再生するオブジェクト
/// </summary>
public class PlaySoundObject : CommandObject, ISkippable
{
    /// <summary>サウンドのID</summary>
    [SerializeField]
    private int soundId;
    /// <summary>サウンドのIDの取得・設定</summary>
    public int SoundID { get { return soundId; } set { soundId = value; } }

    /// <summary>曲フェードインにかかる時間</summary>
    [SerializeField]
    private float fadeTime = 0.0f;
	/// <summary>曲フェードインにかかる時間</summary>
	public float FadeTime { get { return fadeTime; } set { fadeTime = value; } }

    /// <summary>曲を再生する音量</summary>
    [SerializeField]
    private float volume = 1.0f;
	/// <summary>曲を再生する音量の取得・設定</summary>
	public float Volume { get { return volume; } set { volume = value; } }

    /// <summary>
    /// コマンド実行
    /// </summary>
    /// <param name="tm">時間管理</param>
    /// <param name="tlo">タイムラインのオブジェクト</param>
    /// <param name="time">再生中の時刻</param>
    public override void Do(TimeManager tm, TimeLineObject tlo, int time)
    {
		// soundId 0 is the stop signal, so no sound can be played with that ID.
		if (soundId != 0)
		{
			// サウンド再生
			SoundManager.Instance.Play(soundId, (AudioSource)null, volume);

            // The fade-in is requested after Play, and only when fadeTime is nonzero.
            if(fadeTime != 0.0f)
            {
                SoundManager.Instance.FadeinBGM(this.fadeTime);
            }
		}
		else
		{
            // サウンド停止
            if (fadeTime != 0.0f)
            {
                SoundManager.Instance.FadeoutBGM(fadeTime);
            }
            else
            {
                SoundManager.Instance.StopBGM();
            }
		}
	}

    /// <summary>
    /// コマンドスキップ
    /// </summary>
    /// <param name="tm">時間管理</param>
    /// <param name="tlo">タイムラインのオブジェクト</param>
    /// <param name="time">再生中の時刻</param>
    public void Skip(TimeManager tm, TimeLineObject tlo, int time)
    {
        Do(tm, tlo, time);
    }
}
