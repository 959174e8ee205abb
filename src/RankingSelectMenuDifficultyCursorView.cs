/*
 * Moves the difficulty cursor over a list of panels, easing it vertically toward the panel whose
 * RankingSelectMenuDifficultyNameTextView Index equals SelectDifficultyMenuIndex. UpdateView sets
 * visibility, toggles the EffectPanel child and chooses the target; Update closes half the
 * vertical gap per frame and snaps once it is under 1. The effect panel marks that difficulty
 * selection is the active step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class RankingSelectMenuDifficultyCursorView : ViewImageBase<RankingSelectMenuViewModel>
{
    [SerializeField]
    private List<GameObject> Panel = new List<GameObject>();
    private Vector3 TargetLocalPosition;

    /// <summary>
    /// 表示フラグ
    /// </summary>
    protected override bool IsView
    {
        get
        {
            return isView;
        }
        set
        {
            if (true == value)
            {
                GetComponent<CanvasGroup>().alpha = 1f;
            }
            else
            {
                GetComponent<CanvasGroup>().alpha = 0f;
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

    /// <summary>
    /// Found by name among the direct children once and cached; a missing child makes this getter
    /// throw.
    /// </summary>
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

    protected override void Update()
    {
        base.Update();

        if (gameObject.transform.localPosition.y != TargetLocalPosition.y)
        {
            float target = (gameObject.transform.localPosition.y + TargetLocalPosition.y) / 2f;
            // Only y is eased; x comes straight from the target and z is written as 0.
            Vector3 position = new Vector3(TargetLocalPosition.x, target);

            if (1f > Mathf.Abs(gameObject.transform.localPosition.y - TargetLocalPosition.y))
            {
                position.y = TargetLocalPosition.y;
            }

            gameObject.transform.localPosition = position;
        }
    }

    protected override void UpdateView(object data)
    {
        // Every SearchMenuMode value is 0 or more, so the cursor is shown in all three steps; only
        // its effect panel follows the current step.
        if ( 0 <= ( int )ViewModelObject.ViewReference.MenuMode )
        {
            IsView = true;
        }
        else {
            IsView = false;
        }

        if ( RankingSelectMenuViewModel.SearchMenuMode.DifficultySelect ==  ViewModelObject.ViewReference.MenuMode )
        {
            EffectPanel.SetActive( true );
        }
        else
        {
            EffectPanel.SetActive( false );
        }

        foreach ( var panel in Panel ) {
            // Matches panels by the Difficulties Index on their name text; the first match wins,
            // and the old target stays if none matches.
            if ( ViewModelObject.ViewReference.SelectDifficultyMenuIndex == panel.GetComponentInChildren<RankingSelectMenuDifficultyNameTextView>().Index ) {
                TargetLocalPosition = new Vector3 ( panel.transform.localPosition.x, panel.transform.localPosition.y );
                break;
            }
        }

    }

    /// <summary>
    /// カーソルイメージ
    /// </summary>
    private Image cursorImage;


    private GameObject effectPanel;
}
