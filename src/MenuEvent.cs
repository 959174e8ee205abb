/// <summary>
/// メニューイベント.
/// </summary>
public enum MenuEvent
{
	/// <summary>
	/// Zero lies outside every block, so a default-initialized MenuEvent matches no menu, button,
	/// input, property or event.
	/// </summary>
	TargetInvalidFirst = 0, //!< 未対応イベント.
    
	MenuFirst = 1,	///< メニュー処理開始.
    /// <summary>
    /// Shares value 1 with MenuFirst, so the marker and this member compare equal and an Enum name
    /// lookup for 1 may return either name; the Logo members follow as 2 to 5.
    /// </summary>
    NoEvent = 1,		///< 何も行わない.
	LogoInitialize,		///< ロゴの初期化.
	LogoActive,			///< ロゴがアクティブ状態に移行.
	LogoInactive,		///< ロゴが非アクティブ状態に移行.
	LogoOnDestroy,		///< ロゴの削除.
	MenuLast,	///< メニュー処理終了.
	/// <summary>
	/// Each Total is Last minus First, counting the members from First up to but not including
	/// Last: here 6 - 1 = 5, NoEvent through LogoOnDestroy.
	/// </summary>
	MenuTotal = (MenuLast - MenuFirst),

	/// <summary>
	/// Each block restarts at an explicit base, so adding members to one block shifts only that
	/// block's values; a value v belongs to a block when First &lt;= v &lt; Last.
	/// </summary>
	OnButtonFirst = 1000,	///< ボタン処理開始.
	OnStartButton = 1000,	///< スタートボタン.
	OnCloseButton,			///< クローズボタン.
	OnSortieButton,				///< 出撃ボタン.
	OnSelectWeaponButton,		///< 装備選択ボタン.
	OnRankingButton,			///< ランキングボタン.
	OnOptionButton,			///< オプション画面ボタン.
	OnSystemOptionButton,		///< システムオプション画面ボタン.
	OnTitleButton,			///< タイトルボタン.
	OnButtonLast,	///< ボタン処理終了.
	/// <summary>
	/// Eight buttons run from 1000 to 1007, so OnButtonLast is 1008 and the total is 8.
	/// </summary>
	OnButtonTotal = (OnButtonLast - OnButtonFirst),

	OnInputFirst = 4000,		///< 入力処理開始.
	/// <summary>
	/// Four groups of seven follow from 4000: plain, Down, Up and Trigger, each ordered Up, Down,
	/// Left, Right, Pause, Enter, Cancel, so a member is 4000 + 7 × group + key; for example
	/// OnInputUpEnter is 4000 + 7 × 2 + 5 = 4019.
	/// </summary>
	OnInputUp = 4000,			///< 任意のボタンが押されていない.
	OnInputDown,				///< カーソルを下へ移動.
	OnInputLeft,				///< カーソルを左へ移動.
	OnInputRight,				///< カーソルを右へ移動.
	OnInputPause,			///< ポーズボタン.
	OnInputEnter,			///< 決定ボタン.
	OnInputCancel,			///< キャンセルボタン.
	/// <summary>
	/// Down group, 4007 to 4013.
	/// </summary>
	OnInputDownUp,			///< 押し始め状態に.
	OnInputDownDown,			///< 任意のボタンが押された.
	OnInputDownLeft,			///< カーソルを左へ移動.
	OnInputDownRight,		///< カーソルを右へ移動.
	OnInputDownPause,		///< ポーズボタン.
	OnInputDownEnter,		///< 決定ボタン.
	OnInputDownCancel,		///< キャンセルボタン.
	/// <summary>
	/// Up group, 4014 to 4020.
	/// </summary>
	OnInputUpUp,				///< 押し終わり状態に.
	OnInputUpDown,			///< カーソルを下へ移動.
	OnInputUpLeft,			///< カーソルを左へ移動.
	OnInputUpRight,			///< カーソルを右へ移動.
	OnInputUpPause,			///< ポーズボタン.
	OnInputUpEnter,			///< 決定ボタン.
	OnInputUpCancel,			///< キャンセルボタン.
	/// <summary>
	/// Trigger group, 4021 to 4027.
	/// </summary>
	OnInputTriggerUp,		///< 任意のボタンが押されていない.
	OnInputTriggerDown,		///< 任意のボタンが押されていない.
	OnInputTriggerLeft,		///< 任意のボタンが押されていない.
	OnInputTriggerRight,		///< 任意のボタンが押されていない.
	OnInputTriggerPause,		///< ポーズボタン.
	OnInputTriggerEnter,		///< 決定ボタン.
	OnInputTriggerCancel,		///< キャンセルボタン.
	OnInputLast,				///< 入力処理終了.
	/// <summary>
	/// OnInputLast is 4028, giving 28 members.
	/// </summary>
	OnInputTotal = (OnInputLast - OnInputFirst),

	/// <summary>
	/// Numbered from 18000 though declared before the event block at 8000; because each block sets
	/// its own base, declaration order does not affect the values.
	/// </summary>
	OnPropertyFirst = 18000,	///< プロパティ開始.
	/// <summary>
	/// Starts at 18000, so OnPropertyFirst and this member share a value, as First markers do in
	/// the other blocks.
	/// </summary>
	OnPropertyOperationsHeadquartersMenuPanelInitialize = 18000,
    OnPropertyOperationsHeadquartersMenuPanel,
    OnPropertyOperationsHeadquartersMenuPanelList,
    OnPropertyOperationsHeadquartersMenuSelectMenuItemIndex,
    OnPropertyWeaponListInitialize,
    OnPropertyWeaponList,
    OnPropertyWeaponListSelectedItem,
    OnPropertyEquipmentWeaponListSelectedItem,
    OnPropertyMissionIndex,
    OnPropertyMissionMedal,
    OnPropertyMissionInfomationList,
    OnPropertyMissionViewReferenceData,
	OnPropertySelectedMission,
    OnPropertySelectedInformation,
    OnPropertyViewModelReferenceData,
    OnPropertyModelReferenceData,
    OnPropertyLast,	///< プロパティ終了.
	/// <summary>
	/// Sixteen properties occupy 18000 to 18015, with OnPropertyLast at 18016.
	/// </summary>
	OnPropertyTotal = (OnPropertyLast - OnPropertyFirst),
	
	/// <summary>
	/// Members count up by one from 8000 in declaration order, so inserting one shifts the value of
	/// every later event by one.
	/// </summary>
	OnEventFirst = 8000,	///< イベント開始.
    OnEventOperationsHeadquartersMenuOpen = 8000,
    OnEventOperationsHeadquartersMenuEnter,
    OnEventOperationsHeadquartersMenuClose,
    OnEventOperationsHeadquartersMenuRetrunQuest,
    OnEventMessageWindowOpen,
    OnEventMessageWindowClose,
    OnEventEquipmentWindowOpen,
    OnEventEquipmentWindowActive,
    OnEventEquipmentWindowNoActive,
    OnEventEquipmentWindowClose,
    OnEventEquipmentWindowEnter,
    OnEventEquipmentWindowCancel,
	OnEventMissionSelectMenuOpen,
	OnEventMissionSelectMenuActive,   
	OnEventMissionSelectMenuNoActive, 
	OnEventMissionSelectMenuClose,  
    OnEventExMissionSelectMenuOpen,
    OnEventExMissionSelectMenuActive,
    OnEventExMissionSelectMenuNoActive,
    OnEventExlMissionSelectMenuClose,
    OnEventWeaponSelectOpen,
    OnEventWeaponSelectClose,
    OnEventColorSelectOpen,
    OnEventColorSelectClose,
    OnEventEquipmentPlaceOpen,
    OnEventEquipmentPlaceClose,
    OnEventEquipmentPlaceActive,
    OnEventEquipmentPlaceNoActive,
    OnEventPeriodSelectOpen,
    OnEventPeriodSelectClose,
    OnEventPeriodSelectActive,
    OnEventPeriodSelectNoActive,
    OnEventExPeriodSelectOpen,
    OnEventExPeriodSelectClose,
    OnEventExPeriodSelectActive,
    OnEventExPeriodSelectNoActive,
    OnEventDifficultySelectOpen,
    OnEventDifficultySelectClose,
    OnEventDifficultySelectActive,
    OnEventDifficultySelectNoActive,
    OnEventMissionStartOpen,
    OnEventMissionStartClose,
    OnEventMissionStartActive,
    OnEventMissionStartNoActive,
    OnEventResultMenuOpen,
    OnEventResultMenuClose,
    OnEventResultMenuActive,
    OnEventResultMenuNoActive,
    OnEventScoreMenuOpen,
    OnEventScoreMenuClose,
    OnEventScoreMenuActive,
    OnEventScoreMenuNoActive,
    OnEventHeaderPanelOpen,
    OnEventHeaderPanelClose,
    OnEventFooterPanelOpen,
    OnEventFooterPanelClose,
    OnEventFooterPanelPushTitle,
    OnEventFooterPanelPopTitle,
    OnEventWingDiverOpen,
    OnEventWingDiverClose,
    OnEventLoadingScreenOpen,
    OnEventLoadingScreenClose,
    OnEventPauseMenuOpen,
    OnEventPauseMenuIndexClear,
    OnEventPauseMenuClose,
    OnEventPauseMenuActive,
    OnEventPauseMenuNoActive,
    OnEventGameOverMenuOpen,
    OnEventGameOverMenuClose,
    OnEventGameOverMenuActive,
    OnEventGameOverMenuNoActive,
    OnEventPeriodSelectMenuOpen,
    OnEventPeriodSelectMenuClose,
    OnEventPeriodSelectMenuActive,
    OnEventPeriodSelectMenuNoActive,
	OnEventAromorWindowOpen,
	OnEventAromorClose,
	OnEventAromorActive,
	OnEventAromorNoActive,
	OnEventGameSettingMenuOpen,
	OnEventGameSettingMenuClose,
	OnEventGameSettingMenuActive,
	OnEventGameSettingMenuNoActive,
	OnEventKeySettingMenuOpen,
	OnEventKeySettingMenuClose,
	OnEventKeySettingMenuActive,
	OnEventKeySettingMenuNoActive,
    OnEventKeyInputOpen,
    OnEventKeyInputClose,
    OnEventKeyInputActive,
    OnEventKeyInputNoActive,
    OnEventSystemSettingMenuOpen,
	OnEventSystemSettingMenuClose,
	OnEventSystemSettingMenuActive,
	OnEventSystemSettingMenuNoActive,
    OnEventDefaultSettingMenuOpen,
	OnEventDefaultSettingMenuClose,
	OnEventDefaultSettingMenuYes,
	OnEventDefaultSettingMenuNo,
	OnEventRankingWindowMenuOpen,
	OnEventRankingWindowMenuClose,
	OnEventRankingWindowMenuActive,
	OnEventRankingWindowMenuNoActive,
	OnEventRankingMissionSelectMenuOpen,
	OnEventRankingMissionSelectMenuActive,
	OnEventRankingMissionSelectMenuNoActive,
	OnEventRankingMissionSelectMenuClose,
	OnEventRankingSelectOpen,
	OnEventRankingSelectClose,
	OnEventRankingSelectActive,
	OnEventRankingSelectNoActive,
	OnEventRankingDifficultySelectOpen,
	OnEventRankingDifficultySelectClose,
	OnEventRankingDifficultySelectActive,
	OnEventRankingDifficultySelectNoActive,
	OnEventRankingTypeSelectOpen,
	OnEventRankingTypeSelectClose,
	OnEventRankingTypeSelectActive,
	OnEventRankingTypeSelectNoActive,
	OnEventRankingSearchOpen,
	OnEventRankingSearchClose,
	OnEventRankingSearchActive,
	OnEventRankingSearchNoActive,
	OnEventErrorWindowOpen,
	OnEventErrorWindowClose,
	OnEventErrorWindowYes,
	OnEventErrorWindowNo,
	OnEventGeneralWindowOpen,
	OnEventGeneralWindowClose,
	OnEventGeneralWindowReturn,
	OnEventHelpWindowOpen,
	OnEventHelpWindowClose,
	OnEventHelpWindowActive,
	OnEventHelpWindowNoActive,
	OnEventBGOpen,
	OnEventBGClose,
	OnEventMoveCursor,
	OnEventSelect,
	OnEventEnter,
	OnEventCancel,
	OnEventChangeMenterValue,
	OnEventQuestMenuOpen,
	OnEventQuestMenuClose,
	OnEventQuestMenuActive,
	OnEventQuestMenuReturn,
	OnEventQuestMenuNoActive,
	OnEventQuestSelectMenuOpen,
	OnEventQuestSelectMenuClose,
	OnEventQuestSelectMenuActive,
	OnEventQuestSelectMenuNoActive,
	OnEventQuestSelectMenuReturn,
	OnEventQuestSelectMenuMedal,
	OnEventConfirmQuestMenuViewRootManagerOpen,
	OnEventConfirmQuestMenuViewRootManagerClose,
	OnEventConfirmQuestMenuViewRootManagerActive,
	OnEventConfirmQuestMenuViewRootManagerNoActive,
	/// <summary>
	/// Despite its Property prefix this member falls in the event block, taking 8156, and is
	/// counted in OnEventTotal rather than OnPropertyTotal.
	/// </summary>
	OnPropertyQuesutViewReferenceData,
	OnEventLast,	///< イベント終了.
	/// <summary>
	/// OnEventLast is 8157, so OnEventTotal is 157; the block must stay below 9000, or its members
	/// would share values with the indexed entry events that start there.
	/// </summary>
	OnEventTotal = (OnEventLast - OnEventFirst),
	/// <summary>
	/// Base of the headquarters entry events: the selected entry's index is added to it.
	/// </summary>
	OnEventOperationsHeadquartersMenuSelectedEnter = 9000,
	/// <summary>
	/// Adds the five block totals, 5 + 8 + 28 + 16 + 157 = 214; it leaves out TargetInvalidFirst
	/// and the 9000-based entry events, and as a count it is not an upper bound on values.
	/// </summary>
	TargetTotal = (MenuTotal + OnButtonTotal + OnInputTotal + OnPropertyTotal + OnEventTotal),	///< 総数.
};
