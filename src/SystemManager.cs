/*
 * A persistent singleton component that holds the input, achievement and ranking services and
 * delays scene loads until pending asynchronous work ends. Instance creates a DontDestroyOnLoad
 * object on first use, and Awake then links the input singleton with in-memory achievement and
 * ranking implementations. LoadScene loads immediately when AsyncCounter is idle; otherwise it
 * freezes time and waits. It also checks whether Steam DLC is installed and stores the result in
 * TitleController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Steamworks;

public class SystemManager : MonoBehaviour
{
	static private SystemManager instance = null;

	private enum IntializeStates
	{
		None,
		Requesting,
		Initialized
	}
	public IGameInput GamePad;
	public IAchievement AchivementManager;
	public IRanking RankingManager;

	private IntializeStates initState;
	private bool isAllComplete;

	public static SystemManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("SystemManager", new[] { typeof(SystemManager) }).GetComponent<SystemManager>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	public bool IsInitialized
	{
		get { return GameInputStgInput.Instance != null; }
	}

	public bool IsBusy
	{
		get { return AsyncCounter.IsBusy; }
	}

	public bool IsAllComplete
	{
		get
		{
			return isAllComplete;
		}
		set
		{
			isAllComplete = value;
		}
	}

	protected void Awake()
	{
		GamePad = GameInputStgInput.Instance;
		AchivementManager = new NullAchievement();
		RankingManager = new NullRanking();
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
		// Clearing the static field lets Instance build a new manager after this one is destroyed.
		instance = null;
	}

	private void Update()
	{
	}
	public void LoadScene(string sceneName)
	{
		if (IsBusy == false)
		{
			SceneManager.LoadScene(sceneName);
		}
		else
		{
			StartCoroutine(LoadSceneAfterWork(sceneName));
		}
	}

	private IEnumerator LoadSceneAfterWork(string sceneName)
	{
		// A timeScale of 0 pauses time-scaled gameplay while waiting. yield return null still
		// resumes every frame, so the loop keeps polling.
		Time.timeScale = 0.0f;
		while (IsBusy)
		{
			yield return null;
		}
		Time.timeScale = 1.0f;
		SceneManager.LoadScene(sceneName);
		yield break;
	}


	/// <summary>
	/// 追加コンテンツがインストールされているかのチェック。
	/// </summary>
	/// <returns>trueならインストールされている。</returns>
	public bool ChackAddContent_Steam()
	{
		var dlcCount = SteamApps.GetDLCCount();

		for (var i = 0; i < dlcCount; ++i)
		{
			var appId = new AppId_t();
			var available = false;
			var aplName = string.Empty;
			const int aplNameBufferSize = 128;
			var result = SteamApps.BGetDLCDataByIndex(i, out appId, out available, out aplName, aplNameBufferSize);

			if (result == true)
			{
				// Only the first DLC whose data can be read decides the result. If no entry can be
				// read, the flag is set to false.
				var ownership = SteamApps.BIsDlcInstalled(appId);
				return TitleController.addContent = ownership;
			}
		}

		return TitleController.addContent = false;
	}
}
