/*
 * Slides a cursor image beside the period panels, and shows it once the menu has reached period
 * selection. UpdateView sets visibility from MenuMode, turns the child effect panel on only during
 * period selection, and stores the position of the panel whose PeriodSelectMenuNameTextView Index
 * equals the selected period. Update eases the cursor toward that position each frame, and
 * TargetLocalPosition carries it between the two.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PeriodSelectMenuCursorView: ViewImageBase<MissionSelectViewModel>
{
    /// <summary>
    /// Candidate panels. Each needs a PeriodSelectMenuNameTextView on itself or a child.
    /// </summary>
    [SerializeField]
    private List<GameObject> Panel = new List<GameObject>();

    private Image cursorImage = null;
    /// <summary>
    /// Zero until UpdateView matches a panel, so until then Update pulls the cursor toward local y
    /// 0.
    /// </summary>
    private Vector3 TargetLocalPosition;

    private GameObject effectPanel = null;

    protected override bool IsView
    {
        get
        {
            return isView;
        }

        set
        {
            // Visibility only changes the CanvasGroup alpha, so the cursor keeps its layout while
            // hidden.
            if (value)
            {
                GetComponent<CanvasGroup>().alpha = 1.0f;
            }
            else
            {
                GetComponent<CanvasGroup>().alpha = 0.0f;
            }
            isView = value;
        }
    }

    private Image CursorImage
    {
        get
        {
            if (null == cursorImage)
            {
                cursorImage = GetComponent<Image>();
            }

            return cursorImage;
        }
    }

    private GameObject EffectPanel
    {
        get
        {
            if (null == effectPanel)
            {
                effectPanel = transform.Find("EffectPanel").gameObject;
            }

            return effectPanel;
        }
    }

    // Update is called once per frame
    protected override void Update ()
    {       
            base.Update();

        // 遅延表示
        if (gameObject.transform.localPosition.y != TargetLocalPosition.y)
        {
            // Moves halfway each frame. From y -40 toward 0 the steps are -20, -10, -5, -2.5,
            // -1.25, then a snap to 0. x is set to the target at once.
            float moveOffsetY = (gameObject.transform.localPosition.y + TargetLocalPosition.y) / 2.0f;
            Vector3 NextMovePosition = new Vector3(TargetLocalPosition.x, moveOffsetY);

            // Checks the distance before this step. Within 1 unit it lands exactly, which ends the
            // movement branch.
            if (1.0f > Mathf.Abs(gameObject.transform.localPosition.y - TargetLocalPosition.y))
            {
                NextMovePosition.y = TargetLocalPosition.y;
            }

            gameObject.transform.localPosition = NextMovePosition;
        }
    }

    protected override void UpdateView(object data)
    {
        // メニューの状態に合わせて、カーソル表示をする
        if((int)MissionSelectViewModel.MissionMenuMode.PeriodSelect <= (int)ViewModelObject.ViewReference.MenuMode)
        {
            // The int comparison shows the cursor in PeriodSelect and in every later mode with a
            // higher value.
            IsView = true;
        }
        else
        {
            IsView = false;
        }

        if (ViewModelObject.ViewReference.MenuMode == MissionSelectViewModel.MissionMenuMode.PeriodSelect)
        {
            EffectPanel.SetActive(true);
        }
        else
        {
            EffectPanel.SetActive(false);
        }

        foreach (GameObject panel in Panel)
        {
            // The first matching panel sets the target. With no match the previous target stays.
            if (ViewModelObject.ViewReference.SelectedPeriodMenuIndex == panel.GetComponentInChildren<PeriodSelectMenuNameTextView>().Index)
            {
                TargetLocalPosition = new Vector3(panel.transform.localPosition.x, panel.transform.localPosition.y);
                break;
            }
        }
    }
}
