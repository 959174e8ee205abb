/*
 * Drives the weapon selection menu. It builds per-genre weapon tables from the master list and
 * save data, clones one header and a line of item cells per genre into the grid, and tracks the
 * selected genre and item. Navigation goes through the SelectedViewGenreIndex,
 * SelectedViewItemIndex and SelectedItemIndex setters. Each setter clamps its value, announces
 * cursor moves, refreshes the shared SelectedItemProperty and notifies the views, which read the
 * tables and reference data from here. Confirming writes the chosen weapon ID into the equipment
 * model, and cancelling restores the equipped weapon's preview. The tables must exist before any
 * index setter runs, since each setter indexes GenreWeapons.
 */
using System;
using UnityEngine;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ItemPanelのWeapon変数
/// 1QestWeaponDataとセット
/// </summary>
public class ItemPanelWeapon
{
    /// <summary>
    /// WeaponのID
    /// </summary>
    public int Id;
    /// <summary>
    /// Weaponの状態
    /// </summary>
    public SaveData.WeaponStates State;
    /// <summary>
    /// Weaponの名前
    /// </summary>
    public string NameString;
    /// <summary>
    /// Weaponのレベル
    /// </summary>
    public string LevelString;
}

/// <summary>
/// WeaponのType情報（Wing　Armなど）
/// </summary>
public class WeaponType
{
    /// <summary>
    /// WingIDなどのID
    /// </summary>
    public int Id;
    /// <summary>
    /// Wingの名前
    /// </summary>
    public string NameString;
    /// <summary>
    /// Wingのレベル
    /// </summary>
    public string LevelString;
    /// <summary>
    /// Wingの使用数
    /// </summary>
    public int UseCount;
}

/// <summary>
/// 選択された装備の情報状態
/// </summary>
public class SelectedWeapon
{
    /// <summary>
    /// 装備のID
    /// </summary>
    public int Id;
    /// <summary>
    /// 装備の名前
    /// </summary>
    public string NameString;
    /// <summary>
    /// 装備のレベル
    /// </summary>
    public string LevelString;
    /// <summary>
    /// 装備の重量
    /// </summary>
    public string ScoreWeightString;
    /// <summary>
    /// 装備の説明文
    /// </summary>
    public string DescriptionString;
    /// <summary>
    /// 装備のパフォーマンス情報(左
    /// </summary>
    public string PerformanceLString;
    /// <summary>
    /// 装備のパフォーマンス情報(右
    /// </summary>
    public string PerformanceRString;
    /// <summary>
    /// 装備の画像リソースID
    /// </summary>
    public string ImageId;
}

/// <summary>
/// WeaponSelectViewModelで扱うハードウェアパラメータ
/// 
/// </summary>
public class QuestWeaponData
{
    /// <summary>
    /// 機能の種別
    /// </summary>
    public SourceType Type;
    /// <summary>
    /// レベル制限数
    /// </summary>
    public int LimitWeaponLevel;
    /// <summary>
    /// WeaponのID
    /// </summary>
    public int WeaponID;
    /// <summary>
    /// アイキューアイ使用可能か
    /// </summary>
    public bool UseIxion;
}

/// <summary>
/// 武器選択メニューViewModelクラス
/// </summary>
public class WeaponSelectViewModel : ViewModelBase
{
	/// <summary>
	/// アイテムパネル
	/// </summary>
	[SerializeField, Tooltip("アイテムパネル")]
	private GameObject ItemPanel;
	/// <summary>
	/// ヘッダープロトタイプオブジェクト
	/// </summary>
	[SerializeField, Tooltip("ヘッダープロトタイプオブジェクト")]
	private GameObject HeaderLinePrototype;
	/// <summary>
	/// アイテムプロトタイプオブジェクト
	/// </summary>
	[SerializeField, Tooltip("アイテムプロトタイプオブジェクト")]
	private GameObject ItemLinePrototype;
	/// <summary>
	/// Virtical
	/// </summary>
	[SerializeField, Tooltip("Virtical")]
	private UnityEngine.UI.Scrollbar ScrollbarVirtical;
	/// <summary>
	/// Horizontal
	/// </summary>
	[SerializeField, Tooltip("Horizontal")]
	private UnityEngine.UI.Scrollbar ScrollbarHorizontal;
	/// <summary>
	/// MenuManager
	/// </summary>
	[SerializeField, Tooltip("MenuManager")]
	private MenuManager Model;

	/// <summary>
	/// ラインオブジェクトリスト
	/// </summary>
	List<GameObject> LinesObcect = new List<GameObject>();
	/// <summary>
	/// 画面遷移用Animatorキャッシュ
	/// </summary>
	private Animator windowAnimator;

	/// <summary>
	/// 表示中の武器種インデックス
	/// </summary>
	private int selectedViewGenreIndex;
	/// <summary>
	/// 表示中のアイテムインデックス
	/// </summary>
	private int selectedViewItemIndex;
	/// <summary>
	/// 現在のアイテム参照用インデックス
	/// </summary>
	private int selectedItemIndex;

	/// <summary>
	/// 武器種ごとの武器配列リスト
	/// </summary>
	public List<ItemPanelWeapon[]> GenreWeapons = new List<ItemPanelWeapon[]>();
	/// <summary>
	/// 武器種リスト
	/// </summary>
	public List<WeaponType> WeaponsType = new List<WeaponType>();

	/// <summary>
	///	表示状態プロパティ
	/// </summary>
	override protected bool IsView
    {
    	get
        {
        	return isView;
        }
        set
        {
        	// A trigger fires only when the animator's layer 0 state does not already match:
        	// opening requires the hidden state, and closing requires any other state. A set that
        	// matches the current state fires nothing, and isView is stored either way.
        	if( value )
            {
            	if(true == WindowAnimator.GetCurrentAnimatorStateInfo(0).IsName("WeaponSelectHide"))
                {
                	WindowAnimator.SetTrigger("GoOpen");
                }
            }
            else
            {
            	if(false == WindowAnimator.GetCurrentAnimatorStateInfo(0).IsName("WeaponSelectHide"))
                {
                	WindowAnimator.SetTrigger("GoClose");
                }
            }
         	isView = value;
        }
    }

    /// <summary>
	///	画面遷移用Animatorコンポーネントプロパティ
	/// </summary>
	private Animator WindowAnimator
    {
    	get
    	{
    		if(null==windowAnimator)
    		{
    			// The Animator is fetched from this object on first use and then reused; the
    			// IsView setter depends on it.
    			windowAnimator = GetComponent<Animator>();
    		}
    		return windowAnimator;
    	}
    }

    /// <summary>
	/// 最大所持武器武器種
    /// </summary>
    /// <returns>武器の種類</returns>
    private int MaxUseItemGenre()
    {
    	// Scans backward from the last genre and returns the highest index with at least one
    	// usable weapon, or -1 when every UseCount is 0. Example: counts {0, 3, 0, 2, 0} give 3.
    	for(int i=WeaponsType.Count-1;0<=i;i--)
        {	// 所持武器数を判定
        	if(1 <= WeaponsType[i].UseCount)
            {
            	return i;
            }
        }
        return -1;
    }
    /// <summary>
	/// 最小所持武器武器種
    /// </summary>
    /// <returns>武器の種類</returns>
    private int MinUseItemGenre()
    {
    	// Forward counterpart of MaxUseItemGenre: it returns the lowest index with a usable
    	// weapon, which is 1 for counts {0, 3, 0, 2, 0}, or -1 when there is none.
    	int i=0;
        while( i < WeaponsType.Count )
        {	// 所持武器数を判定
        	if(1 <= WeaponsType[i].UseCount)
            {
            	return i;
            }
            i++;
        }
        return -1;
    }

	/// <summary>
	/// 武器種の要素数を設定するプロパティ
	/// </summary>
	public int GenreMax { get; set; }
	/// <summary>
	/// 武器種1つあたりの武器要素数を設定するプロパティ
	/// </summary>
	public int OneGenreItemMax { get; set; }

	/// <summary>
	/// 武器の種類のインデックスを++する
	/// </summary>
	private void IncGenreIndex()
	{
    	// Steps right to the next genre with usable weapons, skipping empty ones, and wraps to the
    	// first usable genre after the last. With counts {0, 3, 0, 2, 0}, genre 1 moves to 3, and
    	// from 3 the step passes MaxUseItemGenre and wraps to 1. The loop has no condition of its
    	// own; every path ends in a break.
    	int iOld = SelectedViewGenreIndex;
		for (int i=SelectedViewGenreIndex; ; )
        {	// 武器種ループ
        	i++;
            if(MaxUseItemGenre() < i)
            {	// 武器の所持数が０なら
            	i = MinUseItemGenre();
                SelectedViewGenreIndex = i;
                break;
            }
         	// 対象武器の所持数
			if (0 < WeaponsType [i].UseCount)
			{
				SelectedViewGenreIndex = i;
				break;
			}
		}
	}

	/// <summary>
	/// 武器の種類のインデックスを--する
	/// </summary>
	private void DecGenreIndex()
	{
    	// Mirror of IncGenreIndex: it steps left past empty genres and wraps from below the first
    	// usable genre to the last. With counts {0, 3, 0, 2, 0}, genre 3 moves to 1, and genre 1
    	// wraps to 3.
    	int iOld = SelectedViewGenreIndex;
		for (int i=SelectedViewGenreIndex; ; )
        {	// 武器種ループ
        	i--;
            if(i<MinUseItemGenre())
            {	// 武器の所持数が０なら
            	i = MaxUseItemGenre();
                SelectedViewGenreIndex = i;
                break;
            }
         	// 対象武器の所持数
			if (0 < WeaponsType [i].UseCount)
			{
				SelectedViewGenreIndex = i;
				break;
			}
		}
	}

	/// <summary>
	/// 武器の種類のインデックスプロパティ
	/// </summary>
	public int SelectedViewGenreIndex
	{
		get
		{
			return selectedViewGenreIndex;
		}
		set
		{
			// An unchanged value returns before any clamping or notification, so setting the same
			// genre again does not refresh the selection.
			if (selectedViewGenreIndex == value)
			{
				return;
			}

			// The value is clamped to 0..GenreMax-1, so 7 with 5 genres becomes 4. If the clamped
			// value equals the current one, no cursor move is announced, but the refresh below
			// still runs.
			if (value < 0)
			{
				value = 0;
			}
			if (GenreMax <= value)
			{
				value = GenreMax - 1;
			}

			if (selectedViewGenreIndex != value)
			{
				Subject.Notify(MenuEvent.OnEventMoveCursor);
			}

			this.selectedViewGenreIndex = value;
			// Order matters: the genre is stored first so that the next two calls index the new
			// genre's array. The row is reset to the remembered SelectedItemIndex, which the row
			// setter clamps to the new genre.
			this.ClipViewItemIndex();
			this.SetSelectedItemPropertyFromModel();

			this.Subject.Notify(MenuEvent.OnPropertyWeaponListSelectedItem);
		}
	}
	/// <summary>
	/// 表示するアイテムのインデックスを実体に合わせる
	/// </summary>
    private void ClipViewItemIndex()
    {
		// Assigning through the property applies the row setter's clamping and notifications for
		// the current genre.
		this.SelectedViewItemIndex = this.SelectedItemIndex;
    }

	/// <summary>
	/// 表示するアイテムのインデックスプロパティ
	/// </summary>
	public int SelectedViewItemIndex {
		get
		{
			return selectedViewItemIndex;
		}
		set
		{
            // The selectable count covers entries that are neither notUse nor notOwn, and the
            // setter keeps the row within 0..count-1.
            IEnumerable<ItemPanelWeapon> hasWeapon = ((ItemPanelWeapon[])GenreWeapons [SelectedViewGenreIndex]).Where (a => a.State != SaveData.WeaponStates.notUse);// 所持武器の配列
            IEnumerable<ItemPanelWeapon> hasWeaponOwn = hasWeapon.Where(a => a.State != SaveData.WeaponStates.notOwn);// 所持武器の配列（選択可能）
            int iHasWeaponCount = hasWeaponOwn.Count();
			// A negative value wraps to the last selectable row, so stepping up from row 0 lands
			// on the bottom row. A value above the last row, or one still negative when the count
			// is 0, becomes 0. Example: with 4 selectable rows, -1 gives 3 and 4 gives 0.
			if (value < 0)
            {
                value = iHasWeaponCount-1;
            }
            if (iHasWeaponCount-1 < value || value < 0)
            {
				value = 0;
			}

			// Unlike the genre setter there is no early return, so every assignment refreshes
			// SelectedItemProperty and notifies the views, even when the row is unchanged.
			if (selectedViewItemIndex != value)
			{
				Subject.Notify(MenuEvent.OnEventMoveCursor);
			}

			selectedViewItemIndex = value;

			SetSelectedItemPropertyFromModel();

			Subject.Notify(MenuEvent.OnPropertyWeaponListSelectedItem);
		}
	}

	/// <summary>
	/// 現在のアイテム参照用インデックスプロパティ
	/// </summary>
	public int SelectedItemIndex
	{
        get
        {
            return selectedItemIndex;
        }
        set 
        {
            // The value is clamped to at least 0 and to one below the count of entries that are
            // not notUse. This count includes notOwn entries and does not wrap, so -1 becomes 0.
            if (value < 0)
            {
                value = 0;
            }
            
            if (((ItemPanelWeapon[])GenreWeapons [SelectedViewGenreIndex]).Where (a => a.State != SaveData.WeaponStates.notUse).Count () <= value)
			{
				value = ((ItemPanelWeapon[])GenreWeapons [SelectedViewGenreIndex]).Where (a => a.State != SaveData.WeaponStates.notUse).Count () - 1;
			}

            if (selectedItemIndex != value)
            {
				Subject.Notify(MenuEvent.OnEventMoveCursor);
            }

            selectedItemIndex = value;
            // The value is also copied to SelectedViewItemIndex, whose own clamp may change it
            // again; selectedItemIndex keeps the value stored here.
            this.SelectedViewItemIndex = value;

    		Subject.Notify(MenuEvent.OnPropertyWeaponListSelectedItem);

        }
	}

	/// <summary>
	/// 武器の要素数を取得プロパティ
	/// </summary>
	private int GenreTotal { get; set; }
	/// <summary>
	/// 武器１つあたりの最大要素数を取得プロパティ
	/// </summary>
	private int GenreItemMax { get; set; }

	/// <summary>
	///	通知ハンドラ
	/// </summary>
	public override void OnNotify(MenuEvent eventType, object data)
	{
		switch (eventType) {
		// OnInputDownLeft always steps and may wrap, while OnInputTriggerLeft steps only when a
		// usable genre lies to the left, so it stops at the first one.
		case MenuEvent.OnInputDownLeft:
			if (IsActive) {
				this.DecGenreIndex ();
			}
			break;

		case MenuEvent.OnInputTriggerLeft:
			if (IsActive) {
				if (MinUseItemGenre () < this.SelectedViewGenreIndex) {
					this.DecGenreIndex ();
				}
			}
			break;

		case MenuEvent.OnInputDownRight:
			if (IsActive) {
				this.IncGenreIndex ();
			}
			break;

		case MenuEvent.OnInputTriggerRight:
			if (IsActive) {
				// Same edge stop on the right: the selection steps only while a usable genre lies
				// beyond the current one.
				if (this.SelectedViewGenreIndex < MaxUseItemGenre ()) {
					this.IncGenreIndex ();
				}
			}
			break;

		case MenuEvent.OnInputDownUp:
			if (IsActive) {
				// Decrementing through the property lets the setter wrap -1 to the last row; the
				// result is then copied into SelectedItemIndex so the remembered row follows the
				// cursor.
				this.SelectedViewItemIndex--;
				this.SelectedItemIndex = this.SelectedViewItemIndex;
			}
			break;

		case MenuEvent.OnInputTriggerUp:
			if (IsActive) {
				// Stops at row 0 instead of wrapping.
				if (0 < this.SelectedViewItemIndex) {
					this.SelectedViewItemIndex--;
					this.SelectedItemIndex = this.SelectedViewItemIndex;
				}
			}
			break;

		case MenuEvent.OnInputDownDown:
			if (IsActive) {
				// Past the last selectable row, the setter wraps to 0.
				this.SelectedViewItemIndex++;
				this.SelectedItemIndex = this.SelectedViewItemIndex;
			}
			break;

		case MenuEvent.OnInputTriggerDown:
			// The bound is the genre's UseCount, so the cursor stops at the last usable row
			// instead of wrapping.
			if (this.SelectedViewItemIndex < this.WeaponsType[this.SelectedViewGenreIndex].UseCount - 1) {
				if (IsActive) {
					this.SelectedViewItemIndex++;
					this.SelectedItemIndex = this.SelectedViewItemIndex;
				}
			}
			break;

		case MenuEvent.OnInputDownEnter:
			if (IsActive && IsInput) {
				// Entries in notUse cannot be confirmed. SelectedEquipmentNo 0 or 1 chooses which
				// slot receives the weapon ID; any other value stores nothing, but the menu still
				// closes.
				if(((ItemPanelWeapon[])GenreWeapons [SelectedViewGenreIndex]) [SelectedViewItemIndex].State != SaveData.WeaponStates.notUse)
                {
					switch (Model.ViewModelReference.SelectedEquipmentNo) {
					case 0:
						Model.ViewModelReference.SelectedWeapon1 = this.ViewReference.SelectedItemProperty.Id;
						Subject.Notify (MenuEvent.OnEventEnter);
						break;
					case 1:
						Model.ViewModelReference.SelectedWeapon2 = this.ViewReference.SelectedItemProperty.Id;
						Subject.Notify (MenuEvent.OnEventEnter);
						break;
					}

					this.Close ();

					// The placement menu reopens next. In Quest mode it receives a QuestWeaponData
					// carrying the mode and level limit, while its WeaponID and UseIxion keep
					// their default values.
					switch(ViewReference.MenuMode)
					{
					case SourceType.Default:
						Subject.Notify (MenuEvent.OnEventEquipmentPlaceOpen);
						break;
					case SourceType.Quest:
						QuestWeaponData weaponData = new QuestWeaponData();
						weaponData.Type = ViewReference.MenuMode;
						weaponData.LimitWeaponLevel = ViewReference.LimitLevel;
						Subject.Notify (MenuEvent.OnEventEquipmentPlaceOpen, weaponData);
						break;
					}

					// IsActive is cleared again after Close, so input is ignored until an
					// equipment window event sets it back.
					IsActive = false;
                }
			}
			break;

		case MenuEvent.OnInputDownCancel:
			// Cancel leaves both slots unchanged and reopens the placement menu the same way
			// confirming does.
			if (IsActive && IsInput) {
				this.Close ();

				switch(ViewReference.MenuMode)
				{
				case SourceType.Default:
					Subject.Notify (MenuEvent.OnEventEquipmentPlaceOpen);
					break;
				case SourceType.Quest:
					QuestWeaponData weaponData = new QuestWeaponData();
					weaponData.Type = ViewReference.MenuMode;
					weaponData.LimitWeaponLevel = ViewReference.LimitLevel;
					Subject.Notify (MenuEvent.OnEventEquipmentPlaceOpen, weaponData);
					break;
				}

				Subject.Notify(MenuEvent.OnEventCancel);

				// キャンセル時は、装備中の武器で表示を元に戻す
				switch (ViewReference.SelectedEquipmentTargetNo) {
				// TargetInvalidFirst shares the first slot's branch, so its preview falls back to
				// SelectedWeapon1.
				case EquipmentNo.TargetInvalidFirst:
				case EquipmentNo.EquipmentFirst:
					UpdateWingDiverWeapon (Model.ViewModelReference.SelectedWeapon1);
					break;
				case EquipmentNo.Equipment2:
					UpdateWingDiverWeapon (Model.ViewModelReference.SelectedWeapon2);
					break;
				}
			}
			break;

		case MenuEvent.OnEventEquipmentWindowEnter:
			// IsActive is set just before the test, so the block always runs. data must be a boxed
			// EquipmentNo or the cast throws. The highlighted weapon is written into the chosen
			// slot immediately.
			IsActive = true;
			if(IsActive)
			{
				ViewReference.SelectedEquipmentTargetNo = (EquipmentNo)data;
				switch (ViewReference.SelectedEquipmentTargetNo) {
				case EquipmentNo.EquipmentFirst:
					Model.ViewModelReference.SelectedWeapon1 = this.ViewReference.SelectedItemProperty.Id;
					break;
				case EquipmentNo.Equipment2:
					Model.ViewModelReference.SelectedWeapon2 = this.ViewReference.SelectedItemProperty.Id;
					break;
				}
			}
			break;

		case MenuEvent.OnEventEquipmentWindowCancel:
			IsActive = true;
			break;

		case MenuEvent.OnEventWeaponSelectOpen:
			// Only reacts while the menu is hidden. The mode is reset to Default and changes only
			// when data is a QuestWeaponData; without such data the list is neither rebuilt nor
			// opened.
			if(!IsView)
			{
				ViewReference.MenuMode = SourceType.Default;
				if (data is QuestWeaponData) {
					QuestWeaponData questData = (QuestWeaponData)data;
					ViewReference.LimitLevel = questData.LimitWeaponLevel;
					ViewReference.UseIxion = questData.UseIxion;
					if(ViewReference.MenuMode != questData.Type)
					{	// ジエンド武器モードの変更の場合のみ置き換える
						ViewReference.MenuMode = questData.Type;
					}
					switch(ViewReference.MenuMode)
					{
					// Default mode rebuilds the list without restrictions; a WeaponID of -1 leaves
					// the cursor where it was.
					case SourceType.Default:
						// 武器リストの更新
						UpdateWeaponName ();
						// 表示カーソル位置を現在使用している武器に設定
						if( questData.WeaponID != -1 )
						{
							Debug.Log ("WeaponID:"+questData.WeaponID.ToString());
							this.SetCursorPositionWeaponID (questData.WeaponID);
						}

						// Open must follow the rebuild and cursor placement, because its refresh
						// reads the new tables.
						this.Open();
						this.Subject.Notify(MenuEvent.OnPropertyWeaponListInitialize);
						this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData);
						break;

					case SourceType.Quest:
						// Quest mode rebuilds with the level limit and the UseIxion flag, which
						// can turn entries into notUse.
						UpdateWeaponName (ViewReference.LimitLevel, ViewReference.UseIxion);
						if( questData.WeaponID != -1 )
						{
							Debug.Log ("WeaponID:"+questData.WeaponID.ToString());

							// The ID ranges tested here match those the restricted rebuild can
							// lock, though without its quest type check. Such an ID is replaced by
							// 2001 before the cursor is placed.
							if((questData.UseIxion == false &&
								questData.WeaponID >= 1001 && questData.WeaponID < 2000) ||(questData.WeaponID==11011))
							{	// 基本マスター武器が装備されていたらジエンドのノーマルステップアウトに
								questData.WeaponID=2001;
							}

							this.SetCursorPositionWeaponID (questData.WeaponID);
						}
						this.Open();
						this.Subject.Notify(MenuEvent.OnPropertyWeaponListInitialize);
						this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData);
						break;
					}
				}
			}
			break;

		case MenuEvent.OnEventWeaponSelectClose:
			if(IsView)
			{
				this.Close();
			}
			break;

		case MenuEvent.OnPropertyModelReferenceData:
			break;
		}
	}
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Initialize()
	{
		// The tables are rebuilt on every call, while the grid objects below are cloned only once,
		// sized by the first build's GenreMax and OneGenreItemMax.
		this.UpdateWeaponData();

		if (!IsInitialize)
        {
            // 武器の行数だけオブジェクトを複製して作成
			int genre = 0;
			int item = 0;

			// Cells are cloned genre by genre: one header, then OneGenreItemMax item cells
			// numbered from 0. Example: 3 genres of 5 items give 18 clones.
			foreach (var w in GenreWeapons)
			{
				item = 0;

				// 行頭のオブジェクトを作成
				GameObject HeaderCloneObject = MenuManagerBase.Clone(HeaderLinePrototype);
				LinesObcect.Add(HeaderCloneObject);
				WeaponItemManager HeaderWeaponItemManager =HeaderCloneObject.GetComponent<WeaponItemManager>();
				// The header gets ItemIndex 0 now, and its GenreIndex after the inner loop, both
				// from this genre's counters.
				HeaderWeaponItemManager.ItemIndex = item;

			    for (int i = 0; i < OneGenreItemMax; i++)
	            {
					// 行に含むオブジェクトを作成
					GameObject LineCloneObject = MenuManagerBase.Clone(ItemLinePrototype);
					WeaponItemManager LineWeaponItemManager = LineCloneObject.GetComponent<WeaponItemManager>();
					LineWeaponItemManager.GenreIndex = genre;
					LineWeaponItemManager.ItemIndex = item++;
			        LinesObcect.Add(LineCloneObject);
		        }

				HeaderWeaponItemManager.GenreIndex = genre++;
			}

			UnityEngine.UI.GridLayoutGroup grid =ItemPanel.GetComponent<UnityEngine.UI.GridLayoutGroup>();
			grid.constraintCount = GenreWeapons.Count;

			// The prototypes are hidden so that only the clones show; Open activates the clones.
			HeaderLinePrototype.SetActive(false);
			ItemLinePrototype.SetActive(false);
			ItemLinePrototype.SetActive(false);

            this.IsInitialize = true;

        	// Selection starts at genre 0, row 0. Because the genre setter returns early for an
        	// unchanged value, setting genre 0 when it is already 0 skips that setter's refresh,
        	// and the row assignment supplies it instead.
        	this.Subject.Notify(MenuEvent.OnPropertyWeaponListInitialize);
        	this.SelectedViewGenreIndex = 0;
        	this.SelectedViewItemIndex = 0;
        	this.Subject.Notify(MenuEvent.OnPropertyWeaponListSelectedItem);

        	IsInitialize = true;
            // The menu starts hidden and inactive until an open event arrives.
            IsActive = false;
            IsView = false;
        }
    }

	/// <summary>
	/// オープンします
	/// </summary>
	protected override void Open()
	{
		// Every cloned line is activated before the flags change, then the selected item's details
		// are refreshed and the views notified.
		foreach (var a in LinesObcect) {
			a.SetActive(true);
    	}

		IsActive = true;
		IsView = true;
		IsInput = true;

		SetSelectedItemPropertyFromModel();
    	Subject.Notify(MenuEvent.OnPropertyWeaponListSelectedItem);
	}

	/// <summary>
	/// クローズします
	/// </summary>
	protected override void Close()
	{
		// Clears all three flags; setting IsView to false fires the close animation unless the
		// menu is already hidden. The cloned lines stay active.
		IsActive = false;
		IsView = false;
		IsInput = false;
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	protected override void Start()
	{
		// The character preview starts on the weapon in the first equipment slot.
		UpdateWingDiverWeapon (Model.ViewModelReference.SelectedWeapon1);
	}

	/// <summary>
	///	更新処理
	/// </summary>
	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// 武器リストの更新
	/// </summary>
	private void UpdateWeaponName()
	{
		// Rebuilds GenreWeapons and WeaponsType from scratch. Master entries with TypeID -1 are
		// left out, and the rest are grouped by TypeID in ascending order, one group per genre.
		GenreWeapons.Clear ();
		WeaponsType.Clear ();

		// 全武器のGroupBy
		var genres =  Model.WeaponMaster.Where (item => item.TypeID != -1)
                                        .GroupBy(item => item.TypeID)
                                        .OrderBy(item => item.Key);

		GenreMax = genres.Count();
		// Every genre array is padded to the largest group's size: groups of 4, 6 and 5 items give
		// 6 slots each.
		OneGenreItemMax = genres.Max( item => item.Count() );


        for (int i = 0; i < GenreMax; i++)
        {
			// ジャンル文字を取得する
			string s = GetText ("WeaponType/Name" + genres.ElementAt(i).ElementAt (0).TypeID);
			// UseCount starts at 6 and is overwritten with the owned count once the genre's array
			// is built.
			WeaponsType.Add(new WeaponType()
			{
				NameString = s,
				LevelString = "Lv",
				UseCount = 6
			});


			ItemPanelWeapon[] itemPanels = new ItemPanelWeapon[OneGenreItemMax];

			for (int j = 0; j < OneGenreItemMax; j++)
			    {
				if(j < genres.ElementAt(i).Count())
					{
                    itemPanels[j] = new ItemPanelWeapon();
					itemPanels[j].Id = genres.ElementAt(i).ElementAt(j).ID;
					itemPanels[j].NameString = GetWeaponName (genres.ElementAt (i).ElementAt (j).ID);
					itemPanels[j].LevelString = genres.ElementAt(i).ElementAt(j).Level.ToString();
					itemPanels[j].State = Singleton<SaveData>.Instance.GetWeaponState(itemPanels[j].Id);
					// Unusable is mapped to notOwn, so such weapons sort and display as unowned.
					if (itemPanels[j].State == SaveData.WeaponStates.Unusable) { itemPanels[j].State = SaveData.WeaponStates.notOwn; }	// a reward not given yet

					// パッケージ版では選択できない武器を作らせないようにする。
					if (SystemManager.Instance.ChackAddContent_Steam () == false)
					{
						// When the add-content check returns false, any weapon with an ID above
						// 7000 is treated as unowned.
						if (7000 < itemPanels[j].Id)
						{
							itemPanels[j].State = SaveData.WeaponStates.notOwn;
						}
					}
                 }
                  else
                  {
                    // Padding slots get an entry with default field values, so every genre array
                    // has the same length.
                    itemPanels[j] = new ItemPanelWeapon(); 
                  }
			}


			// Each genre array lists entries not in notOwn first, ordered by numeric level, then
			// notOwn entries by ID. Example: owned levels 5, 2, 9 and unowned IDs 30, 10 give
			// levels 2, 5, 9 followed by IDs 10, 30. Levels are parsed as numbers, so 10 sorts
			// after 9.
			IEnumerable<ItemPanelWeapon> hasWeapon = itemPanels.Where (a => a.State != SaveData.WeaponStates.notOwn);
			IEnumerable<ItemPanelWeapon> orderWeaponEnumerable = hasWeapon.OrderBy(a => int.Parse(a.LevelString));	// レベル順に並べ替え
			// 所持していない武器
			IEnumerable<ItemPanelWeapon> notHasWeapon = itemPanels.Where (a => a.State == SaveData.WeaponStates.notOwn);
			IEnumerable<ItemPanelWeapon> notHasOrderWeaponEnumerable = notHasWeapon.OrderBy (a => a.Id);	// ID順に並べ替え

			// UseCount counts every entry not in notOwn, and both the trigger-down bound and the
			// genre wrap search rely on it.
			WeaponsType[i].UseCount = orderWeaponEnumerable.Count();
		    GenreWeapons.Add(orderWeaponEnumerable.Concat(notHasOrderWeaponEnumerable).ToArray());
		}
		// The two detail captions are reloaded from text on each rebuild.
		ViewReference.DetailConditionLevelTitle = GetText("WeaponLevel");
		ViewReference.DetailConditionScoreWeightTitle = GetText ("WeaponScoreWeight");
	}

	/// <summary>
	/// 武器リストの更新
	/// </summary>
	/// <param name="LimitWeaponLevel">Limit weapon level.</param>
	/// <param name="UseIxion">If set to <c>true</c> use ixion.</param>
	private void UpdateWeaponName(int LimitWeaponLevel,bool UseIxion)
	{
		// Uses the same grouping, padding and ordering as the unrestricted rebuild, plus two rules
		// that turn entries into notUse. Either rule applies to notOwn entries too, which then
		// move into the level-ordered first part of the array.
		GenreWeapons.Clear ();
		WeaponsType.Clear ();

		// 全武器のGroupBy
		var genres =  Model.WeaponMaster.Where (item => item.TypeID != -1)
			.GroupBy(item => item.TypeID)
			.OrderBy(item => item.Key);

		GenreMax = genres.Count();
		OneGenreItemMax = genres.Max( item => item.Count() );


		for (int i = 0; i < GenreMax; i++)
		{
			// ジャンル文字を取得する
			string s = GetText ("WeaponType/Name" + genres.ElementAt(i).ElementAt (0).TypeID);
			WeaponsType.Add(new WeaponType()
				{
					NameString = s,
					LevelString = "Lv",
					UseCount = 6
				});


			ItemPanelWeapon[] itemPanels = new ItemPanelWeapon[OneGenreItemMax];

			for (int j = 0; j < OneGenreItemMax; j++)
			{
				if(j < genres.ElementAt(i).Count())
				{
					itemPanels[j] = new ItemPanelWeapon();
					itemPanels[j].Id = genres.ElementAt(i).ElementAt(j).ID;
					itemPanels[j].NameString = GetWeaponName (genres.ElementAt (i).ElementAt (j).ID);
					itemPanels[j].LevelString = genres.ElementAt(i).ElementAt(j).Level.ToString();
					itemPanels[j].State = Singleton<SaveData>.Instance.GetWeaponState(itemPanels[j].Id);
					if (itemPanels[j].State == SaveData.WeaponStates.Unusable) { itemPanels[j].State = SaveData.WeaponStates.notOwn; }	// a reward not given yet

					// ジエンド選択時は基本マスター武器は選択不可
					if((QuestSelectMenuViewModel.questData.MainType == QuestStates.BossQuest &&
						UseIxion==false &&
						itemPanels[j].Id >= 1001 && itemPanels[j].Id < 2000) || (itemPanels[j].Id == 11011))
					{
						// In a BossQuest with UseIxion off, IDs 1001 to 1999 are locked; ID 11011
						// is locked in every quest.
						if(itemPanels[j].State != SaveData.WeaponStates.notUse)
						{	// 該当武器の選択肢なし
							itemPanels[j].State = SaveData.WeaponStates.notUse;
						}
					}

					// クエストランクで装備可能な武器制限
					if( LimitWeaponLevel != -1 && LimitWeaponLevel < int.Parse (itemPanels[j].LevelString) )
					{
						// A LimitWeaponLevel of -1 skips this rule; otherwise weapons above the
						// limit are locked. Example: with a limit of 20, a level 25 weapon becomes
						// notUse and a level 20 weapon stays.
						if(itemPanels[j].State != SaveData.WeaponStates.notUse)
						{	// 該当武器の選択肢なし
							itemPanels[j].State = SaveData.WeaponStates.notUse;
						}
					}
				}
				else
				{
					itemPanels[j] = new ItemPanelWeapon(); 
				}
			}


			IEnumerable<ItemPanelWeapon> hasWeapon = itemPanels.Where (a => a.State != SaveData.WeaponStates.notOwn);
			IEnumerable<ItemPanelWeapon> orderWeaponEnumerable = hasWeapon.OrderBy(a => int.Parse(a.LevelString));	// レベル順に並べ替え
			// 所持していない武器
			IEnumerable<ItemPanelWeapon> notHasWeapon = itemPanels.Where (a => a.State == SaveData.WeaponStates.notOwn);
			IEnumerable<ItemPanelWeapon> notHasOrderWeaponEnumerable = notHasWeapon.OrderBy (a => a.Id);	// ID順に並べ替え

			// UseCount here counts only entries that are neither notOwn nor notUse, while
			// GenreWeapons keeps the locked entries in the array.
			IEnumerable<ItemPanelWeapon> useWeapon = orderWeaponEnumerable.Where (a => a.State != SaveData.WeaponStates.notUse).OrderBy (a => int.Parse(a.LevelString));

			WeaponsType[i].UseCount = useWeapon.Count();
			GenreWeapons.Add(orderWeaponEnumerable.Concat(notHasOrderWeaponEnumerable).ToArray());
		}
		ViewReference.DetailConditionLevelTitle = GetText("WeaponLevel");
		ViewReference.DetailConditionScoreWeightTitle = GetText ("WeaponScoreWeight");
	}

	/// <summary>
	/// 武器情報データの更新
	/// </summary>
	private void UpdateWeaponData()
	{
		// Rebuilds the unrestricted list and gives each scrollbar one step per row or genre: 6
		// items and 4 genres give 6 vertical and 4 horizontal steps.
		UpdateWeaponName ();

        ScrollbarVirtical.numberOfSteps = OneGenreItemMax;
        ScrollbarHorizontal.numberOfSteps = GenreMax;
	}

	/// <summary>
	/// 値参照データにあるアイテムプロパティを、選択中アイテムのものにする
	/// </summary>
	private void SetSelectedItemPropertyFromModel()
	{
    	// Reads the ID at the selected cell and copies the matching master data into the shared
    	// SelectedItemProperty that the detail views display. When no master entry has that ID,
    	// the previous details stay.
    	int iId = ((ItemPanelWeapon[])GenreWeapons [SelectedViewGenreIndex]) [SelectedViewItemIndex].Id;
		var master = Model.WeaponMaster.Where(a => a.ID == iId).FirstOrDefault();
		if (master != null)
		{
			ViewReference.SelectedItemProperty.Id = master.ID;
			ViewReference.SelectedItemProperty.NameString = GetWeaponName (master.ID);
			// The score weight gets a percent sign, so 30 becomes "30%"; the text keys and the
			// sprite path are built from the ID.
			ViewReference.SelectedItemProperty.ScoreWeightString = master.ScoreWeight.ToString() + "%";
			ViewReference.SelectedItemProperty.LevelString = master.Level.ToString();
			ViewReference.SelectedItemProperty.DescriptionString = GetText("Weapon/" + master.ID + "/Description");
            ViewReference.SelectedItemProperty.PerformanceLString = GetText("Weapon/" + master.ID + "/PerformanceL");
            ViewReference.SelectedItemProperty.PerformanceRString = GetText("Weapon/" + master.ID + "/PerformanceR");
			ViewReference.SelectedItemProperty.ImageId = "Weapons/Weapon" + master.ID;

			// The character preview follows the highlighted weapon, not only the equipped one.
			UpdateWingDiverWeapon (iId);
		}
	}

	/// <summary>
	///  MenuManager上のWingDiverの武器表示を更新する
	/// </summary>
	private void UpdateWingDiverWeapon(int weaponId)
	{
		// The preview component is looked up by a fixed scene path on every call; when it is not
		// found, nothing happens.
		WeaponChanger weaponChanger = UiUtil.FindComponent<WeaponChanger>("MenuManager:MenuRoot/BGLayer/BGRoot/ViewPanel/WingDiverViewModel/WingDiver/NPC_WD");

		if (weaponChanger != null)
		{
        	// First throws when no master entry matches weaponId, so callers must pass an ID from
        	// the master list.
        	var master = Model.WeaponMaster.Where(a => a.ID == weaponId).First();

        	weaponChanger.OnWeaponSelected(null, master);
		}
	}

	/// <summary>
	/// 武器選択カーソル位置をwWeaponID武器選択表示する
	/// </summary>
	/// <param name="weaponId">Weapon identifier.</param>
	private void SetCursorPositionWeaponID(int weaponId)
	{
		// Searches genres, then rows, for the first entry with the given ID and moves the genre,
		// row and remembered row there; if nothing matches, the selection is left as it was.
		int iGenreBUP =SelectedViewGenreIndex;
		int iItemBUP = SelectedViewItemIndex;
		for (int i = 0; i < GenreWeapons.Count; i++) {
			for (int j = 0; j < ((ItemPanelWeapon[])GenreWeapons [i]).Length; j++) {
				if( weaponId == ((ItemPanelWeapon[])GenreWeapons [i])[j].Id )
				{
					// The genre setter first resets the row to the old SelectedItemIndex, then the
					// two row assignments below override it.
					SelectedViewGenreIndex = i;
					SelectedViewItemIndex = j;
					SelectedItemIndex = SelectedViewItemIndex;
					return;
				}
			}
		}
	}

	/// <summary>
	/// アイテムリストへの参照データ
	/// </summary>
	public ViewReferenceData ViewReference
	{
		get
        {
			// The reference data is created on first access and then shared, so every view reads
			// the same object.
			if (viewReference == null)
			{
				viewReference = new ViewReferenceData();
			}
			return viewReference;
        }
    }
    private ViewReferenceData viewReference;

	/// <summary>
	/// アイテムリストへの参照データ
	/// </summary>
	public class ViewReferenceData
	{
		/// <summary>
		/// 選択中の色選択タイトル
		/// </summary>
		public string ColoSelectTitle;

		/// <summary>
		/// 選択中の武器タイトル
		/// </summary>
		public string[] WeaponTitle = new string[2];

		/// <summary>
		/// 選択中の武器名
		/// </summary>
		public string[] WeaponName = new string[2];

		/// <summary>
		/// 選択中の武器レベル
		/// </summary>
		public string[] WeaponLevel = new string[2];

		/// <summary>
		/// 選択中の武器レベルタイトル
		/// </summary>
		public string DetailConditionLevelTitle;

		/// <summary>
		/// 選択中の武器重要タイトル
		/// </summary>
		public string DetailConditionScoreWeightTitle;

		/// <summary>
		/// 武器ID
		/// </summary>
		public int[] Id = new int[2];

		/// <summary>
		/// 選択メニューでの装備種別。
		/// </summary>
		public EquipmentNo SelectedEquipmentTargetNo {
			get {
				return selectedEquipmentTargetNo;
			}
			set {
				selectedEquipmentTargetNo = value;
			}
		}
		private EquipmentNo selectedEquipmentTargetNo;

		/// <summary>
		/// 選択中アイテム
		/// </summary>
		public SelectedWeapon SelectedItemProperty {
            get
            {
                // Created on first access and reused, so the view model's writes and the detail
                // views' reads use one instance.
                if (selectedItemProperty == null)
                {
                    selectedItemProperty = new SelectedWeapon();
                }
                return selectedItemProperty;
            }
        }
        private SelectedWeapon selectedItemProperty;

		/// <summary>
		/// 選択装備配置選択メニューアイテムIndex
		/// </summary>
		public int SelectedEquipmentPlaceItemIndex {
			get {
				return selectedEquipmentPlaceItemIndex;
			}
			set{
				// Kept within 0..2, so -1 becomes 0 and 5 becomes 2; an unchanged value returns
				// early.
				if (selectedEquipmentPlaceItemIndex == value) {
					return;
				}

				if (value < 0) {
					value = 0;
				}
				if (3 <= value) {
					value = 2;
				}

				selectedEquipmentPlaceItemIndex = value;
			}
		}
		private int selectedEquipmentPlaceItemIndex;	// 装備配置

        /// <summary>
		/// 武器選択モード
        /// </summary>
		public SourceType MenuMode {
			get
			{
				return menuMode;
			}
			set
			{
				menuMode=value;
			}
		}
		private SourceType menuMode;
		/// <summary>
		/// 表示武器制限レベル
		/// </summary>
		public int LimitLevel {
			get
			{
				return limitLevel;
			}
			set
			{
				limitLevel=value;
			}
		}
		private int limitLevel;
		/// <summary>
		/// ジエンド適用オプション
		/// </summary>
		public bool UseIxion {
			get
			{
				return useIxion;
			}
			set
			{
				useIxion=value;
			}
		}
		private bool useIxion;

	}
}
