/*
 * Loads every scene of the current mission additively in the background, reporting progress, and
 * holds their activation until all are ready. It then unloads the loading scene, lets the mission
 * scenes activate, waits for the Inactivator count to reach the scene count, and makes the first
 * scene active before fading. A Steam overlay callback sets a UI flag while the overlay is shown.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Steamworks;

public class StartupController : MonoBehaviour
{
	[SerializeField]
	MissionSceneMaster missionSceneMaster = null;

	float progress;

	private Callback<GameOverlayActivated_t> m_GameOverlayActivade;

	void OnEnable()
	{
		m_GameOverlayActivade = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivade);
	}

	public float Progress { get { return progress; } }

	IEnumerator Start()
	{
		//コモンデータに入っているミッションNoを取得
		int missionNo = SingletonMonoBehaviour<CommonData>.Instance.MissionNo;
		// Mission 0 is treated as 1; the first run, before the opening has played and outside
		// quest selection, goes to mission 10.
		if (missionNo == 0) missionNo = 1;
		if (!Singleton<SaveData>.Instance.OpeningHasPlayed && !QuestSelectMenuViewModel.questFlag)
		{
			Singleton<SaveData>.Instance.OpeningHasPlayed = true;
			missionNo = 10;
		}

		// Takes the last path segment before ".unity", e.g. "Assets/Scenes/Stage1.unity" gives
		// "Stage1".
		Regex reg = new Regex(@"/(?<name>[^/]*?).unity");
		var sceneNames = missionSceneMaster
			.Where(i => i.MissionNo == missionNo)
			.Select(i => reg.Match(i.ScenePath).Groups["name"].Value.ToString())
			.ToArray();

		// プレハブの有効化を無効化にする
		Inactivator.Inactivate = true;

		AsyncOperation[] async = new AsyncOperation[sceneNames.Length];
		AsyncOperation asyncA = new AsyncOperation();
		for (int i = 0; i < sceneNames.Length; i++)
		{
			// Scenes load one after another; with activation off, Unity stops reporting at 0.9,
			// which the loop below waits for.
			async[i] = asyncA = SceneManager.LoadSceneAsync(sceneNames[i], LoadSceneMode.Additive);
			asyncA.allowSceneActivation = false;

			// シーンの読み込み.
			while (asyncA.progress < 0.9f)
			{
				// Overall progress: with three scenes and the second at 0.45, 1/3 + 0.45/3 is
				// about 0.483.
				progress = i / (float)sceneNames.Length + asyncA.progress / sceneNames.Length;
				yield return new WaitForEndOfFrame();
			}
			progress = (i + 1) / (float)sceneNames.Length;
		}

		progress = 1f;
		SceneManager.UnloadScene("NowLoadingManager");

		for (int i = 0; i < sceneNames.Length; i++)
		{
			async[i].allowSceneActivation = true;
		}

		// プレハブの有効化、シーン読み込み終了を待つ.
		while (Inactivator.InactivateCount < sceneNames.Length)
		{
			yield return null;
		}
		//マスターシーンをアクティブにする
		SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneNames[0]));
		//Updateが始まるまで1フレームほど余分にラグがあるのでまず1フレーム描画しておく。
		yield return null;

		//フェードイン終了を待つ
		CameraFade.StartAlphaFade(Color.black, true, 2f, 0f, () =>
		{
			Inactivator.SetActiveAll();
			CameraFade.StartAlphaFade(Color.black, false, 2f, 0.5f);
		});
	}

	// スチームのオーバーレイ表示が起動したときと終了したときに呼ばれる関数を登録
	void OnGameOverlayActivade(GameOverlayActivated_t pCallback)
	{
		// A non-zero m_bActive means the overlay has opened; zero means it has closed.
		if (pCallback.m_bActive != 0)
		{
			// オーバーレイ表示がアクティブになった
			ShootingUI.isOverlayEnable = true;

		}
		else
		{
			//オーバーレイ表示が画面から消えた
			ShootingUI.isOverlayEnable = false;

		}
	}
}
