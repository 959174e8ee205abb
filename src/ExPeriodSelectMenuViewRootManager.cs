/*
 * Runs the extra period-select window as an observer of MenuEvent notifications. The ExPeriod open
 * and close events show or hide it through the animator's IsOpen flag. The active events change
 * IsActive. Up, down, enter and cancel input work only while IsActive and IsInput are both true.
 * Each change through SelectPeriod is clamped and written to the view model. Enter and cancel then
 * call the view model and notify the subject so other menus can respond.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExPeriodSelectMenuViewRootManager : MenuManagerBase
{
    private Animator windowAnimator = null;

    [SerializeField]
    private MissionSelectViewModel ViewModel;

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

    /// <summary>
    /// 選択位置を保持する
    /// </summary>
    private Periods selectPeriodIndex = 0;

    protected override bool IsView
    {
        get
        {
            return isView;
        }

        set
        {
            // The animator's IsOpen bool plays the window's open or close animation.
            WindowAnimator.SetBool("IsOpen", value);
            isView = value;
        }
    }

    public override void OnNotify(MenuEvent eventType, object data)
    {
        switch (eventType)
        {
            case MenuEvent.OnEventExPeriodSelectOpen:
                {
                    Open();
                    break;
                }

            case MenuEvent.OnEventExPeriodSelectClose:
                {
                    Close();
                    break;
                }

            case MenuEvent.OnEventExPeriodSelectActive:
                {
                    // Active alone leaves IsInput false, so arrow, enter and cancel input stay
                    // ignored until Open sets it.
                    IsActive = true;
                    IsInput = false;
                    break;
                }

            case MenuEvent.OnEventExPeriodSelectNoActive:
                {
                    IsActive = false;
                    IsInput = false;
                    break;
                }


            case MenuEvent.OnInputDownUp:
            case MenuEvent.OnInputTriggerUp:
                if (IsActive && IsInput)
                {
                    // Goes through the clamping setter. Moving up from value 0 gives -1, which is
                    // stored as begining.
                    SelectPeriod--;
                }
                break;

            case MenuEvent.OnInputDownDown:
            case MenuEvent.OnInputTriggerDown:
                if (IsActive && IsInput)
                {
                    SelectPeriod++;
                }
                break;

            case MenuEvent.OnInputDownEnter:
                if (IsActive && IsInput)
                {
                    // The selection is written again before PeriodSelectEnter so the view model
                    // holds the period being confirmed.
                    ViewModel.SetSelectedMissionMissionPeriod(SelectPeriod);
                    ViewModel.PeriodSelectEnter();
                    Subject.Notify(MenuEvent.OnEventEnter, (int)0);
                }
                break;

            case MenuEvent.OnInputDownCancel:
                if (IsActive && IsInput)
                {
                    ViewModel.PeriodSelectCancel();
                    Subject.Notify(MenuEvent.OnEventCancel, (int)0);
                }
                break;

            case MenuEvent.OnPropertyViewModelReferenceData:
                {
                    // Reloads the index from the view model. The setter then writes the clamped
                    // value straight back.
                    SelectPeriod = ViewModel.ViewReference.SelectedPeriodMenuIndex;
                    break;
                }

            default:
                break;
        }
    }

    protected override void Close()
    {
        IsActive = false;
        IsView = false;
        IsInput = false;
    }

    protected override void Initialize()
    {
        
    }

    /// <summary>
    /// Pushes the selection kept from the last time the window was open, so the view model matches
    /// what the window shows.
    /// </summary>
    protected override void Open()
    {
        // 見せている画面から渡された選択肢を代入する
        ViewModel.SetSelectedMissionMissionPeriod(SelectPeriod);

        IsActive = true;
        IsView = true;
        IsInput = true;
    }

    protected override void Start()
    {
        // Stays hidden and inactive until an open event arrives.
        IsActive = false;
        IsView = false;
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// 現在画面上で選択しているPeriod
    /// </summary>
    public Periods SelectPeriod
    {
        get
        {
            // The backing field starts at the Periods value 0 and otherwise changes only through
            // this setter.
            return selectPeriodIndex;
        }
        set
        {
            // Out-of-range ints are clamped: below 0 becomes begining, above 2 becomes boss. So
            // pressing down at 2 gives 3, which is stored as boss.
            if ((int)value < 0)
            {
                value = Periods.begining;
            }
            else if (2 < (int)value)
            {
                value = Periods.boss;
            }

            selectPeriodIndex = value;

            // データを更新する
            ViewModel.SetSelectedMissionMissionPeriod(value);
        }
    }
}
