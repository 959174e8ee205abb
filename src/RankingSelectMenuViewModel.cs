/*
 * Drives the ranking search menu as a three-step flow: choose a difficulty, choose a search type,
 * then start the search. OnNotify turns menu input events into changes of ViewReference (the mode
 * and two wrapping cursor indices) and re-broadcasts OnPropertyViewModelReferenceData so cursor
 * and text views can redraw from it. Open fills ViewReference with localized texts, the mission
 * list and the selectable difficulties. Confirming on the last step copies the chosen difficulty
 * and search type into ModelObject.ViewModelReference, asks for the ranking window and closes.
 * Window visibility is driven through the Animator's IsOpen bool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RankingSelectMenuViewModel : ViewModelBase
{
    private SelectedMission selectedMission;
    /// <summary>
    /// The getter never returns null: a null field, including one assigned through the setter, is
    /// replaced by a fresh SelectedMission on the next read.
    /// </summary>
    public SelectedMission SelectedMission
    {
        get
        {
            if (null == selectedMission)
            {
                selectedMission = new SelectedMission();
            }
            return selectedMission;
        }
        set
        {
            selectedMission = value;
        }
    }

    public bool IsEnterAnimeEnd
    {
        get;
        internal set;
    }

    /// <summary>
    /// Showing or hiding sets the Animator's IsOpen bool, so the window's open and close are played
    /// by the animator rather than by toggling the object.
    /// </summary>
    protected override bool IsView
    {
        get { return isView; }
        set
        {
            WindowAnimator.SetBool("IsOpen", value);
            isView = value;
        }
    }

    Animator windowAnimator;

    /// <summary>
    /// Fetched once from this GameObject and cached; without an Animator there, the IsView setter
    /// throws.
    /// </summary>
    private Animator WindowAnimator
    {
        get
        {
            if ( null == windowAnimator )
            {
                windowAnimator = GetComponent<Animator>();
            }
            return windowAnimator;
        }
    }

    private ViewReferenceData viewReferenceData;
    /// <summary>
    /// Created lazily with this view model as Parent, which the cursor index setters need in order
    /// to send OnEventMoveCursor.
    /// </summary>
    public ViewReferenceData ViewReference
    {
        get
        {
            if (viewReferenceData == null)
            {
                viewReferenceData = new ViewReferenceData(this);
            }
            return viewReferenceData;
        }
    }

    /// <summary>
    /// Clamps index into the mission list before copying that mission's title, description and
    /// stage: with four missions, -3 becomes 0 and 7 becomes 3. An empty list leaves index at -1,
    /// so the list access throws. InitMedal runs last because it reads the Stage just copied.
    /// </summary>
    private void SetMissionInfomationViewList(int index)
    {
        if( index < 0 )
        {
            index = 0;
        }

        if ( ViewReference.MissionInfomationList.Count <= index )
        {
            index = ViewReference.MissionInfomationList.Count - 1;
        }

        // Viewの構造作成
        ViewReference.MissionTitle = ViewReference.MissionInfomationList[index].MissionTitle;
        ViewReference.MissionDescription = ViewReference.MissionInfomationList[index].MissionDescription;
        ViewReference.Stage = ViewReference.MissionInfomationList[index].Stage;
        InitMedal();
    }

    /// <summary>
    /// Steps in the order Enter moves through them; the cursor views compare their int values
    /// (SearchTypeSelect is 1), so the order matters.
    /// </summary>
    public enum SearchMenuMode
    {
        DifficultySelect,
        SearchTypeSelect,
        SearchStart,
    }

    public class ViewReferenceData
    {
        private RankingSelectMenuViewModel Parent;

        public int Id;
        public int Stage;
        public string RankingSearchTypeTitle;
        public string DifficultyTitle;
        public string WarningTitle;
        public string SearchStart;

        /// <summary>
        /// Holds only the difficulties the player may pick, filled by InitializeDifficultyText; its
        /// Count also bounds SelectDifficultyMenuIndex.
        /// </summary>
        public Dictionary<Difficulties ,string> difficultyText;
        public Dictionary<Difficulties ,string> DifficultyText {
            get {
                if (null == difficultyText)
                {
                    difficultyText = new Dictionary<Difficulties, string>();
                }
                return difficultyText;
            } 
        }

        /// <summary>
        /// One localized label per SearchType, indexed by the enum's int value and filled in
        /// InitializeViewReference.
        /// </summary>
        public string[] SearchTypeText =  new string[ System.Enum.GetValues( typeof( SearchType ) ).Length  ] ;
        /// <summary>
        /// Clear flags for the current Stage, indexed by each difficulty's int value and filled by
        /// InitMedal.
        /// </summary>
        public bool[] IsClearDifficulty = new bool[System.Enum.GetValues(typeof( Difficulties  )).Length];

        public string MissionTitle;
        public string MissionDescription;
        public string ImageID;

        private SearchMenuMode menuMode;
        public SearchMenuMode MenuMode {
            get { return menuMode; }
            set { menuMode = value; }
        }

        public bool IsMissionStartReady;

        public List<MissonInfomation> missionInfomationList;
        public List<MissonInfomation> MissionInfomationList {
            get {
                if ( null == missionInfomationList )
                {
                    missionInfomationList = new List<MissonInfomation>();
                }
                return missionInfomationList;
            }
        }
        public bool IsEnter { get; internal set; }

        public bool IsOpen { get;internal set; }

        /// <summary>
        /// First and Last are aliases of Top100 and FrendsRanking that mark the ends of the range.
        /// </summary>
        public enum SearchType
        {
            First = 0,
            Top100 = First,
            MyRanking = 1,
            FrendsRanking = 2,
            Last = FrendsRanking,
        }
        private SearchType selectedTypeMenuIndex;
        /// <summary>
        /// Wraps instead of clamping: decrementing Top100 gives -1, which becomes FrendsRanking,
        /// and incrementing FrendsRanking gives 3, which becomes Top100. OnEventMoveCursor is sent
        /// only when the stored value actually changes.
        /// </summary>
        public SearchType SelectedSearchTypeMenuIndex {
            get { return selectedTypeMenuIndex; }
            set {
                if ( value < 0 ) {
                    value = SearchType.FrendsRanking;
                }
                if ( SearchType.FrendsRanking < value ) {
                    value = SearchType.Top100;
                }

                if ( selectedTypeMenuIndex != value )
                {
                    Parent.Subject.Notify( MenuEvent.OnEventMoveCursor, 0 );
                }
                selectedTypeMenuIndex = value;

            }
        }

        private Difficulties selectDifficultyMenuIndex;
        /// <summary>
        /// Wraps over the DifficultyText entries: with Easy, Normal and Hard listed the count is 3,
        /// so an increment reaching 3 becomes Easy and a value below zero becomes 2. A move
        /// notification is sent only on a real change, and DifficultyText must be filled before
        /// this is used.
        /// </summary>
        public Difficulties SelectDifficultyMenuIndex {
            get { return selectDifficultyMenuIndex; }
            set {
                if ( value < 0 ) {
                    value = ( Difficulties) ( DifficultyText.Count - 1 );
                }
                if (  DifficultyText.Count <= ( int )value ) {
                    value = Difficulties.Easy;
                }

                if ( selectDifficultyMenuIndex != value)
                {
                    Parent.Subject.Notify( MenuEvent.OnEventMoveCursor, 0 );
                }
                selectDifficultyMenuIndex = value;
            }
        }

        /// <summary>
        /// Kept private so instances are built through the constructor that takes the parent view
        /// model.
        /// </summary>
        private ViewReferenceData()
        {
        }

        public ViewReferenceData( RankingSelectMenuViewModel parent)
        {
            this.Parent = parent;
        }

    }

    /// <summary>
    /// Input events are ignored unless the menu is both active and accepting input, which Open sets
    /// and Close clears.
    /// </summary>
    public override void OnNotify( MenuEvent eventType, object data )
    {
        switch ( eventType )
        {
            case MenuEvent.OnEventRankingSelectOpen:
                {
                    // Open runs first so ViewReference is rebuilt before an optional
                    // SearchMenuMode in data picks the starting step; any other data keeps the
                    // previous mode.
                    Open();
                    if ( data is SearchMenuMode )
                    {
                        ViewReference.MenuMode = ( SearchMenuMode )data;
                    }
                    Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                }
                break;

            case MenuEvent.OnEventRankingSelectClose:
                {
                    Close();
                }
                break;

            case MenuEvent.OnInputDownUp:
            case MenuEvent.OnInputTriggerUp:

                if ( IsActive && IsInput )
                {
                    // Moves the cursor of the current step only; in SearchStart mode nothing
                    // changes and no refresh is sent.
                    switch ( ViewReference.MenuMode)
                    {
                        case SearchMenuMode.DifficultySelect:
                            {
                                ViewReference.SelectDifficultyMenuIndex--;
                                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                            }
                            break;
                        case SearchMenuMode.SearchTypeSelect:
                            {
                                ViewReference.SelectedSearchTypeMenuIndex--;
                                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                            }
                            break;
                    }


                }

                break;

            case MenuEvent.OnInputDownDown:
            case MenuEvent.OnInputTriggerDown:

                if ( IsActive && IsInput )
                {
                    switch ( ViewReference.MenuMode ) {
                        case SearchMenuMode.DifficultySelect:
                            {
                                ViewReference.SelectDifficultyMenuIndex++;
                                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                            }
                            break;
                        case SearchMenuMode.SearchTypeSelect:
                            {
                                // Moving down in search-type selection also refreshes the clear
                                // flags through InitMedal; moving up does not.
                                ViewReference.SelectedSearchTypeMenuIndex++;
                                InitMedal();
                                Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                            }
                            break;
                    }
                }
                break;

            case MenuEvent.OnInputDownEnter:

                if (IsActive && IsInput)
                {
                    // Enter advances one step. On SearchStart the chosen difficulty and search
                    // type are written to the model before the ranking window is asked to open,
                    // and this menu then closes.
                    switch (ViewReference.MenuMode)
                    {
                        case SearchMenuMode.DifficultySelect:
                            {
                                ViewReference.MenuMode = SearchMenuMode.SearchTypeSelect;
                                Subject.Notify ( MenuEvent.OnEventEnter, 0 );
                            }
                            break;
                        case SearchMenuMode.SearchTypeSelect:
                            {
                                ViewReference.MenuMode = SearchMenuMode.SearchStart;
                                Subject.Notify ( MenuEvent.OnEventEnter, 0 );
                            }
                            break;
                        case SearchMenuMode.SearchStart:
                            {
                                ModelObject.ViewModelReference.SearchDifficulty = ViewReference.SelectDifficultyMenuIndex;
                                ModelObject.ViewModelReference.SearchType = ViewReference.SelectedSearchTypeMenuIndex;
                                Debug.Log( "SearchMission:" + ModelObject.ViewModelReference.SearchMissionNo.ToString());
                                Debug.Log( "SearchDifficulty:" + ModelObject.ViewModelReference.SearchDifficulty.ToString());
                                Debug.Log( "SearchType:" + ModelObject.ViewModelReference.SearchType.ToString());
                                Subject.Notify( MenuEvent.OnEventRankingWindowMenuOpen, 0 );
                               
                                Subject.Notify(MenuEvent.OnEventEnter, 0);
                                Close();
                             }
                            break;
                    }
                    // Sent for every mode, including after Close on the last step.
                    Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                }
                break;

            case MenuEvent.OnInputDownCancel:

                if ( IsActive && IsInput )
                {
                    // Cancel steps back one mode; cancelling from difficulty selection hands
                    // control back to the mission select menu and closes this one.
                    switch ( ViewReference.MenuMode )
                    {
                        case SearchMenuMode.DifficultySelect:
                            {
                                Subject.Notify( MenuEvent.OnEventRankingMissionSelectMenuActive, 0 );
                                Subject.Notify(MenuEvent.OnEventCancel, 0);
                                Close();
                            }
                            break;
                        case SearchMenuMode.SearchTypeSelect:
                            {
                                ViewReference.MenuMode = SearchMenuMode.DifficultySelect;
                                Subject.Notify(MenuEvent.OnEventCancel, 0);
                            }
                            break;
                        case SearchMenuMode.SearchStart:
                            {
                                ViewReference.MenuMode = SearchMenuMode.SearchTypeSelect;
                                Subject.Notify(MenuEvent.OnEventCancel, 0);
                            }
                            break;
                    }
                    Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds the mission list from ModelObject.MissionInformationMaster, resolving title and
    /// description text IDs through GetText; clearing first keeps repeated opens from duplicating
    /// entries.
    /// </summary>
    private void InitializeMissionInfomationList()
    {
        ViewReference.MissionInfomationList.Clear();
        foreach ( var master in ModelObject.MissionInformationMaster ) {
            MissonInfomation table = new MissonInfomation ();
    
            table.Id = master.ID;
            table.Stage = master.Stage;

            table.MissionTitle = GetText (master.TitleTextID);
            table.MissionDescription = GetText (master.DescriptionTextID);

            table.ImageID = master.StageImageID;
            ViewReference.MissionInfomationList.Add ( table );
        }

    }
    /// <summary>
    /// Easy, Normal and Hard are always listed; each higher difficulty is listed only when SaveData
    /// reports the difficulty one below it as cleared, found by subtracting one from the enum
    /// value. Clearing first matters because Dictionary.Add throws on a duplicate key when the menu
    /// is reopened.
    /// </summary>
    private void InitializeDifficultyText()
    {
        ViewReference.DifficultyText.Clear();
        var values = System.Enum.GetValues(typeof(Difficulties));

        foreach ( Difficulties value in values )
        {
            switch (value)
            {
                case Difficulties.Easy:
                case Difficulties.Normal:
                case Difficulties.Hard:
                    ViewReference.DifficultyText.Add(value, GetText("Common/Difficulty/" + value.ToString()));
                    break;
                case Difficulties.Hardest:
                case Difficulties.Inferno:
                case Difficulties.Hell:
                    //難易度がクリアしているか調べる
                    if (Singleton<SaveData>.Instance.IsMissionCleared(value - 1, 6))
                    {
                        ViewReference.DifficultyText.Add(value, GetText("Common/Difficulty/" + value.ToString()));
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Fills IsClearDifficulty for each index from 0 up to its length, asking SaveData about the
    /// current ViewReference.Stage.
    /// </summary>
    private void InitMedal()
    {
        for (int difficulty = 0; difficulty < ViewReference.IsClearDifficulty.Length; difficulty++)
        {
            ViewReference.IsClearDifficulty[difficulty] =
                            Singleton<SaveData>.Instance.IsMissionCleared((Difficulties)difficulty, ViewReference.Stage);
        }
        Debug.Log("Stage:"+ ViewReference.Stage.ToString() + " Diff:");
    }

    /// <summary>
    /// Starts hidden and inactive, which also sets the Animator's IsOpen to false.
    /// </summary>
    protected override void Initialize()
    {
        if ( !IsInitialize )
        {

        }
        IsActive = false;
        IsView = false;
    }

    /// <summary>
    /// Enables input and shows the window before rebuilding ViewReference, then announces
    /// OnEventMissionSelectMenuOpen.
    /// </summary>
    protected override void Open()
    {
        IsActive = true;
        IsView = true;
        IsInput = true;
        ViewReference.IsOpen = true;
        InitializeViewReference();
        Subject.Notify( MenuEvent.OnEventMissionSelectMenuOpen, 0 );
    }
    /// <summary>
    /// Clearing IsInput and IsActive makes OnNotify ignore further input until the next Open.
    /// </summary>
    protected override void Close()
    {
        IsView = false;
        IsActive = false;
        IsInput = false;
        ViewReference.IsOpen = false;
        Subject.Notify( MenuEvent.OnPropertyMissionViewReferenceData, 0 );
    }

    /// <summary>
    /// Loads localized titles and search-type labels, resets IsMissionStartReady, and rebuilds the
    /// mission list and the selectable difficulties before announcing the mission data change.
    /// </summary>
    private void InitializeViewReference()
    {
        ViewReference.RankingSearchTypeTitle = GetText("Ranking/RankingSearchTypeTitle");
        ViewReference.DifficultyTitle = GetText("Ranking/DifficultyTitle");

        ViewReference.SearchStart = GetText("Ranking/SearchStart");

        //ランキングタイプ
        ViewReference.SearchTypeText[(int)RankingSelectMenuViewModel.ViewReferenceData.SearchType.Top100] = GetText("Ranking/SearchType/Top100");
        ViewReference.SearchTypeText[(int)RankingSelectMenuViewModel.ViewReferenceData.SearchType.MyRanking] = GetText("Ranking/SearchType/MyRanking");
        ViewReference.SearchTypeText[(int)RankingSelectMenuViewModel.ViewReferenceData.SearchType.FrendsRanking] = GetText("Ranking/SearchType/FrendsRanking");


        ViewReference.IsMissionStartReady = false;

        InitializeMissionInfomationList();
        InitializeDifficultyText();
        Subject.Notify( MenuEvent.OnPropertyMissionViewReferenceData, 0 );
    }

    /// <summary>
    /// The override has an empty body, so the base Start does not run for this view model.
    /// </summary>
    protected override void Start()
    {
    }

    protected override void Update()
    {
        base.Update();
    }
}
