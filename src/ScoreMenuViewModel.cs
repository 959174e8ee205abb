using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core.Enums;

#if UNITY_PS4
using UnityEngine.UI;
#else
using UnityEngine.UI;
#endif

public class ScoreMenuViewModel : ViewModelBase
{  
    public enum ScoreMenuMode
    {
        ScoreEffect,
        ItemView,
    }

    #region  Const
    private const int FirstMissionNo = 1;

    private const int LastMissionNo = 6;
    #endregion

    #region Fields
    [SerializeField]
    private Animator ListItemWindowAnimator;

    [SerializeField]
    private ScrollList ScrollList;

    [SerializeField]
    private Image HighScoreImage;

    [SerializeField, Tooltip("フェード時間")]
    const float fadeTime = 2f;


    [SerializeField]
    private ScoreNumberViewManager manager;


    bool isScoreView;

    bool isTitleView;

    ScoreMenuMode mode = ScoreMenuMode.ItemView;
    #endregion

    #region Properties
    public ScoreMenuMode Mode
    {
        get { return mode; }
        set { mode = value; }
    }

    protected override bool IsView
    {
        get
        {
            return isView;
        }
        set
        {
            if (value)
                GetComponent<CanvasGroup>().alpha = 1;
            else
                GetComponent<CanvasGroup>().alpha = 0;

            isView = value;
        }
    }

    protected bool IsScoreView
    {
        get
        {
            return isScoreView;
        }
        set
        {
            if (value)
                transform.Find("ScorePanel").GetComponent<CanvasGroup>().alpha = 1;
            else
                transform.Find("ScorePanel").GetComponent<CanvasGroup>().alpha = 0;

            isScoreView = value;
        }
    }

    protected bool IsTitleView
    {
        get
        {
            return isTitleView;
        }
        set
        {
            if (value)
                transform.Find("TitlePanel").GetComponent<CanvasGroup>().alpha = 1;
            else
                transform.Find("TitlePanel").GetComponent<CanvasGroup>().alpha = 0;

            isTitleView = value;
        }
    }

    #endregion



    #region Methods
    #region Override
    public override void OnNotify(MenuEvent eventType, object data)
    {
        switch (eventType)
        {
            case MenuEvent.OnEventScoreMenuOpen:
                Open();
                if ((MenuManager.MenuEntryType)data == MenuManager.MenuEntryType.Cancel)
                {
                    ViewReference.IsEffectSkip = true;
                    Mode = ScoreMenuMode.ItemView;
                }
                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                break;
            case MenuEvent.OnEventScoreMenuClose:
                Close();
                break;
            case MenuEvent.OnEventScoreMenuActive:
                break;
            case MenuEvent.OnEventScoreMenuNoActive:
                break;
            case MenuEvent.OnInputDownUp:
            case MenuEvent.OnInputTriggerUp:
                if (IsActive && IsInput)
                {
                    switch(Mode)
                    {
                        case ScoreMenuMode.ItemView:
                            ViewReference.SelectedMenuIndex--;
                            ScrollList.ViewTopIndexDec();
                            Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData,0);
                            break;
                    }
                }
                break;
            case MenuEvent.OnInputDownDown:
            case MenuEvent.OnInputTriggerDown:
                if (IsActive && IsInput)
                {
                    switch (Mode)
                    {
                        case ScoreMenuMode.ItemView:
                            ViewReference.SelectedMenuIndex++;
                            ScrollList.ViewTopIndexInc();
                            Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData,0);
                            break;
                    }
                }
                break;
            case MenuEvent.OnInputDownEnter:
                if (IsActive && IsInput)
                {
                    switch (Mode)
                    {
                        case ScoreMenuMode.ScoreEffect:
                            ViewReference.IsEffectSkip = true;
                            Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                            Subject.Notify(MenuEvent.OnEventEnter,0);
                            Mode = ScoreMenuMode.ItemView;
                            break;
                        case ScoreMenuMode.ItemView:
                            if (SingletonMonoBehaviour<CommonData>.Instance.IsGameClear)
                            {
                                IsActive = false;
                                IsInput = false;
                                CameraFade.StartAlphaFade(Color.black, false, fadeTime, 0, () =>
                                {
                                    GoOperationsHeadquartersMenu();
                                });

                            }
                            else
                            {
                                ModelObject.SetMenuMode(OperationsHeadquartersMenu.ResultMenu);
                                Close();
                            }
                            Subject.Notify(MenuEvent.OnEventEnter, 0);
                            break;
                    }
                }
                break;
            case MenuEvent.OnInputDownCancel:
                if (IsActive && IsInput)
                {
                    switch (Mode)
                    {
                        case ScoreMenuMode.ItemView:
                            break;

                    }
                }
                break;
            case MenuEvent.OnPropertyModelReferenceData:
                break;
            case MenuEvent.OnEventGeneralWindowReturn:
                if (IsView)
                {
                    IsActive = true;
                    IsInput = true;
                }
                break;
            default:
                break;
        }
    }

    protected override void Open()
    {
        IsActive = true;
        IsView = true;
        IsInput = true;
        IsScoreView = true;
        IsTitleView = true;
        Mode = ScoreMenuMode.ScoreEffect;
        InitializeViewReference();

        ListItemWindowAnimator.SetTrigger("GoOpen");
    }

    protected override void Close()
    {
        IsActive = false;
        IsView = false;
        IsInput = false;
        IsScoreView = false;
        IsTitleView = false;
        ListItemWindowAnimator.SetTrigger("GoClose");
    }

    protected override void Initialize()
    {
        IsActive = false;
        IsView = false;
        IsInput = false;
        IsScoreView = false;
        IsTitleView = false;
    }

    protected override void Update()
    {
        base.Update();
        if(IsActive && IsInput)
        {
            if(manager.IsAllReflected)
            {
                Mode = ScoreMenuMode.ItemView;
            }
        }


        if (IsActive && IsInput)
        {
            Debug.Log("Mode:" + mode);
        }
    }
    #endregion

    #region Properties
    public List<MissonInfomation> MissionInfomationList
    {
        get
        {
            if (missionInfomationList == null)
            {
                missionInfomationList = new List<MissonInfomation>(0);
                InitializeMissionInfomationList();
            }

            return missionInfomationList;
        }
    }

    private List<MissonInfomation> missionInfomationList;
    #endregion

    #region ArmementMenuViewModel
    private void InitializeMissionInfomationList()
    {
        MissionInfomationList.Clear();

        foreach (var missionInformation in ModelObject.MissionInformationMaster)
        {

            var _missonInfomation = new MissonInfomation();

            _missonInfomation.Id = missionInformation.ID;
            _missonInfomation.Stage = missionInformation.Stage;
            _missonInfomation.MissionTitle = GetText(missionInformation.TitleTextID);
            _missonInfomation.MissionDescription = GetText(missionInformation.DescriptionTextID);
            _missonInfomation.ImageID = missionInformation.StageImageID;
            MissionInfomationList.Add(_missonInfomation);
        }
    }

    private int NextMissionNo
    {
        get
        {
            int nextMissionNo = ModelObject.ViewModelReference.MissionNo ;
            if (nextMissionNo < FirstMissionNo)
            {
                nextMissionNo = FirstMissionNo;
            }
            if (MissionInfomationList.Count <= nextMissionNo)
            {
                nextMissionNo = MissionInfomationList.Count;
            }
            return nextMissionNo;
        }
    }

    void InitializeViewReference()
    {
        ViewReference.ListItem.Clear();
        Dictionary<int, int> list = new Dictionary<int, int>();
        foreach (var item in ModelObject.ViewModelReference.BootyWeaponsIds)
        {

            if (list.ContainsKey(item)){
                list[item]++;
            }else{
                list.Add(item, 1);
            }
        }

        foreach (var entry in list)
        {
            ViewReference.ListItem.Add(
                new ListItemData
                {
                    ItemCount = entry.Value.ToString()
                  , ItemName = GetWeaponName(entry.Key)
                  , State = Singleton<SaveData>.Instance.GetWeaponState(entry.Key)
                });

        }

        if (ModelObject.ViewModelReference.Armor != 0 && ModelObject.ViewModelReference.PrevArmor < ModelObject.ViewModelReference.Armor)
        {
            var data = new ListItemData();
            data.ItemName = GetText("Common/Armor") + "(" + GetText("Common/Armor/Description") + ")";
            data.ItemCount = string.Format("{0}→{1}", ModelObject.ViewModelReference.PrevArmor, ModelObject.ViewModelReference.Armor);
            ViewReference.ListItem.Add(
               data
             );
        }
            
        ScrollList.SetListMax(ViewReference.ListItem.Count);

        var highScore = Singleton<SaveData>.Instance.GetHighScore(ModelObject.ViewModelReference.Difficulty, ModelObject.ViewModelReference.MissionNo);

        var totalHighScore = Singleton<SaveData>.Instance.GetHighScore(ModelObject.ViewModelReference.Difficulty, 0);

        ViewReference.Score = ModelObject.ViewModelReference.MissionScore;
        
        Debug.Log(highScore);
        StartCoroutine(ScoreUpLoad((int)totalHighScore,(int)highScore));
        if (highScore < ModelObject.ViewModelReference.MissionScore) 
            HighScoreImage.enabled = true;
        else
            HighScoreImage.enabled = false;

        int viewMission = ModelObject.ViewModelReference.MissionNo - 1;

        if (viewMission < 0)
            viewMission = 0;

        ViewReference.NextMissionTitle = GetText("ResultMenu/NextMission");
        ViewReference.MissionTitle = GetText(ModelObject.MissionInformationMaster[viewMission].TitleTextID);
        ViewReference.Difficulty = GetText("Common/Difficulty/" + ModelObject.ViewModelReference.Difficulty);
        ViewReference.DescriptionText = GetText(ModelObject.MissionInformationMaster[viewMission].DescriptionTextID);
        ViewReference.ImageID = ModelObject.MissionInformationMaster[viewMission].StageImageID;

        ViewReference.HeaderText = GetText("HeaderPanel/ScoreMenuHeader");

        InitializeMissionInfomationList();

        ViewReference.ResultMenu[0] = GetText("ResultMenu/Sortie");
        ViewReference.ResultMenu[1] = GetText("ResultMenu/WeaponSelect");
        ViewReference.ResultMenu[2] = GetText("ResultMenu/GameSetting");
        ViewReference.ResultMenu[3] = GetText("ResultMenu/Retreat");

        ViewReference.SelectedWeapon1 = ModelObject.ViewModelReference.SelectedWeapon1;
        ViewReference.SelectedWeapon2 = ModelObject.ViewModelReference.SelectedWeapon2;

        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
    }

    public ViewReferenceData ViewReference
    {
        get
        {
            if (viewReferenceData == null)
                viewReferenceData = new ViewReferenceData(this);
            return viewReferenceData;
        }
    }

    private ViewReferenceData viewReferenceData;

    public class ViewReferenceData
    {
        public bool IsOpen;
        public bool IsEffectSkip;
        internal int SelectedMenuIndex;
        private ViewReferenceData() { }
        ScoreMenuViewModel Parent;
        public ViewReferenceData(ScoreMenuViewModel parent)
        {
            Parent = parent;
        }

        public List<ListItemData> ListItem = new List<ListItemData>(0);

        public int ListItemCount
        {
            get
            {
                return ListItem.Count;
            }
        }


        long score;
        public long Score
        {
            get { return score; }
            set { score = value; }
        }


        public string NextMissionTitle;

        public string MissionTitle;

        public string Difficulty;

        public string DescriptionText;

        public string ImageID;

        public string HeaderText;

        public string[] ResultMenu = new string[4];

        public enum ResutMenuIndex
        {
            Sortie,
            WeaponSelect,
            GameSetting,
            Retreat,
            Total
        }

        ResutMenuIndex selectResultMenuIndex;
        public ResutMenuIndex SelectResultMenuIndex
        {
            get { return selectResultMenuIndex; }
            set
            {
                if ((int)value < 0)
                    value = ResutMenuIndex.Sortie;

                if ((int)ResutMenuIndex.Total <= (int)value)
                    value = ResutMenuIndex.Retreat;

                if (selectResultMenuIndex != value)
                    Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);

                selectResultMenuIndex = value;
            }
        }

        public int SelectedWeapon1;
        public int SelectedWeapon2;

    }
    #endregion

    #region Steam
    IEnumerator ScoreUpLoad(int totalHighScore, int highScore) {
        SingletonMonoBehaviour<SteamRankingsManager>.Instance.FindLeaderboard(ModelObject.ViewModelReference.Difficulty + "_Stage" + ModelObject.ViewModelReference.MissionNo, RecordType.Mission);
        SingletonMonoBehaviour<SteamRankingsManager>.Instance.FindLeaderboard(ModelObject.ViewModelReference.Difficulty + "_Total", RecordType.Total);

        yield return new WaitForSeconds(0.1f);
        SingletonMonoBehaviour<SteamRankingsManager>.Instance.SetScore(SingletonMonoBehaviour<SteamRankingsManager>.Instance.total_Leaderboardtal, totalHighScore);

        SingletonMonoBehaviour<SteamRankingsManager>.Instance.SetScore(SingletonMonoBehaviour<SteamRankingsManager>.Instance.mission_Leaderboard, highScore);

        yield return new WaitForSeconds(0.5f);
        Debug.Log(SingletonMonoBehaviour<SteamRankingsManager>.Instance.IsScoreChangedFlag);
        if (SingletonMonoBehaviour<SteamRankingsManager>.Instance.IsScoreChangedFlag)
            HighScoreImage.enabled = true;
        else
            HighScoreImage.enabled = false;
    }
    #endregion

    void GoOperationsHeadquartersMenu()
    {
        ModelObject.SetMenuMode(OperationsHeadquartersMenu.TopMenu);
        Close();
    }

    private bool IsFadeEnd()
    {

        if (null != GameObject.Find("CameraFade"))
            return false;
        else
            return true;
    }
    
    #endregion
}
