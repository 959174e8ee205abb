/*
 * Runs the pause menu's period-select window. Opening it builds a table of period labels up to the
 * furthest period reached, and up/down input moves a wrapping selection over that table. Every
 * change is published with OnPropertyViewModelReferenceData so the cursor and text views re-read
 * ViewReference. Confirming a period writes it to CommonData and re-sorties through the
 * PauseMenuManager, while cancelling asks the pause and game-over windows to reactivate before
 * closing. In quest mode the window is skipped and the quest re-sortie runs directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PauseMenuPeriodSelectMenuViewModel : ViewModelBase
{
	[SerializeField, Tooltip("MenuManager")]
	private PauseMenuManager Model;
	private Animator windowAnimator = null;
	private PauseMenuPeriodSelectMenuViewModel.ViewReferenceData viewReference = null;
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

	/// <summary>
	/// The reference data is rebuilt before the notification so the views read the current labels
	/// and period count.
	/// </summary>
	protected override void Open()
	{
		this.IsActive = true;
		this.IsView = true;
		this.IsInput = true;
		this.InitializeViewReference();
		this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
		GameObject PeriodTitle = transform.Find("PeriodTitleText").gameObject;
		PeriodTitle.GetComponent<Text>().text = this.GetText("MissionInformation/PeriodSelect/PeriodTitle");
	}

	protected override void Close()
	{
		IsActive = false;
		IsView = false;
		IsInput = false;
	}

	/// <summary>
	/// Takes the later of the running mission's period and the saved progress. On both sides
	/// missionClear is mapped to boss and none to begining, and then one label is added per enum
	/// value from 0 up to the result. Example: the game reports middle and the save reports
	/// missionClear, so the save becomes boss, boss is the greater, and labels cover every value
	/// through boss.
	/// </summary>
	private void InitializePeriodText()
	{
		this.ViewReference.PeriodText.Clear();
		Periods period;

		GameStatus VarietyOfGame = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
		Periods GSPeriod = VarietyOfGame.GetPeriod(-1);
		Periods SP = Singleton<SaveData>.Instance.GetProgress(SingletonMonoBehaviour<CommonData>.Instance.Difficulty, SingletonMonoBehaviour<CommonData>.Instance.MissionNo);

		if (GSPeriod == Periods.missionClear) { GSPeriod = Periods.boss; }
		if (GSPeriod == Periods.none) { GSPeriod = Periods.begining; }

		if (SP == Periods.missionClear) { SP = Periods.boss; }
		if (SP == Periods.none) { SP = Periods.begining; }
		Debug.Log("GSPeriod[" + GSPeriod + ":Save[" + SP);
		if (GSPeriod < SP)
		{
			period = SP;
		}
		else
		{
			period = GSPeriod;
		}
		Debug.Log("Difficulty:" + SingletonMonoBehaviour<CommonData>.Instance.Difficulty + " MissionNo:" + SingletonMonoBehaviour<CommonData>.Instance.MissionNo + " ClearPeriod : " + period);
		for (int i = 0; i <= (int) period; i++)
		{
			this.ViewReference.PeriodText.Add((Periods)i, this.GetText("Common/Period/" + (Periods)i));
		}
	}
	public override void OnNotify(MenuEvent eventType, object data)
	{
		switch (eventType)
		{
			// With questFlag set, the window is never shown; the quest re-sortie starts and
			// OnEventEnter is raised instead.
			case MenuEvent.OnEventPeriodSelectMenuOpen:
				if (QuestSelectMenuViewModel.questFlag == false)
				{
					Open();
				}
				else
				{
					this.Model.PauseReSortie_Quest();
					Subject.Notify(MenuEvent.OnEventEnter, 0);
				}
				break;
			case MenuEvent.OnEventPeriodSelectMenuClose:
				Close();
				break;
			case MenuEvent.OnEventPeriodSelectMenuActive:
				IsActive = true;
				IsInput = true;
				break;
			case MenuEvent.OnEventPeriodSelectMenuNoActive:
				break;
			case MenuEvent.OnInputDownUp:
			case MenuEvent.OnInputTriggerUp:
				if (this.IsActive && this.IsInput)
				{
					ViewReference.SelectedPeriodMenuIndex--;
					this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				}
				break;
			case MenuEvent.OnInputDownDown:
			case MenuEvent.OnInputTriggerDown:
				if (this.IsActive && this.IsInput)
				{
					ViewReference.SelectedPeriodMenuIndex++;
					this.Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				}
				break;
			case MenuEvent.OnInputDownEnter:
				// Enter is ignored in quest mode. Each listed period closes the window and stores
				// the period in CommonData before PauseReSortie, then raises OnEventEnter.
				if (this.IsActive && this.IsInput && QuestSelectMenuViewModel.questFlag == false)
				{
					switch (this.ViewReference.SelectedPeriodMenuIndex)
					{
						case Periods.begining:
							Close();
							SingletonMonoBehaviour<CommonData>.Instance.Period = Periods.begining;
							this.Model.PauseReSortie();
							Subject.Notify(MenuEvent.OnEventEnter, 0);
							break;
						case Periods.middle:
							Close();
							SingletonMonoBehaviour<CommonData>.Instance.Period = Periods.middle;
							this.Model.PauseReSortie();
							Subject.Notify(MenuEvent.OnEventEnter, 0);
							break;
						case Periods.boss:
							Close();
							SingletonMonoBehaviour<CommonData>.Instance.Period = Periods.boss;
							this.Model.PauseReSortie();
							Subject.Notify(MenuEvent.OnEventEnter, 0);
							break;
						default:
							break;
					}
				}
				break;

			// Both the pause and game-over windows are asked to reactivate. PauseWindowViewModel
			// reopens only if it handed control here through its ReSortie option.
			case MenuEvent.OnInputDownCancel:
				if (this.IsActive && this.IsInput)
				{
					Subject.Notify(MenuEvent.OnEventPauseMenuActive, 0);
					Subject.Notify(MenuEvent.OnEventGameOverMenuActive, 0);
					Subject.Notify(MenuEvent.OnEventCancel, 0);
					Close();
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

	private void InitializeViewReference()
	{
		ViewReference.GameOverTitle = GetText("MissionInformation/PeriodSelect/PeriodTitle");
		InitializePeriodText();
	}
	
	/// <summary>
	/// Created on first use with a back reference, so its setter can raise events through the
	/// parent's Subject.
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
		public enum PeriodMenu
		{
			begining,
			middle,
			boss,
			Total,
		}
		private PauseMenuPeriodSelectMenuViewModel Parent;
		public string GameOverTitle;
		private Periods selectedPeriodMenuIndex = Periods.begining;
		public Dictionary<Periods, string> periodText;
		private ViewReferenceData() { }
		public ViewReferenceData(PauseMenuPeriodSelectMenuViewModel parent)
		{
			this.Parent = parent;
		}
		/// <summary>
		/// Wraps against PeriodText.Count, so InitializePeriodText must have run first. With 2
		/// entries, stepping up from index 0 gives -1, which becomes 1; stepping down from 1 gives
		/// 2, which becomes 0. OnEventMoveCursor fires only when the index actually changes, so
		/// with a single entry no move event is raised.
		/// </summary>
		public Periods SelectedPeriodMenuIndex
		{
			get
			{
				return this.selectedPeriodMenuIndex;
			}
			set
			{
				if ((int)value < 0)
				{
					value = (Periods)PeriodText.Count - 1;
				}
				else if (PeriodText.Count <= (int)value)
				{
					value = 0;
				}
				if (this.selectedPeriodMenuIndex != value)
				{
					this.Parent.Subject.Notify(MenuEvent.OnEventMoveCursor, 0);
				}
				this.selectedPeriodMenuIndex = value;
			}
		}

		public Dictionary<Periods, string> PeriodText
		{
			get
			{
				if (periodText == null)
				{
					periodText = new Dictionary<Periods, string>();
				}
				return periodText;
			}
		}
	}
}
