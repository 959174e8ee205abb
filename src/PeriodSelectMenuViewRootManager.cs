/*
 * Runs the period-select window as an observer of MenuEvent notifications. OnEventPeriodSelectOpen
 * and Close show or hide it through the animator's IsOpen flag. The active events change IsActive.
 * Up, down, enter and cancel input count only while IsActive and IsInput are both true. Each
 * SelectPeriod change is clamped and passed to the view model. Enter and cancel call the view
 * model and then notify the subject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PeriodSelectMenuViewRootManager : MenuManagerBase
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
            // IsOpen on the window animator plays the open or close animation.
            WindowAnimator.SetBool("IsOpen", value);
            isView = value;
        }
    }

    public override void OnNotify(MenuEvent eventType, object data)
    {
        switch(eventType)
        {
            case MenuEvent.OnEventPeriodSelectOpen:
                {
                    Open();
                    break;
                }

            case MenuEvent.OnEventPeriodSelectClose:
                {
                    Close();
                    break;
                }

            case MenuEvent.OnEventPeriodSelectActive:
                {
                    // Being made active does not enable input. Only Open sets IsInput true.
                    IsActive = true;
                    IsInput = false;
                    break;
                }

            case MenuEvent.OnEventPeriodSelectNoActive:
                {
                    IsActive = false;
                    IsInput = false;
                    break;
                }


            case MenuEvent.OnInputDownUp:
            case MenuEvent.OnInputTriggerUp:
                if (IsActive && IsInput)
                {
                    // The setter clamps the result. Up from value 0 gives -1, which is stored as
                    // begining.
                    SelectPeriod--;
                }
                break;

            case MenuEvent.OnInputDownDown:
            case MenuEvent.OnInputTriggerDown:
                if (IsActive && IsInput)
                {
                    // Down from 2 gives 3, which the setter stores as boss.
                    SelectPeriod++;
                }
                break;

            case MenuEvent.OnInputDownEnter:
                if (IsActive && IsInput)
                {
                    // Re-sends the selection so PeriodSelectEnter sees the period being confirmed.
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
                    // Syncs from the view model's index. The setter writes the clamped value back
                    // to the view model.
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
    /// Writes the selection kept since the window was last open, so the view model agrees with the
    /// display.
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
        // Starts hidden and inactive until an open event.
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
            // the setter.
            return selectPeriodIndex;
        }
        set
        {
            // Clamps by int value: below 0 becomes begining and above 2 becomes boss.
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
