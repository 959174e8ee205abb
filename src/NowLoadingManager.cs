/*
 * Runs the loading screen. On Start it stops the BGM, switches the menu to NowLoading and loads
 * the "Startup" scene additively. It then copies that scene's StartupController.Progress into the
 * view model each frame as a percentage until Progress reaches 1. Initialize is guarded to run
 * once and copies the saved weapon IDs plus the CommonData difficulty, mission and period values
 * into ViewModelReference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Order -1 makes Unity run this component's callbacks before those of scripts left at the default
/// order 0.
/// </summary>
[DefaultExecutionOrder(-1)]
public class NowLoadingManager : MenuManager
{

    [SerializeField]
    [Tooltip("デバッグ用ステージをロードしない")]
    private bool IsNonLoad = false;

    protected override bool IsView
    {
        get { return isView; }
        set { isView = value; }
    }

    protected override void Start()
    {
        Debug.Log(MissionInformationMaster.Count().ToString());
        SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
        ClearKey();
        var transition = SingletonMonoBehaviour<CommonData>.Instance.TransitionTo;

        SetMenuMode(OperationsHeadquartersMenu.NowLoading);
        MissionStart();
    }

    protected override void Initialize()
    {
        // Guard so that repeat calls leave the view model untouched once it has been filled.
        if (IsInitialize)
        {
            return;
        }
        MenuModeList.Clear();
        ViewModelReference.SelectedWeapon1 = Singleton<SaveData>.Instance.Weapon1ID;
        ViewModelReference.SelectedWeapon2 = Singleton<SaveData>.Instance.Weapon2ID;

        ViewModelReference.Difficulty = SingletonMonoBehaviour<CommonData>.Instance.Difficulty;

        ViewModelReference.StartMissionNo = SingletonMonoBehaviour<CommonData>.Instance.StartMissionNo;
        ViewModelReference.StartPeriod = SingletonMonoBehaviour<CommonData>.Instance.StartPeriod;

        ViewModelReference.MissionNo = SingletonMonoBehaviour<CommonData>.Instance.MissionNo;
        ViewModelReference.Period = SingletonMonoBehaviour<CommonData>.Instance.Period;

        IsInitialize = true;
    }
    /// <summary>
    /// Start Mission Event
    /// </summary>
    public void MissionStart()
    {
        StartCoroutine("MissionLoadCoroutine");
    }
    private IEnumerator MissionLoadCoroutine()
    {
        Debug.Log("StartMissonNo:"+ (SingletonMonoBehaviour<CommonData>.Instance.StartMissionNo).ToString()+ "  MissionNo:" + (SingletonMonoBehaviour<CommonData>.Instance.MissionNo).ToString());
        Debug.Log("StartPeriod:"+ (SingletonMonoBehaviour<CommonData>.Instance.StartPeriod).ToString()+ "  Period:" + (SingletonMonoBehaviour<CommonData>.Instance.Period).ToString());
        Debug.Log("CommonData.Instance.Difficulty:" + SingletonMonoBehaviour<CommonData>.Instance.Difficulty);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Startup", UnityEngine.SceneManagement.LoadSceneMode.Additive);

        // LoadScene finishes loading only in the next frame, so the scene is made active after one
        // yield.
        yield return null;

        UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Startup"));
        var startupController = UiUtil.Find("Startup:Controller").GetComponent<StartupController>();
        ViewModelReference.LoadFileDenominator = 100;
        while (true)
        {
            // With Progress 0.456 the numerator becomes 45 over the denominator 100. When Progress
            // is exactly 1, 100 is written and the check after the yield ends the loop.
            var progress = (int)(startupController.Progress * 100);
            ViewModelReference.LoadFileMolecule = progress;
            yield return null;
            if (startupController.Progress == 1)
            {
                break;
            }
        }        
    }
}
