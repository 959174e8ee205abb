/*
 * Thin static wrappers over SoundManager.Instance. Each one plays a single fixed ID with a third
 * argument of 1, or fades out the background music. Callers use these method names instead of raw
 * IDs, so changing a sound means editing only the ID here.
 */
using UnityEngine;


public static class UISound
{
    /// <summary>
    /// メニュー画面用BGMを開始
    /// </summary>
    public static void PlayMenuBGM()
    {
        SoundManager.Instance.Play(10300, null, 1f);
    }

    /// <summary>
    /// BGM停止
    /// </summary>
    /// <param name="duration">duration:フェードアウト時間</param>
    public static void StopBGM(float duration)
    {
        // The duration is passed unchanged to FadeoutBGM.
        SoundManager.Instance.FadeoutBGM(duration);
    }

    /// <summary>
    /// カーソル移動時のフレームワーク側が使用しているSE
    /// </summary>
    public static void PlayCursorSound()
    {
        SoundManager.Instance.Play(50004, null, 1f);
    }

    /// <summary>
    /// 決定ボタン押下時のフレームワーク側が使用しているSE
    /// </summary>
    public static void PlaySelectedSound()
    {
        SoundManager.Instance.Play(50006, null, 1f);
    }

    /// <summary>
    /// キャンセルボタン押下時のフレームワーク側が使用しているSE
    /// </summary>
    public static void PlayCancelSound()
    {
        SoundManager.Instance.Play(50003, null, 1f);
    }

    /// <summary>
    /// 確定時のフレームワーク側が使用しているSE
    /// </summary>
    public static void PlayEnterSound()
    {
        SoundManager.Instance.Play(50007, null, 1f);
    }

    /// <summary>
    /// 選択ボタン押下時のフレームワーク側が使用しているVOICE
    /// </summary>
    public static void PlaySelectMissionVoice()
    {
        // The four voice methods differ only in the ID they pass.
        SoundManager.Instance.Play(1000401, null, 1f);
    }

    /// <summary>
    /// 選択ボタン押下時のフレームワーク側が使用しているVOICE
    /// </summary>
    public static void PlaySelectWeaponsVoice()
    {
        SoundManager.Instance.Play(1000402, null, 1f);
    }

    /// <summary>
    /// 選択ボタン押下時のフレームワーク側が使用しているVOICE
    /// </summary>
    public static void PlaySelectTwoWeaponsVoice()
    {
        SoundManager.Instance.Play(1000403, null, 1f);
    }

	/// <summary>
	/// 難易度選択時のフレームワーク側が使用しているVOICE
	/// </summary>
	public static void PlaySelectDifficultyVoice()
	{
		SoundManager.Instance.Play (1000404, null, 1f);
    }
}
