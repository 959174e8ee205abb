/*
 * Handles the in-mission pause, retreat, re-sortie and game-over menus. OnPause and the failure
 * callbacks from its interfaces switch the menu modes. The public Pause methods each start a
 * coroutine that waits for the pause panel to collapse before acting. Mission paths upload high
 * scores to the Steam leaderboards, save, and leave through a black fade to another scene. Quest
 * paths either reset the running quest in place or fade out through the quest fade canvas.
 * Initialize fills ViewModelReference from SaveData and CommonData once and registers with
 * GameStatus.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PauseMenuManager : MenuManager, IPauseEvent, IMissionFailedEvent, IQuestFailedEvent{
	protected override bool IsView {
		set { isView = value; }
		get { return isView; }
	}
    
	[SerializeField]
	private RectTransform PauseMenuRect = null;

    /// <summary>
    /// This manager's own view model reference, created on first use and bound to this manager.
    /// </summary>
    private MenuManager.ViewModelReferenceData viewModelReferenceData;

    public MenuManager.ViewModelReferenceData ViewModelReference
    {
        get
        {
            if (viewModelReferenceData == null)
            {
                viewModelReferenceData = new MenuManager.ViewModelReferenceData(this);
            }

            return viewModelReferenceData;
        }
    }

    protected override void Start() {
        Debug.Log(MissionInformationMaster.Count().ToString());

        ClearKey();
    }
	protected override void Initialize() {
		if (IsInitialize)
		{
			return;
		}
        // Same one-time copy as NowLoadingManager.Initialize, from the weapon IDs in SaveData and
        // the CommonData mission values.
        MenuModeList.Clear();
        ViewModelReference.SelectedWeapon1 = Singleton<SaveData>.Instance.Weapon1ID;
        ViewModelReference.SelectedWeapon2 = Singleton<SaveData>.Instance.Weapon2ID;

        ViewModelReference.Difficulty = SingletonMonoBehaviour<CommonData>.Instance.Difficulty;

        ViewModelReference.StartMissionNo = SingletonMonoBehaviour<CommonData>.Instance.StartMissionNo;
        ViewModelReference.StartPeriod = SingletonMonoBehaviour<CommonData>.Instance.StartPeriod;

        ViewModelReference.MissionNo = SingletonMonoBehaviour<CommonData>.Instance.MissionNo;
        ViewModelReference.Period = SingletonMonoBehaviour<CommonData>.Instance.Period;

        IsInitialize = true;

        // Registers this GameObject as a receiver with the mission's GameStatus when one is found;
        // if none is found, registration is skipped.
        GameStatus status = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
		if (null != status)
		{
			status.AddReciever(this.gameObject);
		}
		if (null != status)
		{
			status.AddReciever(this.gameObject);
		}
	}

    protected override void Update()
    {
        // While the ShootingUI overlay is enabled, the base Update is skipped for that frame.
        if(ShootingUI.isOverlayEnable)
        {

        }
        else
        {
            base.Update();
        }        
    }

	public void PauseReturn() {
		StartCoroutine("PauseReturnCoroutine");
	}
	public void PauseReSortie() {

        //--< SCORE UPLOAD >--//
        var highScore    = Singleton<SaveData>.Instance.GetHighScore(ViewModelReference.Difficulty, ViewModelReference.MissionNo);
        // The high score for mission 0 is the one passed as the total score.
        var totalHighScore = Singleton<SaveData>.Instance.GetHighScore(ViewModelReference.Difficulty, 0);

        // The upload runs alongside the re-sortie coroutine, and neither waits for the other.
        StartCoroutine(ScoreUpLoad((int)totalHighScore, (int)highScore));
        StartCoroutine("PauseReSortieCoroutine");
    }
	public void PauseReSortie_Quest() {
		StartCoroutine("PauseReSortieCoroutine_Quest");
	}
	public void PauseRetreat() {

        //--< SCORE UPLOAD >--//
        var highScore = Singleton<SaveData>.Instance.GetHighScore(ViewModelReference.Difficulty, ViewModelReference.MissionNo);
        var totalHighScore = Singleton<SaveData>.Instance.GetHighScore(ViewModelReference.Difficulty, 0);

        StartCoroutine(ScoreUpLoad((int)totalHighScore, (int)highScore));
        StartCoroutine("PauseRetreatCoroutine");
	}
	public void PauseRetreat_Quest() {
		StartCoroutine("PauseRetreatCoroutine_Quest");
	}

    private IEnumerator ScoreUpLoad(int totalHighScore, int highScore)
    {
        // Leaderboard names combine difficulty and mission. A difficulty that prints as D with
        // mission 3 gives "D_Stage3" and "D_Total".
        SingletonMonoBehaviour<SteamRankingsManager>.Instance.FindLeaderboard(ViewModelReference.Difficulty + "_Stage" + ViewModelReference.MissionNo, RecordType.Mission);
        SingletonMonoBehaviour<SteamRankingsManager>.Instance.FindLeaderboard(ViewModelReference.Difficulty + "_Total", RecordType.Total);

        // Scores are written after a fixed 0.5 s, using whatever leaderboard handles the manager
        // holds at that point; the find calls themselves are not awaited.
        yield return new WaitForSeconds(0.5f);

        SingletonMonoBehaviour<SteamRankingsManager>.Instance.SetScore(SingletonMonoBehaviour<SteamRankingsManager>.Instance.total_Leaderboardtal, totalHighScore);
        SingletonMonoBehaviour<SteamRankingsManager>.Instance.SetScore(SingletonMonoBehaviour<SteamRankingsManager>.Instance.mission_Leaderboard, highScore);
    }

    private IEnumerator PauseReturnCoroutine() {
        // Checks after each frame until the pause panel's vertical scale is exactly 0, so the
        // follow-up runs only once the panel has fully collapsed.
        while (true)
        {
            yield return null;
            if (PauseMenuRect.localScale.y == 0)
            {
                break;
            }
        }

        GameStatus gs = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
        gs.IsPausing = false;
    }
	private IEnumerator PauseReSortieCoroutine() {
        while (true)
        {
            yield return null;
            if (PauseMenuRect.localScale.y == 0)
            {
                break;
            }
        }

        Debug.Log("再出撃 PauseMenu");
        SetMenuMode(OperationsHeadquartersMenu.NowLoading);
        GameStatus gs = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
        // Progress is saved only if the player died, with GetPeriod(-1) supplying the period
        // stored with it.
        if(gs.IsDead)
		{
            Singleton<SaveData>.Instance.SetProgress(
                SingletonMonoBehaviour<CommonData>.Instance.Difficulty,
                SingletonMonoBehaviour<CommonData>.Instance.MissionNo,
                gs.GetPeriod(-1)
            );
            Singleton<SaveData>.Instance.SaveUser();
        }

        UISound.StopBGM(2.00f);

        // When the black CameraFade finishes, its callback has SystemManager load the
        // NowLoadingManager scene.
        CameraFade.StartAlphaFade(Color.black, false, 2f, 0, () => {
			SystemManager.Instance.LoadScene("NowLoadingManager");
		});
    }
    private IEnumerator PauseReSortieCoroutine_Quest()
    {
        GameStatus gs = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
        // Switches GameStatus to the Event state before waiting on the panel, which the mission
        // re-sortie does not do.
        gs.ChageGameStatus(GameStates.Event, 0);

        while (true)
        {
            yield return null;
            if (PauseMenuRect.localScale.y == 0)
            {
                break;
            }
        }

        Debug.Log("再出撃 PauseMenu");
        QuestGameStatus qgs = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
        qgs.ReSortieCoroutine();
        gs.PauseReSortieCoroutineFlag = true;
        UISound.StopBGM(0.50f);

        var fi = UiUtil.FindComponent<FadeImage>("MissionCommon:QuestFadeCanvas");
        fi.Type = FadeType.Fade;
        var fade = UiUtil.FindComponent<Fade>("MissionCommon:QuestFadeCanvas");
        fade.cutoutRange = 0;
        // The in-place reset runs in the fade callback, while IsPausing is cleared right away
        // without waiting for the fade to finish.
        fade.FadeIn(0.5f, () =>
        {
            ReSortieCoroutine_Quest();            
        });
        gs.IsPausing = false;
        // Waits the same 0.5 s as the fade duration before reactivating the targets and resuming
        // the Pauser.
        yield return new WaitForSeconds(0.5f);

        var target = UiUtil.FindComponent<TargetUI>("MissionCommon:Canvas/FullHD/Targets");
        target.ActivateTarget();
        Pauser.Resume();
        Pauser.Init();
    }
    private void ReSortieCoroutine_Quest()
    {
        // Every object found here is used without a null check, so each path must exist in the
        // loaded scenes. The mission-specific objects are looked up only for their own mission.
        var eTime = UiUtil.FindComponent<ShootingEngine.TimeManager>("MissionCommon:EnemyTimeManager");
        var npcTime = UiUtil.FindComponent<ShootingEngine.TimeManager>("MissionNPC:TimeManager");
        var gs = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
        var qgs = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
        var player = UiUtil.FindComponent<Player>("MissionCommon:EnemyTimeManager/Camera/Field/Player");
        var shootingUi = UiUtil.FindComponent<ShootingUI>("MissionCommon:Canvas");
        var enemyShotMgr = UiUtil.FindComponent<EnemyShotManager>("MissionCommon:EnemyTimeManager");
        var invprj = UiUtil.FindComponent<InverseProjector>("MissionCommon:Camera");
        var rescueQuestHelpImage = UiUtil.FindComponent<CanvasManager>("MissionNPC:Canvas/RescueQuestHelpImage");
        var sparkLaunchersShot = UiUtil.FindComponent<SparkLaunchersShot>("MissionCommon:AimPoint");
        var itemManager = UiUtil.FindComponent<ItemManager>("MissionCommon:EnemyTimeManager/Camera/Field/ItemManager");

        if (gs.MissionNo == 1) {
            var spider = UiUtil.Find("Mission1:spidernet");
            // Deactivating and then reactivating the net makes its OnDisable and OnEnable
            // callbacks run again.
            spider.SetActive(false);
            spider.SetActive(true);
        }

        if(gs.MissionNo == 3) {
            ShootingEngine.TimeManager timeManager3 = UiUtil.FindComponent<ShootingEngine.TimeManager>("Mission3:TimeManager");
            ShootingEngine.TimeManager timeManager32 = UiUtil.FindComponent<ShootingEngine.TimeManager>("Mission3:TimeManager2");
            timeManager3.Init();
            timeManager32.Init();
        }

        if (gs.MissionNo == 5) {
            Quest_BeeHive_Hide qBeeHive = UiUtil.FindComponent<Quest_BeeHive_Hide>("beehive:beehive_detail");
            qBeeHive.Init();
        }

        if (gs.MissionNo == 6) {
            ShootingEngine.TimeManager timeManager6 = UiUtil.FindComponent<ShootingEngine.TimeManager>("Mission6:TimeManager");
            timeManager6.Init();
        }

        invprj.Init();
        qgs.Init();
        gs.Init();
        eTime.Init();
        npcTime.Init();
        player.Init();
        shootingUi.Init();
        enemyShotMgr.Init();
        rescueQuestHelpImage.Init();
        sparkLaunchersShot.Init();
        itemManager.Init();
    }


    private IEnumerator PauseRetreatCoroutine() {
        while (true)
        {
            yield return null;
            if (PauseMenuRect.localScale.y == 0)
            {
                break;
            }
        }

        // KillAll(true) completes every running DOTween tween before killing it, so none is left
        // mid-animation across the scene change.
        DOTween.KillAll(true);
        CommonData.Instance.MissionResult = MissionResuts.Failed;
        GameStatus gs = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
        // The mission is recorded as retired at the current period and saved before leaving.
        CommonData.Instance.RetireMission(gs.GetPeriod(-1));
        Singleton<SaveData>.Instance.SaveUser();

        SingletonMonoBehaviour<SoundManager>.Instance.FadeoutBGM(1f);
        CameraFade.StartAlphaFade(Color.black, false, 2f, 0, () => {
			// Loads MenuManager directly through SceneManager after the fade, whereas re-sortie
			// goes through SystemManager.
			UnityEngine.SceneManagement.SceneManager.LoadScene("MenuManager");
		});
    }
	private IEnumerator PauseRetreatCoroutine_Quest() {
		while (true)
		{
			yield return null;
			if (PauseMenuRect.localScale.y == 0)
			{
				break;
			}
		}
		DOTween.KillAll(true);
		// The quest retreat only sets QuestResult and saves; it records no retirement period.
		CommonData.Instance.QuestResult = MissionResuts.Failed;
        Singleton<SaveData>.Instance.SaveUser();
        SingletonMonoBehaviour<SoundManager>.Instance.FadeoutBGM(1f);

		var fi = UiUtil.FindComponent<FadeImage>("MissionCommon:QuestFadeCanvas");
		fi.Type = FadeType.Fade;
		var fade = UiUtil.FindComponent<Fade>("MissionCommon:QuestFadeCanvas");
		fade.cutoutRange = 0;
		fade.FadeIn(0.5f, () => {
			SystemManager.Instance.LoadScene("MenuManager");
		});
	}

	public void OnPause(bool pause) {
		if (pause)
		{
			Debug.Log("Pause");
			// Pausing sends the index-clear event with 0 before setting the PauseMenu mode;
			// unpausing only sends the close event.
			Subject.Notify(MenuEvent.OnEventPauseMenuIndexClear, 0);
			SetMenuMode(OperationsHeadquartersMenu.PauseMenu);
		}
		else {
			Debug.Log("Pause 解除");
			Notify(MenuEvent.OnEventPauseMenuClose, null);
		}

	}

	public void OnMissionFailed() {
		Debug.Log("GameOver");
        CommonData.Instance.ApplyBootyArmorToArmor( true );
		// The final true makes the 3.5 s delay ignore Time.timeScale, so the game-over menu still
		// appears while the game is paused.
		DOVirtual.DelayedCall(3.50f, () => {
			SetMenuMode(OperationsHeadquartersMenu.GameOverMenu);
		}, true);
	}
	public void OnQuestFailed() {
		Debug.Log("GameOver");
		GameStatus gs = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
		// Asks GameStatus.Execute to call OnPause(false) on its IPauseEvent targets before the
		// game-over delay starts.
		gs.Execute<IPauseEvent>((recieveTarget, y) => {
			recieveTarget.OnPause(false);
		});
		DOVirtual.DelayedCall(3.50f, () => {
			SetMenuMode(OperationsHeadquartersMenu.GameOverMenu);
		}, true);
	}
}
