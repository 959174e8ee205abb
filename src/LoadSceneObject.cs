/*
 * Switches to the next mission's scene from a timeline, optionally only for one voice language. Do
 * first compares voiceLanguage with the saved voice setting, then records the mission number in
 * CommonData and loads the scene by name. Skip runs Do, so skipping still changes scene.
 */
using UnityEngine;
using ShootingEngine;

/// <summary>
/// 次のシーンをロードする
/// </summary>
public class LoadSceneObject : CommandObject, ISkippable
{
	/// <summary>次のミッション番号</summary>
	[SerializeField]
	private int missionNo;
	/// <summary>次のミッション番号の取得・設定</summary>
	public int MissionNo { get { return missionNo; } set { missionNo = value; } }

	/// <summary>次のシーン名</summary>
	[SerializeField]
	private string scene;
	/// <summary>次のシーン名の取得・設定</summary>
	public string Scene { get { return scene; } set { scene = value; } }
    /// <summary>
    /// Voice language filter for this command; None runs it regardless of the saved setting.
    /// </summary>
    public enum VoiceLanguages
    {
        None,
        Japanese,
        English
    }
    [SerializeField]
    VoiceLanguages voiceLanguage;
    public VoiceLanguages VoiceLanguage {
        get
        {
            return voiceLanguage;
        }

        set {
            voiceLanguage = value;
        }
    }
	/// <summary>
	/// コマンド実行
	/// </summary>
	/// <param name="tm">時間管理</param>
	/// <param name="tlo">タイムラインのオブジェクト</param>
	/// <param name="time">再生中の時刻</param>
	public override void Do(TimeManager tm, TimeLineObject tlo, int time)
	{
        // With Japanese or English the command returns early unless the saved voice language
        // matches, so of two such commands, one per language, only the matching one loads.
        if (voiceLanguage==VoiceLanguages.Japanese)
        {
            if(Singleton<SaveData>.Instance.VoiceLanguage != Languages.Japanese)
            {
                return;
            }
        }
        else if(voiceLanguage == VoiceLanguages.English)
        {
            if (Singleton<SaveData>.Instance.VoiceLanguage != Languages.English)
            {
                return;
            }
        }


		// missionNo 0 does nothing; otherwise the mission number is stored before the scene load
		// is requested.
		if (missionNo != 0)
		{
			// 次のミッションへ
			SingletonMonoBehaviour<CommonData>.Instance.MissionNo = missionNo;
			UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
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
