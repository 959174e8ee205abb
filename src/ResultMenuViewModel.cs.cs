/*
 * Runs the result menu shown after a mission. It opens and closes the window through an Animator
 * bool and fills a ViewReferenceData with the next mission's title, description and image, the
 * four menu labels and the selected weapons. It then sends OnPropertyViewModelReferenceData so
 * views redraw from it. Up and down inputs move a wrapping cursor. Enter acts on the selected
 * item: continue to the next mission by writing the mission number and weapons back to the model
 * and loading mission data, or switch the headquarters menu to weapon select, game setting or the
 * top menu. Inputs are handled only while IsActive and IsInput are both true; Open sets them and
 * Close clears them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


//リザルト画面メニュー画像
public class ResultMenuViewModel : ViewModelBase
{

    #region VariablesDeclaration //variables declaration-section-begin
    //アニメーターコンポーネント
    Animator windowAnimator = null;
    //文章リスト
    List<MissonInfomation> missionInfomationList = null;
    //ビューリファレンスデータ
    private ViewReferenceData viewReferenceData = null;
    #endregion //variables declaration-section-end



    #region ViewBaseOverride //view-base-override-begin

    /// <summary>
    /// Visibility is driven through the Animator's "IsOpen" bool, so showing or hiding plays the
    /// window's open or close animation rather than toggling the object.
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

    #endregion //view-base-override-end



    #region Property //property-section-begin

    /// <summary>
    /// The Animator is looked up on first use and cached, so IsView can be set before any explicit
    /// setup.
    /// </summary>
    private Animator WindowAnimator
    {
        get
        {
            if (null == windowAnimator)
            {
                windowAnimator = GetComponent<Animator>();
            }
            return windowAnimator;
        }
    }

    #endregion //property-section-end


    #region MonoBehaviour //mono-behaviour-begin

    #endregion //mono-behaviour-end



    #region Override //override-begin

    /// <summary>
    /// Single entry point for menu events. Cursor and Enter inputs are ignored unless the menu is
    /// both active and accepting input, so events sent while closed do nothing.
    /// </summary>
    public override void OnNotify(MenuEvent eventType, object data)
    {
        switch (eventType)
        {
            //オープン画面イベント
            case MenuEvent.OnEventResultMenuOpen:
                {
                    Open();
                    // After opening, views are told to redraw from the freshly filled
                    // ViewReference.
                    Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                }
                break;

            //クローズ画面イベント
            case MenuEvent.OnEventResultMenuClose:
                {
                    Close();
                }
                break;

            //アクティブイベント
            case MenuEvent.OnEventResultMenuActive:
                {
                }
                break;

            //ノーアクティブイベント
            case MenuEvent.OnEventResultMenuNoActive:
                {
                }
                break;

            //上入力
            case MenuEvent.OnInputDownUp:
            // Both the press event and the trigger event for "up" move the cursor one step up.
            case MenuEvent.OnInputTriggerUp:
                {
                    if (IsActive && IsInput)
                    {
                        // The setter wraps, so Sortie minus one becomes Retreat; it raises the
                        // cursor-move event only when the index actually changes.
                        ViewReference.SelectResultMenuIndex--;
                        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                    }
                }
                break;

            //下入力
            case MenuEvent.OnInputDownDown:
            case MenuEvent.OnInputTriggerDown:
                {
                    if (IsActive && IsInput)
                    {
                        // Likewise Retreat plus one becomes Total, which the setter turns back
                        // into Sortie.
                        ViewReference.SelectResultMenuIndex++;
                        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
                    }
                }
                break;

            //エンター入力
            case MenuEvent.OnInputDownEnter:
                {
                    if (IsActive && IsInput)
                    {
                        switch (ViewReference.SelectResultMenuIndex)
                        {
                            //続けてミッション
                            case ViewReferenceData.ResutMenuIndex.Sortie:
                                {
                                    //ステージを変更して現在値へ
                                    ModelObject.ViewModelReference.StartMissionNo = ModelObject.ViewModelReference.StartMissionNo;
                                    // The next mission number comes from NextMissionNo, clamped to
                                    // the mission list; for example, continuing from the last of
                                    // six missions reloads mission six.
                                    ModelObject.ViewModelReference.MissionNo = NextMissionNo;
                                    // The weapons were copied from the model into ViewReference
                                    // when the menu was filled, and are written back here so the
                                    // next sortie keeps them.
                                    ModelObject.ViewModelReference.SelectedWeapon1 = ViewReference.SelectedWeapon1;
                                    ModelObject.ViewModelReference.SelectedWeapon2 = ViewReference.SelectedWeapon2;
                                    ModelObject.ViewModelReference.Difficulty = ModelObject.ViewModelReference.Difficulty;
                                    // The period is reset to the beginning so the next mission
                                    // starts from its opening stage rather than the finished
                                    // state.
                                    ModelObject.ViewModelReference.Period = Periods.begining;

                                    // The menu closes before the model loads the new mission data,
                                    // and OnEventEnter is sent last.
                                    Close();
                                    ModelObject.SetMissionData();

                                    Subject.Notify(MenuEvent.OnEventEnter, 0);
                                }
                                break;

                            //武器選択
                            case ViewReferenceData.ResutMenuIndex.WeaponSelect:
                                {
                                    // Weapon select and game setting switch the headquarters menu
                                    // mode first, then send Enter and close. Retreat does the same
                                    // three steps with the mode change last.
                                    ModelObject.SetMenuMode(OperationsHeadquartersMenu.WeponSelect);
                                    Subject.Notify(MenuEvent.OnEventEnter, 0);

                                    Close();
                                }
                                break;

                            //ゲーム設定
                            case ViewReferenceData.ResutMenuIndex.GameSetting:
                                {
                                    ModelObject.SetMenuMode(OperationsHeadquartersMenu.GameSetting);

                                    Subject.Notify(MenuEvent.OnEventEnter, 0);

                                    Close();
                                }
                                break;

                            //進軍中止
                            case ViewReferenceData.ResutMenuIndex.Retreat:
                                {
                                    Subject.Notify(MenuEvent.OnEventEnter, 0);
                                    Close();

                                    ModelObject.SetMenuMode(OperationsHeadquartersMenu.TopMenu);
                                }
                                break;
                        }
                    }
                }
                break;

            //キャンセル入力
            case MenuEvent.OnInputDownCancel:
                {
                    if (IsActive && IsInput)
                    {
                    }
                }
                break;

            case MenuEvent.OnInputTriggerLeft:
                {
                }
                break;

            case MenuEvent.OnInputTriggerRight:
                {
                }
                break;

            //ビューモデル参照データの通知
            case MenuEvent.OnPropertyModelReferenceData:
                {
                    // When the model's reference data changes, all displayed strings and selected
                    // weapons are rebuilt from it.
                    InitializeViewReference();
                }
                break;
        }
    }

    /// <summary>
    /// The flags are set before the view data is filled, so the closing notification inside
    /// InitializeViewReference reaches an already visible, input-ready menu.
    /// </summary>
    protected override void Open()
    {
        IsActive = true;
        IsView = true;
        IsInput = true;

        InitializeViewReference();
    }

    protected override void Close()
    {
        IsActive = false;
        IsView = false;
        IsInput = false;
    }

    /// <summary>
    /// Starts hidden and inactive. Setting IsView false also sets the Animator's "IsOpen" to false.
    /// </summary>
    protected override void Initialize()
    {
        IsActive = false;
        IsView = false;
        IsInput = false;
    }

    #endregion //override-end



    #region PropertyModelReferenceData //property-model-reference-data-begin

    /// <summary>
    /// Created lazily and filled from the model's mission master on first access. The field is
    /// assigned before the fill call, so the fill's own use of this property does not recurse.
    /// </summary>
    public List<MissonInfomation> MissionInfomationList
    {
        get
        {
            if (null == missionInfomationList)
            {
                missionInfomationList = new List<MissonInfomation>(0);
                InitializeMissionInfomationList();
            }

            return missionInfomationList;
        }
    }

    /// <summary>
    /// Clears and rebuilds one entry per master record, in master order, with title and description
    /// resolved to localized text.
    /// </summary>
    private void InitializeMissionInfomationList()
    {
        MissionInfomationList.Clear();


        foreach (MissionInformationMasterRecord record in ModelObject.MissionInformationMaster)
        {
            MissonInfomation missionInfomation = new MissonInfomation();

            missionInfomation.Id = record.ID;
            missionInfomation.Stage = record.Stage;
            missionInfomation.MissionTitle = GetText(record.TitleTextID);
            missionInfomation.MissionDescription = GetText(record.DescriptionTextID);
            missionInfomation.ImageID = record.StageImageID;

            MissionInfomationList.Add(missionInfomation);
        }
    }

    /// <summary>
    /// 次のミッションNo
    /// </summary>
    private int NextMissionNo
    {
        get
        {
            // Mission numbers are 1-based here. The model's MissionNo plus one is clamped to
            // between 1 and the mission count: MissionNo 0 gives 1, MissionNo 3 with six missions
            // gives 4, and MissionNo 6 gives 7, which is clamped to 6.
            int wMissionNo = ModelObject.ViewModelReference.MissionNo + 1;

            if (wMissionNo < 1)
            {
                wMissionNo = 1;
            }

            // When the candidate equals the count, this assignment leaves it unchanged; only
            // larger values are pulled down.
            if (MissionInfomationList.Count <= wMissionNo)
            {
                wMissionNo = MissionInfomationList.Count;
            }

            return wMissionNo;
        }
    }

    /// <summary>
    /// ビューリファレンスデータの初期化
    /// </summary>
    private void InitializeViewReference()
    {
        ViewReference.NextMissionTitle = GetText("ResultMenu/NextMission");
        // The master list is 0-based, so the 1-based next mission number is reduced by one to
        // index it.
        ViewReference.MissionTitle = GetText(ModelObject.MissionInformationMaster[NextMissionNo - 1].TitleTextID);
        // Line breaks in the description are replaced by a space when the text language is
        // English, and are removed with no separator otherwise.
        ViewReference.DescriptionText = GetText(ModelObject.MissionInformationMaster[NextMissionNo - 1].DescriptionTextID).Replace("\n", Singleton<SaveData>.Instance.TextLanguage == Languages.English ? " " : string.Empty);
        ViewReference.ImageID = ModelObject.MissionInformationMaster[NextMissionNo - 1].StageImageID;
        // The mission list is rebuilt on every refresh, so language or master changes are picked
        // up.
        InitializeMissionInfomationList();

        // The four labels are stored in ResutMenuIndex order, so each slot matches the cursor
        // value that selects it.
        ViewReference.ResultMenu[0] = GetText("ResultMenu/Sortie");
        ViewReference.ResultMenu[1] = GetText("ResultMenu/WeaponSelect");
        ViewReference.ResultMenu[2] = GetText("ResultMenu/GameSetting");
        ViewReference.ResultMenu[3] = GetText("ResultMenu/Retreat");

        // The model's current weapons are copied in here, and Sortie later copies them back to the
        // model.
        ViewReference.SelectedWeapon1 = ModelObject.ViewModelReference.SelectedWeapon1;
        ViewReference.SelectedWeapon2 = ModelObject.ViewModelReference.SelectedWeapon2;

        // Tells bound views that every ViewReference field has been refreshed.
        Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
    }

    /// <summary>
    /// Created lazily with this view model as parent, so the cursor setter can raise events through
    /// the parent's Subject.
    /// </summary>
    public ViewReferenceData ViewReference
    {
        get
        {
            if (null == viewReferenceData)
            {
                viewReferenceData = new ViewReferenceData(this);
            }
            return viewReferenceData;
        }
    }

    #region ViewReferenceData //view-reference-data-begin
    /// <summary>
    /// Holds the values the result menu's views read: next-mission text and image, menu labels, the
    /// cursor position and the selected weapons.
    /// </summary>
    public class ViewReferenceData
    {
        /// <summary>
        /// The parameterless constructor is hidden so every instance has a parent; the
        /// SelectResultMenuIndex setter dereferences Parent.
        /// </summary>
        private ViewReferenceData() { }

        public ViewReferenceData(ResultMenuViewModel parent)
        {
            Parent = parent;
        }
        private ResultMenuViewModel Parent = null;

        public string NextMissionTitle;
        public string MissionTitle;
        public string DescriptionText;
        public string ImageID;

        private ResutMenuIndex selectResultMenuIndex;


        #region Prototype //prototype-declaration-begin
        #region // プロトタイプ宣言
        /// <summary>
        /// リザルトメニューインデックス
        /// </summary>
        public enum ResutMenuIndex
        {
            /// <summary> 続けてミッション　</summary>
            Sortie,
            /// <summary> 武器選択　</summary>
            WeaponSelect,
            /// <summary> ゲーム設定　</summary>
            GameSetting,
            /// <summary> 進軍中止　</summary>
            Retreat,
            /// <summary>
            /// Total is a count, not a selectable item. It sizes ResultMenu and is wrapped back to
            /// Sortie by the setter.
            /// </summary>
            Total,
        };
        #endregion //prototype-declaration-end
        #endregion

        /// <summary>
        /// Keeps the cursor within Sortie through Retreat by wrapping at both ends. The cursor-move
        /// event fires only on a real change, so a repeated set of the same value is silent.
        /// </summary>
        public ResutMenuIndex SelectResultMenuIndex
        {
            get { return selectResultMenuIndex; }
            set
            {
                if (value < ResutMenuIndex.Sortie)
                {
                    value = ViewReferenceData.ResutMenuIndex.Retreat;
                }

                if (ViewReferenceData.ResutMenuIndex.Retreat < value)
                {
                    value = ViewReferenceData.ResutMenuIndex.Sortie;
                }

                if (selectResultMenuIndex != value)
                {
                    Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
                }

                selectResultMenuIndex = value;
            }
        }


        /// <summary>
        /// One label per menu item; Total makes this four slots.
        /// </summary>
        public string[] ResultMenu = new string[(int)ViewReferenceData.ResutMenuIndex.Total];
        public int SelectedWeapon1;
        public int SelectedWeapon2;
    }

    #endregion //view-reference-data-end

    #endregion //property-value-data-end

}
