/*
 * Drives the quest list screen of a menu. It rebuilds the quests of the rank chosen in
 * QuestMenuViewModel from the model's master data and save data, then shows the selected quest in
 * a scroll list and an animated information window. OnNotify turns input events into moves between
 * the QuestSelect, QuestConfirm, WeaponSelect and QuestStart modes. Open calls
 * InitializeViewReference, which rebuilds ViewReference.QuestInfoList before the scroll list and
 * info window read it. Selection state lives both in the nested ViewReferenceData and in static
 * fields (selectIndex, questData, questFlag), so the last position and the started quest outlive a
 * Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト選択メニュービューモデル.
/// </summary>
public class QuestSelectMenuViewModel : ViewModelBase
{
	/// <summary>
	/// クエストビューモデル.
	/// </summary>
	[SerializeField]
	QuestMenuViewModel ViewModel;

	/// <summary>
	/// The model.
	/// </summary>
	[SerializeField]
	[Tooltip("MenuManager")]
	private MenuManager Model;

	/// <summary>
	/// The scroll list.
	/// </summary>
	[SerializeField]
	ScrollList ScrollList;

	/// <summary>
	/// The up arrow.
	/// </summary>
	[SerializeField]
	GameObject UpArrow;

	/// <summary>
	/// The down arrow.
	/// </summary>
	[SerializeField]
	GameObject DownArrow;

	/// <summary>
	/// Its header text is set for training selection on each Open and switched to weapon selection
	/// when the confirm screen moves on to WeaponChange.
	/// </summary>
	[SerializeField]
	HeaderPanelViewModel headerPanelViewModel;

	/// <summary>
	/// Refilled with the QuestSelectMenu/TitleMedal text on every Open.
	/// </summary>
	[SerializeField]
	Text titleMedalText;
	[SerializeField]
	QuestSelectMedalsViewModel medalViewModel;

	/// <summary>
	/// The view list max.
	/// </summary>
	[SerializeField]
	int viewListMax;

	/// <summary>
	/// The information window animator.
	/// </summary>
	[SerializeField]
	[Tooltip("インフォメーションウインドウAnimator")]
	private Animator InformationWindowAnimator;

	/// <summary>
	/// The quest info view list.
	/// </summary>
	private List<QuestInfo> questInfoViewList;

	/// <summary>
	/// 装備ウィンドウ用.
	/// </summary>
	public ArrayList GenreWeapons = new ArrayList();

	/// <summary>
	/// The Confirm Quest Menu View Root Manager.
	/// </summary>
	[SerializeField]
	private ConfirmQuestMenuViewRootManager confirmQuestMenuViewRootManager;

	/// <summary>
	/// 選択したクエストの情報.
	/// </summary>
	public static QuestData questData;

	/// <summary>
	/// クエスト開始フラグ.
	/// </summary>
	public static bool questFlag;

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="QuestSelectMenuViewModel"/> is view.
	/// </summary>
	/// <value><c>true</c> if is view; otherwise, <c>false</c>.</value>
	protected override bool IsView
	{
		get
		{
			return isView;
		}

		// Showing sets the CanvasGroup alpha to 1 and hiding sets it to 0. Layer 0 of the
		// information window animator is checked first, so the open or close trigger fires only
		// when the window is not already in the matching state.
		set
		{
			if (value)
			{
				GetComponent<CanvasGroup>().alpha = 1;
				if (InformationWindowAnimator.GetCurrentAnimatorStateInfo(0).IsName("InformationWindowHide"))
				{
					InformationWindowAnimator.SetTrigger("GoOpen");
					// The opposite trigger is reset so that one left pending from an earlier call
					// does not send the window straight back the other way.
					InformationWindowAnimator.ResetTrigger("GoClose");
				}
			}
			else
			{
				GetComponent<CanvasGroup>().alpha = 0;
				if (!InformationWindowAnimator.GetCurrentAnimatorStateInfo(0).IsName("InformationWindowHide"))
				{
					InformationWindowAnimator.SetTrigger("GoClose");
					InformationWindowAnimator.ResetTrigger("GoOpen");
				}
			}

			// The backing field is written last, after the visual changes, whether or not a
			// trigger fired.
			isView = value;
		}
	}

	/// <summary>
	/// Gets or sets the view list max.
	/// </summary>
	/// <value>The view list max.</value>
	public int ViewListMax
	{
		get
		{
			return viewListMax;
		}

		set
		{
			viewListMax = value;
		}
	}

	/// <summary>
	/// Gets the quest info view list.
	/// </summary>
	/// <value>The quest info view list.</value>
	public List<QuestInfo> QuestInfoViewList
	{
		get
		{
			// Built once, on first read, with ViewListMax empty QuestInfo entries; later changes
			// to ViewListMax do not resize it, and with ViewListMax 0 the list is empty.
			if (questInfoViewList == null)
			{
				questInfoViewList = new List<QuestInfo>(ViewListMax);

				for (int i = 0; i < ViewListMax; i++)
				{
					questInfoViewList.Add(new QuestInfo());
				}
			}

			return questInfoViewList;
		}
	}

	/// <summary>
	/// The top index.
	/// </summary>
	private int topIndex;

	/// <summary>
	/// Gets or sets the index of the top.
	/// </summary>
	/// <value>The index of the top.</value>
	public int TopIndex
	{
		get
		{
			return topIndex;
		}

		// Besides direct sets, TopIndex is shifted by the SelectedIndex setter whenever a
		// selection runs past either edge of the visible rows. Open uses it as the scroll start
		// when the rank has changed.
		set
		{
			topIndex = value;
		}
	}

	/// <summary>
	/// Gets or sets one type item max.
	/// </summary>
	/// <value>One type item max.</value>
	public int OneGenreItemMax { get; set; }

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Sets the quest info view list.
	/// </summary>
	/// <param name="index">Index.</param>
	private void SetQuestInfoViewList(int index)
	{
		// Clamps rather than wraps: for a list of 5, -2 becomes 0 and 7 becomes 4. The up and down
		// handlers pass an index that the SelectedQuestIndex setter has already wrapped.
		if (index < 0)
		{
			index = 0;
		}
		if (ViewReference.QuestInfoList.Count <= index)
		{
			index = ViewReference.QuestInfoList.Count - 1;
		}

		// Goes through the SelectedQuestIndex setter, so a changed index also sends
		// OnEventMoveCursor and the setter's remembered-selection and wrap rules apply again.
		ViewReference.SelectedQuestIndex = index;

		// The window, text and image are found by child position (child 0 of the animator's
		// object, then children 3 and 4 under it), so reordering that hierarchy changes what these
		// lookups return.
		RectTransform infoWindow = InformationWindowAnimator.transform.GetChild(0).GetComponent<RectTransform>();
		RectTransform infoText = InformationWindowAnimator.transform.GetChild(0).GetChild(3).GetComponent<RectTransform>();
		RectTransform infoImage = InformationWindowAnimator.transform.GetChild(0).GetChild(4).GetComponent<RectTransform>();

		infoText.offsetMax = new Vector2(-84f, -150f);
		// An empty ImagePath gives a 600-high window with the text reaching down to 50 from the
		// bottom. With an image the window is 768 high, the text starts 290 up, and the image band
		// runs from 282 up to 72 below the top.
		if (ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].ImagePath == string.Empty)
		{
			// 画像無し用処理.
			infoWindow.sizeDelta = new Vector2(infoWindow.sizeDelta.x, 600);
			infoText.offsetMin = new Vector2(84f, 50f);
			infoText.offsetMax = new Vector2(-84f, -180f);
			infoImage.offsetMin = new Vector2(84f, 110f);
			infoImage.offsetMax = new Vector2(-84f, -180f);
		}
		else
		{
			// 通常用処理.
			infoWindow.sizeDelta = new Vector2(infoWindow.sizeDelta.x, 768f);
			infoText.offsetMin = new Vector2(84f, 290f);
			infoText.offsetMax = new Vector2(-84f, -180f);
			infoImage.offsetMin = new Vector2(84f, 282f);
			infoImage.offsetMax = new Vector2(-84f, -72f);
		}

		// The text top moves to 215 below the window top when the armor, weapon level and energy
		// limits are all set (not -1), and to 140 when only the armor limit is set. Any other mix
		// keeps the 180 set above.
		if (ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].LimitArmor != -1 &&
			ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].LimitWeaponLevel != -1 &&
			ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].EnergyRestriction != -1)
		{
			infoText.offsetMax = new Vector2(-84f, -215f);
		}
		else if (ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].LimitArmor != -1 &&
			ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].LimitWeaponLevel == -1 &&
			ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].EnergyRestriction == -1)
		{
			infoText.offsetMax = new Vector2(-84f, -140f);
		}
	}

	/// <summary>
	/// Initializes the quest infon list.
	/// </summary>
	private void InitializeQuestInfonList()
	{
		// Rebuilds from scratch on every call, so cleared flags and texts reflect the save data at
		// that moment; SelectedQuestIndex is left untouched even if the new list is shorter.
		ViewReference.QuestInfoList.Clear();

		// Every master entry gets a full QuestInfo, texts included, but only entries whose Rank
		// equals QuestMenuViewModel.selectIndex are added at the end of the loop body.
		foreach (var questInfomation in ModelObject.QuestInformationMaster)
		{
			QuestInfo questInfoData = new QuestInfo();
			questInfoData.Id = questInfomation.ID;
			questInfoData.IsView = questInfomation.IsView;
			questInfoData.Rank = questInfomation.Rank;
			questInfoData.WeaponMedal1 = questInfomation.WeaponMedal1;
			questInfoData.WeaponMedal2 = questInfomation.WeaponMedal2;
			questInfoData.ArmorMedal = questInfomation.ArmorMedal;
			questInfoData.TimeMedal = questInfomation.TimeMedal;
			questInfoData.CountMedal = questInfomation.CountMedal;
			questInfoData.InverseMin = questInfomation.InverseMin;
			questInfoData.InverseMax = questInfomation.InverseMax;
			questInfoData.LimitTime = questInfomation.LimitTime;
			questInfoData.BossBinaryTreePath = questInfomation.BossBinaryTreePath;
			questInfoData.BossBinaryTreePath2 = questInfomation.BossBinaryTreePath2;
			questInfoData.EnemyBinaryTreePath = questInfomation.EnemyBinaryTreePath;
			questInfoData.Another1_EnemyBinaryTreePath = questInfomation.Another1_EnemyBinaryTreePath;
			questInfoData.Another2_EnemyBinaryTreePath = questInfomation.Another2_EnemyBinaryTreePath;
			questInfoData.NPCBinaryTreePath = questInfomation.NPCBinaryTreePath;
			questInfoData.MainType = questInfomation.MainType;
			questInfoData.SubType = questInfomation.SubType;
			questInfoData.ThirdType = questInfomation.ThirdType;
			questInfoData.Title = GetText(questInfomation.TitleTextID);
			questInfoData.Description = GetText(questInfomation.Description);
			// The label and the raw number are concatenated, so a limit of 30 reads as the label
			// followed by 30, and an unset -1 limit is appended as -1.
			questInfoData.LimitArmorText = GetText("QuestSelectMenu/LimitArmor") + questInfomation.LimitArmor;
			questInfoData.LimitWeaponLevelText = GetText("QuestSelectMenu/LimitWeaponLevel") + questInfomation.LimitWeaponLevel;
			questInfoData.LimitArmor = questInfomation.LimitArmor;
			questInfoData.LimitWeaponLevel = questInfomation.LimitWeaponLevel;
			questInfoData.EnemyDesignation = questInfomation.EnemyDesignation;
			questInfoData.UseWeapon = questInfomation.UseWeapon;
			questInfoData.UseIxion = questInfomation.UseIxion;
			questInfoData.Weapon1Designation = questInfomation.Weapon1Designation;
			questInfoData.Weapon2Designation = questInfomation.Weapon2Designation;
			questInfoData.EnergyRestriction = questInfomation.EnergyRestriction;
			questInfoData.EnemyDesignationText = GetText("QuestSelectMenu/LimitEnergy") + questInfomation.EnergyRestriction;
			questInfoData.Count = questInfomation.Count;
			questInfoData.AchievementConditionCount = questInfomation.Achievement_Condition_Count;
			questInfoData.AchievementConditionTime = questInfomation.Achievement_Condition_Time;
			questInfoData.Difficulty = questInfomation.Difficulty;
			questInfoData.MissionNo = questInfomation.MissionNo;
			questInfoData.StartPeriod = questInfomation.StartPeriod;
			questInfoData.EndPeriod = questInfomation.EndPeriod;
			questInfoData.Category = questInfomation.Category;
			questInfoData.Period = questInfomation.Period;
			questInfoData.Param = questInfomation.Param;
			questInfoData.Label = questInfomation.Label;
			// Cleared and medal flags come from SaveData at rebuild time, not from the master
			// data.
			questInfoData.IsClear = SaveData.Instance.IsQuestCleared(questInfomation.ID);
			questInfoData.IsWeaponMedal = SaveData.Instance.IsWeaponMedalCleared(questInfomation.ID);
			questInfoData.IsArmorMedal = SaveData.Instance.IsAromrMedalCleared(questInfomation.ID);
			questInfoData.ImagePath = questInfomation.ImagePath;

			// Slot 0 is always the normal medal text. Slots 1 and 2 are filled below only when a
			// matching rule applies; otherwise they keep whatever a new QuestInfo starts with.
			questInfoData.MedalDescriptionText[0] = GetText("QuestSelectMenu/NormalMedal");
			questInfoData.Advice = GetText(questInfomation.Advice);

			string weaponText = string.Empty;
			string conditionText = string.Empty;
			// The weapon line appears only when both designations are set. When both name the same
			// weapon it is listed once; otherwise the two names are joined by a comma and a line
			// break.
			if (questInfoData.Weapon1Designation != -1 && questInfoData.Weapon2Designation != -1)
			{
				if (questInfoData.Weapon1Designation == questInfoData.Weapon2Designation)
				{
					weaponText = string.Format(GetText("QuestSelectMenu/DesignationWeapon"), GetWeaponName(questInfomation.Weapon1Designation));
				}
				else
				{
					weaponText = string.Format(GetText("QuestSelectMenu/DesignationWeapon"), GetWeaponName(questInfomation.Weapon1Designation) + ",\n" + GetWeaponName(questInfomation.Weapon2Designation));
				}
				weaponText += "\n";
			}
			// The clear-condition key is the fixed prefix followed by the quest ID, so ID 1011
			// reads QuestSelect/ClearCondition/1011.
			conditionText = GetText("QuestSelectMenu/Conditions") + GetText("QuestSelect/ClearCondition/" + questInfoData.Id);
			// Two line breaks separate the conditions from the preceding text, and the whole block
			// is wrapped in a rich-text color tag for opaque yellow.
			questInfoData.conditionText = "\n\n<color=#ffff00ff>" + weaponText + conditionText + "</color>";

			// Slot 1 prefers the weapon medal. Otherwise it falls back to MedalText01 formatted
			// with whichever of TimeMedal and CountMedal is set, so TimeMedal 120 with CountMedal
			// -1 fills {0} with 120 only. With no weapon pair and neither value set, slot 1 is
			// left unchanged.
			if (questInfomation.WeaponMedal1 != -1 && questInfomation.WeaponMedal2 != -1)
			{
				if (questInfomation.WeaponMedal1 == questInfomation.WeaponMedal2)
				{
					questInfoData.MedalDescriptionText[1] = string.Format(GetText("QuestSelectMenu/WeaponMedal2"), GetWeaponName(questInfomation.WeaponMedal1));
				}
				else
				{
					questInfoData.MedalDescriptionText[1] = string.Format(GetText("QuestSelectMenu/WeaponMedal"), GetWeaponName(questInfomation.WeaponMedal1) + "\n" + GetWeaponName(questInfomation.WeaponMedal2));
				}
			}
			else if (questInfomation.TimeMedal != -1 && questInfomation.CountMedal != -1)
			{
				questInfoData.MedalDescriptionText[1] = string.Format(GetText(questInfomation.MedalText01), questInfomation.TimeMedal, questInfomation.CountMedal);
			} else if (questInfomation.TimeMedal != -1 && questInfomation.CountMedal == -1)
			{
				questInfoData.MedalDescriptionText[1] = string.Format(GetText(questInfomation.MedalText01), questInfomation.TimeMedal);
			} else if (questInfomation.TimeMedal == -1 && questInfomation.CountMedal != -1)
			{
				questInfoData.MedalDescriptionText[1] = string.Format(GetText(questInfomation.MedalText01), questInfomation.CountMedal);
			}

			// Slot 2 uses the armor medal when one is set. If a LimitArmor exists and the medal
			// value is at least that limit (e.g. ArmorMedal 50 against LimitArmor 40), the fixed
			// ArmorMedal2 text is used with no number. Without an armor medal, the four listed IDs
			// come next, then the time and count rules as for slot 1.
			if (questInfomation.ArmorMedal != -1)
			{
				if(questInfomation.LimitArmor != -1 && questInfomation.ArmorMedal >= questInfomation.LimitArmor)
				{
					questInfoData.MedalDescriptionText[2] = GetText("QuestSelectMenu/ArmorMedal2");
				}
				else
				{
					questInfoData.MedalDescriptionText[2] = string.Format(GetText("QuestSelectMenu/ArmorMedal"), questInfomation.ArmorMedal);
				}
			} else if (questInfomation.ID == 1011 ||
					   questInfomation.ID == 1031 ||
					   questInfomation.ID == 1049 ||
					   questInfomation.ID == 1057) // 怪鳥専用処理.
			{
				// For these IDs MedalText02 is used without format arguments, ahead of the time
				// and count rules.
				questInfoData.MedalDescriptionText[2] = GetText(questInfomation.MedalText02);
			}
			else if (questInfomation.TimeMedal != -1 && questInfomation.CountMedal != -1)
			{
				questInfoData.MedalDescriptionText[2] = string.Format(GetText(questInfomation.MedalText02), questInfomation.TimeMedal, questInfomation.CountMedal);
			}
			else if (questInfomation.TimeMedal != -1 && questInfomation.CountMedal == -1)
			{
				questInfoData.MedalDescriptionText[2] = string.Format(GetText(questInfomation.MedalText02), questInfomation.TimeMedal);
			}
			else if (questInfomation.TimeMedal == -1 && questInfomation.CountMedal != -1)
			{
				questInfoData.MedalDescriptionText[2] = string.Format(GetText(questInfomation.MedalText02), questInfomation.CountMedal);
			}

			// Filtered by rank only; entries keep the order in which the master data enumerates
			// them.
			if (QuestMenuViewModel.selectIndex == questInfoData.Rank)
				ViewReference.QuestInfoList.Add(questInfoData);
		}
	}

	/// <summary>
	/// Initializes the view reference.
	/// </summary>
	private void InitializeViewReference()
	{
		// The four fixed texts of the confirm screen are fetched again on every open.
		ViewReference.WarningText = GetText("QuestSelect/Warning");
		ViewReference.ConfirmQuestMenuTitle = GetText("QuestSelect/Title");
		ViewReference.WeaponChangeText = GetText("OperationsHeadquartersMenu/WeponSelect");
		ViewReference.QuestStartText = GetText("QuestSelect/QuestStart");

		// With no remembered quest, the visible-row cursor is reset; for 0 the SelectedIndex
		// setter leaves TopIndex unchanged.
		if (selectIndex == -1)
		{
			SelectedIndex = 0;
		}

		// The list must be rebuilt before SetListMax, because the row count is taken from it.
		InitializeQuestInfonList();

		ScrollList.SetListMax(ViewReference.QuestInfoList.Count);

		// メダルウインドウに通知.
		Subject.Notify(MenuEvent.OnPropertyMissionViewReferenceData, 0);
	}

	/// <summary>
	/// Cursor position within the visible rows, kept between 0 and ViewListMax - 1; any overflow is
	/// passed on to TopIndex instead.
	/// </summary>
	private int selectedIndex;
	public int SelectedIndex
	{
		get
		{
			return selectedIndex;
		}
		set
		{
			// Example with ViewListMax 8: a value of -2 adds -2 to TopIndex and stores 0, and a
			// value of 9 adds 9 - 7 = 2 to TopIndex and stores 7.
			if (value < 0)
			{
				TopIndex += value;
				value = 0;
			}
			if (ViewListMax <= value)
			{
				TopIndex += value - (ViewListMax - 1);
				value = ViewListMax - 1;
			}

			selectedIndex = value;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is enter anime end.
	/// </summary>
	/// <value><c>true</c> if this instance is enter anime end; otherwise, <c>false</c>.</value>
	public bool IsEnterAnimeEnd { get; internal set; }

	/// <summary>
	/// Updates the progress.
	/// </summary>
	public void QuestUpdateProgress()
	{
		// ゲージ値を変更する.
		int clearCount = 0;
		// Reads SaveData directly rather than the IsClear flags cached in the list, so clears
		// saved after the last rebuild are counted. The slider receives the raw count, e.g. 3 of
		// 10 cleared gives 3.
		for (int i = 0; i < ViewReference.QuestInfoList.Count; i++)
		{
			if (SaveData.Instance.IsQuestCleared(ViewReference.QuestInfoList[i].Id))
			{
				clearCount++;
			}
		}

		// ゲージ計算用のスライダーコンポーネント取得.
		GetComponentInChildren<Slider>().value = clearCount;
	}

	/// <summary>
	/// Open this instance.
	/// </summary>
	protected override void Open()
	{
		// Cleared on every open, so a quest start is signalled only after a new QuestStart
		// confirmation.
		questFlag = false;
		IsActive = true;
		IsView = true;
		IsInput = true;

		// ヘッダーの文字を設定する.
		headerPanelViewModel.SetHeaderText_TrainingSelect();

		titleMedalText.text = GetText("QuestSelectMenu/TitleMedal");

		// Replaces the serialized reference with the first ConfirmQuestMenuViewRootManager found
		// among the children, which the left and right handlers read.
		confirmQuestMenuViewRootManager = GetComponentInChildren<ConfirmQuestMenuViewRootManager>();
		ViewReference.IsOpen = true;

		// Must run before the scroll setup below, which reads the rebuilt QuestInfoList.
		InitializeViewReference();

		// When the same rank is reopened, the remembered selectIndex is restored. When fewer than
		// five rows remain below it, the list start is shifted. For example, with viewListMax 8
		// and selectIndex 6, scrollCount is 2, so ListSetup gets 6 + (2 - 5) = 3; the start never
		// moves so far up that the selected row leaves the view.
		if (QuestMenuViewModel.selectIndex == QuestMenuViewModel.oldSelectIndex)
		{
			int scrollCount = viewListMax - selectIndex;
			if (scrollCount >= 5)
			{
				// With five or more rows left below the remembered quest, e.g. viewListMax 8 and
				// selectIndex 2 giving 6, the list starts at the selected row itself.
				ScrollList.ListSetup(selectIndex);
			}
			else
			{
				ScrollList.ListSetup(Mathf.Max(selectIndex + (scrollCount - 5), selectIndex - (viewListMax - 1)));
			}

			// The remembered static selectIndex, not TopIndex, picks the quest shown in the
			// information window.
			SetQuestInfoViewList(selectIndex);
		}
		else
		{
			// A different rank starts from TopIndex, which still holds its value from the previous
			// opening.
			ScrollList.ListSetup(TopIndex);

			SetQuestInfoViewList(TopIndex);
		}
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	protected override void Close()
	{
		IsActive = false;
		IsView = false;
		IsInput = false;
		ViewReference.IsOpen = false;
		// Remembering the rank on close lets the next Open of the same rank restore the old scroll
		// position.
		QuestMenuViewModel.oldSelectIndex = QuestMenuViewModel.selectIndex;
		UpArrow.SetActive(false);
		DownArrow.SetActive(false);
	}

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	protected override void Initialize()
	{
		// Leaves IsInput untouched, unlike Close. The static selectIndex is not reset, so a
		// remembered quest survives re-initialization.
		IsActive = false;
		IsView = false;
		questFlag = false;
	}

	/// <summary>
	/// Update is all quest clear.
	/// </summary>
	private void IsAllQuestClear()
	{
		// Counts the cached IsClear flags from the last rebuild. An empty list also counts as all
		// cleared, since 0 equals 0.
		int clearedQuestCount = 0;
		foreach (var questInfoData in ViewReference.QuestInfoList)
		{
			if(questInfoData.IsClear)
			{
				clearedQuestCount++;
			}
		}

		if(clearedQuestCount == ViewReference.QuestInfoList.Count)
		{
			// The rank from QuestMenuViewModel is passed as the level, so LevelClear indexes that
			// menu's list by rank.
			LevelClear(QuestMenuViewModel.selectIndex);
		}
	}

	/// <summary>
	/// Types the of the on notify.
	/// </summary>
	/// <returns>The on notify.</returns>
	/// <param name="eventType">Event type.</param>
	/// <param name="data">Data.</param>
	public override void OnNotify(MenuEvent eventType, object data)
	{
		// Input cases act only while both IsActive and IsInput are true. The Active and NoActive
		// events toggle those two flags, which lets other screens suspend and resume this one.
		switch (eventType)
		{
			case MenuEvent.OnEventQuestSelectMenuOpen:
				Open();

				// The mode is set after Open, and only when the payload is a QuestSelectMenuMode;
				// otherwise the previous mode is kept.
				if (data is QuestSelectMenuMode)
				{
					ViewReference.MenuMode = (QuestSelectMenuMode)data;
				}

				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);

				break;

			case MenuEvent.OnEventQuestSelectMenuClose:
				Close();
				break;

			case MenuEvent.OnEventQuestSelectMenuReturn:
				Open();

				if (data is QuestSelectMenuMode)
				{
					ViewReference.MenuMode = (QuestSelectMenuMode)data;
				}

				// On return, cleared state is checked against the list that Open has just rebuilt,
				// and the medal view is refreshed with its own notification.
				IsAllQuestClear();

				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				Subject.Notify(MenuEvent.OnEventQuestSelectMenuMedal, 0);

				break;

			case MenuEvent.OnEventQuestSelectMenuActive:
				IsActive = true;
				IsInput = true;
				break;

			// Sent by this class itself on Enter from QuestSelect, while the confirm screen takes
			// over input.
			case MenuEvent.OnEventQuestSelectMenuNoActive:
				IsActive = false;
				IsInput = false;
				break;


			/// 矢印キー上.
			case MenuEvent.OnInputDownUp:
			case MenuEvent.OnInputTriggerUp:
				// 操作出来る状態の場合は.
				if (IsActive && IsInput)
				{
					// メニューの状態で処理を変更する.
					switch (ViewReference.MenuMode)
					{
						// Vertical moves are ignored while the confirm, weapon or start screens
						// own the cursor.
						case QuestSelectMenuMode.QuestConfirm:
						case QuestSelectMenuMode.WeaponSelect:
						case QuestSelectMenuMode.QuestStart:
							break;

						// The decrement goes through the wrapping setter, so moving up from the
						// first quest lands on the last. The result is then copied to the static
						// selectIndex so that Open can restore it.
						default:
							// 一つ上の項目にカーソルを合わせる.
							ViewReference.SelectedQuestIndex--;
							selectIndex = ViewReference.SelectedQuestIndex;
							ScrollList.SetSelectedIndex(ViewReference.SelectedQuestIndex);

							// 選択したクエスト情報を画面に反映する.
							SetQuestInfoViewList(ViewReference.SelectedQuestIndex);

							// モデルビューに通知.
							Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
							break;
					}
				}
				break;

			/// 矢印キー下.
			case MenuEvent.OnInputDownDown:
			case MenuEvent.OnInputTriggerDown:
				// 操作出来る状態の場合は.
				if (IsActive && IsInput)
				{
					// メニューの状態で処理を変更する.
					switch (ViewReference.MenuMode)
					{
						case QuestSelectMenuMode.QuestConfirm:
						case QuestSelectMenuMode.WeaponSelect:
						case QuestSelectMenuMode.QuestStart:
							break;

						// Moving down from the last quest wraps to the first through the same
						// setter.
						default:
							// 一つ下の項目にカーソルを合わせる.
							ViewReference.SelectedQuestIndex++;
							selectIndex = ViewReference.SelectedQuestIndex;
							ScrollList.SetSelectedIndex(ViewReference.SelectedQuestIndex);

							SetQuestInfoViewList(ViewReference.SelectedQuestIndex);

							// モデルビューに通知.
							Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
							break;
					}
				}
				break;

			/// 矢印キー左.
			case MenuEvent.OnInputDownLeft:
			case MenuEvent.OnInputTriggerLeft:
				// 操作出来る状態の場合は.
				if (IsActive && IsInput)
				{
					// メニュータイプで分岐.
					switch (ViewReference.MenuMode)
					{
						// Left moves the confirm cursor to WeaponChange unless the confirm manager
						// reports WeaponDesignation. In that case the handler returns without any
						// notification.
						case QuestSelectMenuMode.QuestConfirm:
						case QuestSelectMenuMode.WeaponSelect:
							// エネルギー条件を満たしていない場合は、カーソルを左に配置しない.
							if (confirmQuestMenuViewRootManager.WeaponDesignation)
							{
								return;
							}
							// 武器選択の位置にカーソルを配置.
							ViewReference.SelectedQuestConfirmIndex = QuestConfirmType.WeaponChange;
							break;
					}
				}
				break;

			/// 矢印キー右.
			case MenuEvent.OnInputDownRight:
			case MenuEvent.OnInputTriggerRight:
				// 操作出来る状態の場合は.
				if (IsActive && IsInput)
				{
					// メニュータイプで分岐.
					switch (ViewReference.MenuMode)
					{
						// Right moves to QuestStart only when the confirm manager reports no
						// over-limit, no weapon designation and no Ixion use; any one of these
						// blocks the move.
						case QuestSelectMenuMode.QuestConfirm:
						case QuestSelectMenuMode.QuestStart:
							// 条件を満たしていない場合は、カーソルを右に配置しない.
							if (confirmQuestMenuViewRootManager.limitOverFlag ||
							    confirmQuestMenuViewRootManager.WeaponDesignation ||
							    confirmQuestMenuViewRootManager.IxionUsed)
							{
								return;
							}
							// クエストスタートの位置にカーソルを配置.
							ViewReference.SelectedQuestConfirmIndex = QuestConfirmType.QuestStart;
							break;
					}
				}
				break;

			/// 決定キー.
			case MenuEvent.OnInputDownEnter:
				// 操作出来る状態の場合は.
				if (IsActive && IsInput)
				{
					// メニュータイプで分岐.
					switch (ViewReference.MenuMode)
					{
						// Enter on a quest opens the confirm screen. The cursor starts on
						// QuestStart when both weapons are fixed or the quest uses no weapon, and
						// on WeaponChange otherwise.
						case QuestSelectMenuMode.QuestSelect:
							ViewReference.MenuMode = QuestSelectMenuMode.QuestConfirm;

							if ((ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Weapon1Designation != -1 &&
								ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Weapon2Designation != -1) ||
								!ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].UseWeapon)
							{
								ViewReference.SelectedQuestConfirmIndex = QuestConfirmType.QuestStart;
							}
							else
							{
								ViewReference.SelectedQuestConfirmIndex = QuestConfirmType.WeaponChange;
							}

							// These four values are copied to ViewReference before the
							// notifications below open the confirm screen.
							ViewReference.MainType = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].MainType;
							ViewReference.Weapon1Designation = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Weapon1Designation;
							ViewReference.Weapon2Designation = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Weapon2Designation;
							ViewReference.EnergyRestriction = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].EnergyRestriction;
							// Rebuilding here refreshes the save-based flags while keeping the
							// same selected index.
							InitializeQuestInfonList();

							// The model data is announced before the confirm screen opens. This
							// menu then stops taking input, and the enter event follows.
							Subject.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
							Subject.Notify(MenuEvent.OnEventConfirmQuestMenuViewRootManagerOpen, 0);
							Subject.Notify(MenuEvent.OnEventQuestSelectMenuNoActive, 0);
							Subject.Notify(MenuEvent.OnEventEnter, 0);
							break;

						case QuestSelectMenuMode.QuestConfirm:
							// メニューの選択状態で処理を変更する.
							switch (ViewReference.SelectedQuestConfirmIndex)
							{
								case QuestConfirmType.WeaponChange:
									// 任務に関するデータを生成
									QuestWeaponData questWeaponData = new QuestWeaponData();
									questWeaponData.Type = SourceType.Quest;	// 装備選択画面がクエストからの入場か、軍事クラスタからの入場かを区別
									questData.MainType = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].MainType;
									questWeaponData.LimitWeaponLevel = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].LimitWeaponLevel;
									questWeaponData.UseIxion = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].UseIxion;


									// Switching to WeaponSelect and closing hands control to the
									// equipment screen. questWeaponData travels as the payload of
									// OnEventEquipmentPlaceOpen, carrying the Quest source, the
									// level limit and the Ixion flag; Close also stores
									// oldSelectIndex.
									ViewReference.MenuMode = QuestSelectMenuMode.WeaponSelect;
									Subject.Notify(MenuEvent.OnEventQuestMenuClose, 0);
									Close();
									headerPanelViewModel.SetHeaderText_WeaponSelect();
									Subject.Notify(MenuEvent.OnEventConfirmQuestMenuViewRootManagerClose, 0);
									Subject.Notify(MenuEvent.OnEventEquipmentPlaceOpen, questWeaponData);
									Subject.Notify(MenuEvent.OnEventEquipmentWindowClose, 0);


									break;

								case QuestConfirmType.QuestStart:
									// クエスト情報を補完した.
									questData = new QuestData();
									// questData was just replaced by a new object rather than
									// edited, so every field below describes only this start.
									UISound.PlayEnterSound();

									// 選択した任務情報を装填
									QuestMenuViewModel.selectIndex = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Rank;
									// Both the rank and the list position are stored statically,
									// so reopening after the quest returns to the same entry.
									selectIndex = ViewReference.SelectedQuestIndex;
									questData.Id = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Id;
									questData.Advice = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Advice;
									questData.Rank = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Rank;
									questData.WeaponMedal1 = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].WeaponMedal1;
									questData.WeaponMedal2 = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].WeaponMedal2;
									questData.ArmorMedal = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].ArmorMedal;
									questData.TimeMedal = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].TimeMedal;
									questData.CountMedal = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].CountMedal;
									questData.InverseMin = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].InverseMin;
									questData.InverseMax = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].InverseMax;
									questData.LimitTime = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].LimitTime;
									questData.BossBinaryTreePath = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].BossBinaryTreePath;
									questData.BossBinaryTreePath2 = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].BossBinaryTreePath2;
									questData.EnemyBinaryTreePath = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].EnemyBinaryTreePath;
									questData.Another1_EnemyBinaryTreePath = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Another1_EnemyBinaryTreePath;
									questData.Another2_EnemyBinaryTreePath = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Another2_EnemyBinaryTreePath;
									questData.NPCBinaryTreePath = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].NPCBinaryTreePath;
									questData.MainType = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].MainType;
									questData.SubType = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].SubType;
									questData.ThirdType = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].ThirdType;
									questData.Title = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Title;
									questData.Description = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Description;
									questData.Armor = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].LimitArmor;
									questData.Count = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Count;
									questData.AchievementConditionCount = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].AchievementConditionCount;
									questData.AchievementConditionTime = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].AchievementConditionTime;
									questData.EnemyDesignation = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].EnemyDesignation;
									questData.Weapon1Designation = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Weapon1Designation;
									questData.Weapon2Designation = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Weapon2Designation;
									questData.EnergyRestriction = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].EnergyRestriction;
									questData.Difficulty = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Difficulty;
									questData.MissionNo = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].MissionNo;
									questData.StartPeriod = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].StartPeriod;
									questData.EndPeriod = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].EndPeriod;
									questData.Category = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Category;
									questData.Period = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Period;
									questData.Param = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Param;
									questData.Label = ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Label;

									if (questData.MainType == QuestStates.BossQuest)		// クエストタイプがボス戦だったとき
									{
										// 武器指定がなく、特殊な武器を装備している場合は通常の武器にする操作
										if (questData.Weapon1Designation == -1 && CommonData.Instance.Weapon1ID > 1001 && CommonData.Instance.Weapon1ID < 2000)
										{
											// Only IDs strictly between 1001 and 2000 trigger
											// this. Weapon1ID 1005 with no designation becomes
											// designation 1001, while 1001 or 2000 itself is left
											// alone; the same rule applies to the second weapon
											// below.
											questData.Weapon1Designation = 1001;
										}
										if (questData.Weapon2Designation == -1 && CommonData.Instance.Weapon2ID > 1001 && CommonData.Instance.Weapon2ID < 2000)
										{
											questData.Weapon2Designation = 1001;
										}
									}

									// The main enemy path is always a candidate; each alternative
									// joins only when its value is not the string None.
									List<string> enemyList = new List<string>();
									enemyList.Add(ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].EnemyBinaryTreePath);
									if (ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Another1_EnemyBinaryTreePath != "None")
										enemyList.Add(ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Another1_EnemyBinaryTreePath);
									if (ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Another2_EnemyBinaryTreePath != "None")
										enemyList.Add(ViewReference.QuestInfoList[ViewReference.SelectedQuestIndex].Another2_EnemyBinaryTreePath);
									// One candidate is picked at random and overwrites the path
									// copied above, so with two alternatives each of the three
									// paths has the same chance.
									questData.EnemyBinaryTreePath = Shuffle(enemyList);

									// With MissionNo -1 the quest data is still built, but
									// questFlag stays false and SetQuestData is not called.
									if (questData.MissionNo != -1)
									{
										ModelObject.ViewModelReference.MissionNo = questData.MissionNo;
										ModelObject.ViewModelReference.Difficulty = questData.Difficulty;
										CommonData.Instance.Period = questData.Period;
										questFlag = true;
										// questFlag is already true here, so anything reading it
										// during this call sees the started state.
										ModelObject.SetQuestData();
									}
									break;
							}
							break;
					}

					// モデルビューに通知.
					Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				}
				break;

			// Restores input after the general window closes, such as the one LevelClear opens
			// after disabling input.
			case MenuEvent.OnEventGeneralWindowReturn:
				IsActive = true;
				IsInput = true;
				break;

			/// キャンセルキー.
			case MenuEvent.OnInputDownCancel:
				// 操作出来る状態の場合は.
				if (IsActive && IsInput)
				{
					// メニュータイプで分岐.
					switch (ViewReference.MenuMode)
					{
						// Cancel steps back one level. Confirm returns to the list and closes the
						// confirm screen, the list closes back to the quest menu, weapon select
						// returns to confirm mode only, and quest start ignores it.
						case QuestSelectMenuMode.QuestConfirm:
							ViewReference.MenuMode = QuestSelectMenuMode.QuestSelect;

							// モデルビューに通知.
							Subject.Notify(MenuEvent.OnPropertyModelReferenceData, 0);
							Subject.Notify(MenuEvent.OnEventConfirmQuestMenuViewRootManagerClose, 0);
							Subject.Notify(MenuEvent.OnEventCancel, 0);
							break;

						case QuestSelectMenuMode.QuestSelect:
							Close();
							Subject.Notify(MenuEvent.OnEventQuestMenuOpen, 0);
							Subject.Notify(MenuEvent.OnEventCancel, 0);
							break;

						case QuestSelectMenuMode.WeaponSelect:
							ViewReference.MenuMode = QuestSelectMenuMode.QuestConfirm;
							break;
						// Nothing changes in this mode, but the view model notification after the
						// switch is still sent.
						case QuestSelectMenuMode.QuestStart:
							break;
					}

					// モデルビューに通知.
					Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				}
				break;
		}
	}

	/// <summary>
	/// つじつま合わせメソッド
	/// </summary>
	public string Shuffle(List<string> list)
	{
		// Range with int arguments excludes the upper bound, so for 3 entries the index is 0, 1 or
		// 2 with equal chance. The quest start caller always passes at least the main enemy path.
		int rndIndex = UnityEngine.Random.Range(0, list.Count); ;
		return list[rndIndex];
	}

	/// <summary>
	/// 武器のレベルを取得する.
	/// </summary>
	/// <param name="id">武器ID.</param>
	/// <returns>武器のレベル.</returns>
	public int CheckWeaponLevel(int id)
	{
		// Looks the weapon up by ID in the MenuManager's weapon master and returns its Level.
		return Model.WeaponMaster.Find(id).Level;
	}

	/// <summary>
	/// Position in QuestInfoList of the last chosen quest, or -1 when none is remembered. Being
	/// static, it is shared by every instance and survives Close; unlike
	/// QuestMenuViewModel.selectIndex, it does not hold a rank.
	/// </summary>
	public static int selectIndex = -1;
	public ViewReferenceData ViewReference
	{
		get
		{
			// Created on first access with this menu as its parent, so the data can send
			// notifications through this menu's Subject.
			if (viewReferenceData == null)
			{
				viewReferenceData = new ViewReferenceData(this);
			}

			return viewReferenceData;
		}
	}

	/// <summary>
	/// The view reference data.
	/// </summary>
	private ViewReferenceData viewReferenceData;

	/// <summary>
	/// View reference data.
	/// </summary>
	public class ViewReferenceData
	{
		/// <summary>
		/// The parent.
		/// </summary>
		QuestSelectMenuViewModel Parent;

		/// <summary>
		/// The quest ID.
		/// </summary>
		public int Id;

		/// <summary>
		/// The rank.
		/// </summary>
		public int Rank;

		/// <summary>
		/// The title.
		/// </summary>
		public string Title;

		/// <summary>
		/// The description.
		/// </summary>
		public string Description;

		/// <summary>
		/// The limit armor text.
		/// </summary>
		public string LimitArmorText;

		/// <summary>
		/// The limit weapon level text.
		/// </summary>
		public string LimitWeaponLevelText;

		/// <summary>
		/// The limit armor.
		/// </summary>
		public int LimitArmor;

		/// <summary>
		/// The limit weapon level.
		/// </summary>
		public int LimitWeaponLevel;

		/// <summary>
		/// The achievement condition.
		/// </summary>
		public float AchievementCondition;

		/// <summary>
		/// The difficulty.
		/// </summary>
		public string Difficulty;

		/// <summary>
		/// The mission no.
		/// </summary>
		public int MissionNo;

		/// <summary>
		/// The start period.
		/// </summary>
		public int StartPeriod;

		/// <summary>
		/// The end period.
		/// </summary>
		public int EndPeriod;

		/// <summary>
		/// The mission clear.
		/// </summary>
		public bool IsClear;

		/// <summary>
		/// The warning text.
		/// </summary>
		public string WarningText;

		/// <summary>
		/// The confirm quest menu title.
		/// </summary>
		public string ConfirmQuestMenuTitle;

		/// <summary>
		/// The weapon change text.
		/// </summary>
		public string WeaponChangeText;

		/// <summary>
		/// The quest start text.
		/// </summary>
		public string QuestStartText;

		/// <summary>
		/// The weapon1 designation.
		/// </summary>
		public int Weapon1Designation;

		/// <summary>
		/// The weapon2 designation.
		/// </summary>
		public int Weapon2Designation;

		/// <summary>
		/// The energy restriction.
		/// </summary>
		public int EnergyRestriction;

		/// <summary>
		/// The main type.
		/// </summary>
		public QuestStates MainType;


		/// <summary>
		/// The type of the menu.
		/// </summary>
		private QuestSelectMenuMode menuMode;

		public bool IsQuestStartReady;

		/// <summary>
		/// Keeping the parameterless constructor private means every instance has a Parent for
		/// cursor notifications.
		/// </summary>
		private ViewReferenceData() { }

		/// <summary>
		/// The quest info list.
		/// </summary>
		public List<QuestInfo> questInfoList;

		public ViewReferenceData(QuestSelectMenuViewModel parent)
		{
			Parent = parent;
		}

		public QuestSelectMenuMode MenuMode
		{
			get
			{
				return menuMode;
			}

			set
			{
				menuMode = value;
			}
		}

		/// <summary>
		/// Gets the quest info list.
		/// </summary>
		/// <value>The quest info list.</value>
		public List<QuestInfo> QuestInfoList
		{
			get
			{
				// Created empty on first read; InitializeQuestInfonList then clears and refills
				// this same list object rather than replacing it.
				if (questInfoList == null)
				{
					questInfoList = new List<QuestInfo>(0);
				}

				return questInfoList;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is enter.
		/// </summary>
		/// <value><c>true</c> if this instance is enter; otherwise, <c>false</c>.</value>
		public bool IsEnter { get; internal set; }

		/// <summary>
		/// Gets a value indicating whether this instance is open.
		/// </summary>
		/// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
		public bool IsOpen { get; internal set; }

		/// <summary>
		/// The selected quest index.
		/// </summary>
		private int selectedQuestIndex;

		/// <summary>
		/// Gets or sets the index of the selected quest.
		/// </summary>
		/// <value>The index of the selected quest.</value>
		public int SelectedQuestIndex
		{
			get
			{
				return selectedQuestIndex;
			}

			// The backing field is first overwritten with the remembered static selectIndex, so
			// the move notification compares the new value against that remembered quest rather
			// than against the last stored value.
			set
			{
				// 前回選択したクエストがある場合.
				if (selectIndex != -1)
				{
					selectedQuestIndex = selectIndex;
				}

				// 0未満の場合は後端に回り込む
				if (value < 0)
				{
					// Wraps instead of clamping: with 5 quests, -1 becomes 4 and 5 becomes 0. On
					// an empty list -1 stays -1, since 0 <= -1 is false.
					value = QuestInfoList.Count - 1;
				}
				// リストの範囲を超えている場合.
				if (QuestInfoList.Count <= value)
				{
					value = 0;
				}
				// インデックスが変化している場合は移動音を鳴らす
				if (selectedQuestIndex != value)
				{
					// The notification goes through the parent's Subject, and assigning the same
					// index sends nothing.
					Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
				}
				selectedQuestIndex = value;
			}
		}

		/// <summary>
		/// The selected quest confirm index.
		/// </summary>
		private QuestConfirmType selectedQuestConfirmIndex;

		/// <summary>
		/// Gets or sets the index of the selected quest confirm.
		/// </summary>
		/// <value>The index of the selected quest confirm.</value>
		public QuestConfirmType SelectedQuestConfirmIndex
		{
			get
			{
				return selectedQuestConfirmIndex;
			}

			// Same rule as SelectedQuestIndex but without wrapping: each change of confirm option
			// sends one move notification.
			set
			{
				// インデックスが変化している場合は移動音を鳴らす
				if (selectedQuestConfirmIndex != value)
				{
					Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
				}
				selectedQuestConfirmIndex = value;
			}
		}
	}

	/// <summary>
	/// レベルを全てクリアしたとき、武器を獲得する
	/// </summary>
	void LevelClear(int level)
	{
		// 武器を持っていたらクリア演出しない.
		if (SaveData.Instance.GetWeaponState(ViewModel.ViewReference.QuestInfomationList[level].GetWeaponID) != SaveData.WeaponStates.Unusable)
		{
			// Returns before touching input, so returning again after the weapon has been granted
			// leaves the menu as it is.
			return;
		}

		// Input stays off until OnEventGeneralWindowReturn turns it back on.
		IsActive = false;
		IsInput = false;

		// The level is zero-based, so rank 0 is shown as 1; the weapon name comes from the
		// Weapon/<id>/Name text key.
		string clearText = string.Format(GetText("GeneralWindow/LevelClear"), level + 1, GetText("Weapon/" + ViewModel.ViewReference.QuestInfomationList[level].GetWeaponID + "/Name"));

		// 報酬をあげる処理
		SaveData.Instance.GiveWeapon(ViewModel.ViewReference.QuestInfomationList[level].GetWeaponID);
		// The save is written right after the grant, before the message window opens.
		SaveData.Instance.SaveUser();

		// The message carries only the text, with no image.
		GeneralWindowViewModel.Message message = new GeneralWindowViewModel.Message()
		{
			Text = clearText,
			ImageId = null
		};

		// メッセージウインドウの通知
		Subject.Notify(MenuEvent.OnEventGeneralWindowOpen, message);
		Subject.Notify(MenuEvent.OnEventEnter, 0);
	}
}
