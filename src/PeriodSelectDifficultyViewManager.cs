/*
 * Holds the chosen difficulty for the period-select screen and clears it each time the section
 * opens. OnNotify ignores every event, so this manager does not respond to menu input itself.
 * SelectDifficulty clamps an incoming value and passes it to the view model.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PeriodSelectDifficultyViewManager : MenuManagerBase
{
    [SerializeField]
    private MissionSelectViewModel ViewModel;

    /// <summary>
    /// 選択位置を保持する
    /// </summary>
    private Difficulties selectDifficultyIndex = Difficulties.None;
    

    protected override bool IsView
    {
        get
        {
            return isView;
        }

        set
        {
            isView = value;
        }
    }

    public override void OnNotify(MenuEvent eventType, object data)
    {
       
    }

    protected override void Close()
    {
        IsActive = false;
        IsView = false;
    }

    protected override void Initialize()
    {
       
    }

    protected override void Open()
    {
        // 前回選択したデータを忘れる
        selectDifficultyIndex = Difficulties.None;
        // The field was set directly, so None skips the setter's clamp. None goes to the view
        // model before any earlier difficulty choice is cancelled.
        ViewModel.SetSelectedMissionMissionDifficulty(SelectDifficulty);

        ViewModel.DifficultySelectCancel();

        // The section opens shown but inactive and without input.
        IsActive = false;
        IsView = true;
        IsInput = false;
    }

    protected override void Start()
    {
        IsActive = false;
        IsView = false;
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// 現在画面上で選択しているDifficulty
    /// </summary>
    public Difficulties SelectDifficulty
    {
        get
        {
            return selectDifficultyIndex;
        }
        set
        {
            // Below 0 becomes Easy and above 4 becomes Inferno, so an int 5 is stored as Inferno.
            if ((int)value < 0)
            {
                value = Difficulties.Easy;
            }
            else if (4 < (int)value)
            {
                value = Difficulties.Inferno;
            }

            selectDifficultyIndex = value;

            // データを更新する
            ViewModel.SetSelectedMissionMissionDifficulty(value);
        }
    }
}
