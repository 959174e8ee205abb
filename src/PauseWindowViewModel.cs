/*
 * Runs the pause window. Opening it loads the title and four item labels, publishes them to the
 * views, and shows either a language-matched controls image or, in quest mode, the quest's title
 * and description. Up/down input moves a wrapping selection, and Enter acts on it: return to the
 * game, hand over to the period-select window, retreat, or switch to game settings. IsPeriodSelect
 * records the hand-over so that the period window's cancel, which raises OnEventPauseMenuActive,
 * reopens this window.
 */
using UnityEngine;
using UnityEngine.UI;
public class PauseWindowViewModel : ViewModelBase
{
	[SerializeField, Tooltip("MenuManager")]
	private PauseMenuManager Model;
	private Animator windowAnimator = null;
	/// <summary>
	/// Set to true only when ReSortie passes control to the period-select window.
	/// </summary>
	private bool IsPeriodSelect;
	private PauseWindowViewModel.ViewReferenceData viewReference = null;
	protected override bool IsView
	{
		get
		{
			return this.isView;
		}
		set
		{
			this.WindowAnimator.SetBool("IsOpen", value);
			this.isView = value;
		}
	}

	private Animator WindowAnimator
	{
		get
		{
			if (null == this.windowAnimator)
			{
				this.windowAnimator = GetComponent<Animator>();
			}
			return this.windowAnimator;
		}
	}

	protected override void Start()
	{
	}

	protected override void Update()
	{
		base.Update();
	}

	protected override void Open()
	{
		IsActive = true;
		IsView = true;
		IsInput = true;
		// Cleared on every open, so a later OnEventPauseMenuActive is ignored until ReSortie is
		// chosen again.
		IsPeriodSelect = false;
		InitializeViewReference();
		Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
		Debug.Log("Pause Open");
		Debug.Log("StartMissonNo:" + SingletonMonoBehaviour<CommonData>.Instance.StartMissionNo + "  MissionNo:" + SingletonMonoBehaviour<CommonData>.Instance.MissionNo);
		Debug.Log("StartPeriod:" + SingletonMonoBehaviour<CommonData>.Instance.StartPeriod + "  Period:"+ SingletonMonoBehaviour<CommonData>.Instance.Period);
		Debug.Log("CommonData.Instance.Difficulty:"+ SingletonMonoBehaviour<CommonData>.Instance.Difficulty);
		// These Transform.Find paths must exist under this object. All nine controls images are
		// hidden and both quest texts cleared before one of them is chosen below.
		GameObject ControlsJImageSteamObj = transform.Find("ControlsJImagePanel/ControlsJImageSteam").gameObject;
		GameObject ControlsCImageSteamObj = transform.Find("ControlsJImagePanel/ControlsCImageSteam").gameObject;
		GameObject ControlsEImageSteamObj = transform.Find("ControlsJImagePanel/ControlsEImageSteam").gameObject;
		GameObject ControlsJImageObj = transform.Find("ControlsJImagePanel/ControlsJImage").gameObject;
		GameObject ControlsCImageObj = transform.Find("ControlsJImagePanel/ControlsCImage").gameObject;
		GameObject ControlsEImageObj = transform.Find("ControlsJImagePanel/ControlsEImage").gameObject;
		GameObject ControlsJImage_USEUObj = transform.Find("ControlsJImagePanel/ControlsJImage_US&EU").gameObject;
		GameObject ControlsCImage_USEUObj = transform.Find("ControlsJImagePanel/ControlsCImage_US&EU").gameObject;
		GameObject ControlsEImage_USEUObj = transform.Find("ControlsJImagePanel/ControlsEImage_US&EU").gameObject;
		GameObject QuestTitleTextObj = transform.Find("ControlsJImagePanel/QuestText/QuestTitleText").gameObject;
		GameObject QuestDescriptionTextObj = transform.Find("ControlsJImagePanel/QuestText/QuestDescriptionText").gameObject;
		ControlsJImageSteamObj.SetActive(false);
		ControlsCImageSteamObj.SetActive(false);
		ControlsEImageSteamObj.SetActive(false);
		ControlsJImageObj.SetActive(false);
		ControlsCImageObj.SetActive(false);
		ControlsEImageObj.SetActive(false);
		ControlsJImage_USEUObj.SetActive(false);
		ControlsCImage_USEUObj.SetActive(false);
		ControlsEImage_USEUObj.SetActive(false);
		QuestTitleTextObj.GetComponent<Text>().text = string.Empty;
		QuestDescriptionTextObj.GetComponent<Text>().text = string.Empty;
		// Outside quest mode, Japanese and Chinese get their own Steam controls image and every
		// other language gets the E variant. The US&EU images stay hidden in this method.
		if (QuestSelectMenuViewModel.questFlag  == false)
		{
			if (Singleton<SaveData>.Instance.TextLanguage == Languages.Japanese)
			{
				ControlsJImageSteamObj.SetActive(true);
			}
			else if (Singleton<SaveData>.Instance.TextLanguage == Languages.Chinese)
			{
				ControlsCImageSteamObj.SetActive(true);
			}
			else
			{
				ControlsEImageSteamObj.SetActive(true);
			}
		}
		else
		{
			QuestTitleTextObj.GetComponent<Text>().text = QuestSelectMenuViewModel.questData.Title;
			QuestDescriptionTextObj.GetComponent<Text>().text = QuestSelectMenuViewModel.questData.Description;
		}
	}

	protected override void Close()
	{
		IsActive = false;
		IsView = false;
		IsInput = false;
	}
	public override void OnNotify(MenuEvent eventType, object data)
	{
		switch (eventType)
		{
			case MenuEvent.OnEventPauseMenuOpen:
				Open();
				break;
			case MenuEvent.OnEventPauseMenuClose:
				Close();
				break;
			case MenuEvent.OnEventPauseMenuActive:
				// Reopens only after a ReSortie hand-over, so a period-select cancel returns here
				// while other senders of this event leave the window closed.
				if (IsPeriodSelect)
				{
					Open();
				}
				break;
			case MenuEvent.OnEventPauseMenuNoActive:	
				break;
			case MenuEvent.OnEventPauseMenuIndexClear:
				// The setter raises OnEventMoveCursor only if the index was not already 0.
				ViewReference.SelectedMenuIndex = 0;
				break;
			case MenuEvent.OnInputDownUp:
			case MenuEvent.OnInputTriggerUp:
				if (IsActive && IsInput)
				{
					ViewReference.SelectedMenuIndex--;
					Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				}
				break;
			case MenuEvent.OnInputDownDown:
			case MenuEvent.OnInputTriggerDown:
				if (IsActive && IsInput)
				{
					ViewReference.SelectedMenuIndex++;
					Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				}
				break;
			case MenuEvent.OnInputDownEnter:
				if (IsActive && IsInput)
				{
					// Cases follow PauseMenu order: Return, ReSortie, Retreat, GameSetting. Each
					// case closes the window first; ReSortie sets IsPeriodSelect before closing
					// and opening period select.
					switch (this.ViewReference.SelectedMenuIndex)
					{
						case 0:	
							Close();
							this.Model.PauseReturn();
							this.Model.CancelMenuMode();
							Subject.Notify(MenuEvent.OnEventEnter, 0);
							break;
						case 1:			
							IsPeriodSelect = true;
							Close();
							Subject.Notify(MenuEvent.OnEventPeriodSelectMenuOpen, 0);
							Subject.Notify(MenuEvent.OnEventEnter, 0);
							break;
						case 2:
							Close();
							// Quest mode uses the quest-specific retreat on the manager.
							if (QuestSelectMenuViewModel.questFlag == false)
							{
								this.Model.PauseRetreat();
							}
							else
							{
								this.Model.PauseRetreat_Quest();
							}
							Subject.Notify(MenuEvent.OnEventEnter, 0);
							break;
						case 3:
							Close();
							this.ModelObject.SetMenuMode(OperationsHeadquartersMenu.GameSetting);
							Subject.Notify(MenuEvent.OnEventEnter, 0);
							break;
						default:
							break;
					}
				}
				break;
			case MenuEvent.OnInputDownPause:
			// The pause button and cancel both close the window, leave menu mode and resume the
			// game.
			case MenuEvent.OnInputDownCancel:
				if (IsActive && IsInput)
				{
					Close();
					this.Model.CancelMenuMode();
					this.Model.PauseReturn();
					Subject.Notify(MenuEvent.OnEventCancel, 0);
				}
				break;
			default:
				break;
		}
	}

	protected override void Initialize()
	{
		IsActive = false;
		IsView = false;
		IsInput = false;
		InitializeViewReference();
	}

	/// <summary>
	/// Labels are written into MenuTitle by PauseMenu index, which PauseWindowMenuTextView reads
	/// back through its own Index.
	/// </summary>
	private void InitializeViewReference()
	{
		ViewReference.PauseTitle = GetText("PauseMenu/Title");
		ViewReference.MenuTitle[(int)ViewReferenceData.PauseMenu.Return] = GetText("PauseMenu/ReturnGame");
		ViewReference.MenuTitle[(int)ViewReferenceData.PauseMenu.ReSortie] = GetText("PauseMenu/ReSortie");
		ViewReference.MenuTitle[(int)ViewReferenceData.PauseMenu.Retreat] = GetText("PauseMenu/Retreat");
		ViewReference.MenuTitle[(int)ViewReferenceData.PauseMenu.GameSetting] = GetText("PauseMenu/GameSetting");
	}
	
	/// <summary>
	/// Created lazily with a back reference that the SelectedMenuIndex setter uses to raise events.
	/// </summary>
	public ViewReferenceData ViewReference
	{
		get
		{
			if (this.viewReference == null)
			{
				this.viewReference = new ViewReferenceData(this);
			}
			return this.viewReference;
		}
	}
	
	public class ViewReferenceData
	{
		public enum PauseMenu
		{
			Return,
			ReSortie,
			Retreat,
			GameSetting,
			Total,
		}
		private PauseWindowViewModel Parent;
		public string PauseTitle;
		/// <summary>
		/// Sized by Total, the count of real items, which gives slots 0 to 3.
		/// </summary>
		public string[] MenuTitle = new string[(int)PauseMenu.Total];
		private int selectedMenuIndex = 0;
		
		private ViewReferenceData() { }
		public ViewReferenceData(PauseWindowViewModel parent)
		{
			this.Parent = parent;
		}

		/// <summary>
		/// Wraps at both ends against Total, which is 4 items. Stepping up from 0 gives -1, stored
		/// as 3, and stepping down from 3 gives 4, stored as 0. Move events fire only on a real
		/// change.
		/// </summary>
		public int SelectedMenuIndex
		{
			get
			{
				return this.selectedMenuIndex;
			}
			set
			{
				if (value < 0)
				{
					value = (int)PauseMenu.Total - 1;
				}
				else if ((int)PauseMenu.Total <= value)
				{
					value = 0;
				}
				if (this.selectedMenuIndex != value)
				{
					this.Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
				}
				this.selectedMenuIndex = value;
			}
		}
	}
}
