/*
 * Moves a cursor image over the quest-start confirm panels, gliding it toward whichever panel
 * holds the selected confirm entry. UpdateView and Update both find the panel whose
 * QuestSelectQuestStartTextView Index equals the view model's SelectedQuestConfirmIndex and store
 * that panel's local position in TargetLocalPosition. Update then eases the cursor toward that
 * target every frame. While any of the root manager's three flags is set, Update skips the lookup
 * and base.Update, but easing toward the last target goes on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Image))]
public class QuestSelectQuestStartCursorView : ViewImageBase<QuestSelectMenuViewModel>
{
    [SerializeField]
    private ConfirmQuestMenuViewRootManager confirmQuestMenuViewRootManager;

    /// <summary>
    /// Local position of the panel the cursor is heading for; only x is eased, y is copied straight
    /// across, and z is written as 0 by the two-argument Vector3.
    /// </summary>
    private Vector3 TargetLocalPosition;

    private Image cursorImage;

    [SerializeField]
    private MenuManager menuManager;

    [SerializeField]
    private List<GameObject> Panel = new List<GameObject>();

    /// <summary>
    /// Visibility is drawn through the CanvasGroup alpha (1 or 0) instead of deactivating the
    /// object, so a CanvasGroup must sit on the same GameObject.
    /// </summary>
    protected override bool IsView
    {
        get
        {
            return isView;
        }
        set
        {
            if(true == value)
            {
                this.GetComponent<CanvasGroup>().alpha = 1f;
            }
            else
            {
                this.GetComponent<CanvasGroup>().alpha = 0f;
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


    protected override void Update()
    {
        // Selection tracking and base.Update run only when none of the three flags is set.
        if (!confirmQuestMenuViewRootManager.limitOverFlag && 
            !confirmQuestMenuViewRootManager.WeaponDesignation && 
            !confirmQuestMenuViewRootManager.IxionUsed)
        {
            base.Update();

            if (gameObject.transform.localPosition.x != TargetLocalPosition.x)
            {
                // Halves the gap each frame: moving from x 0 toward 100 gives 50, 75, 87.5 and so
                // on, and once the gap is under 1 the cursor snaps onto the target so this branch
                // stops running.
                float target = (gameObject.transform.localPosition.x + TargetLocalPosition.x) / 2f;
                Vector3 position = new Vector3(target, TargetLocalPosition.y);

                if (1f > Mathf.Abs(gameObject.transform.localPosition.x - TargetLocalPosition.x))
                {
                    position.x = TargetLocalPosition.x;
                }

                gameObject.transform.localPosition = position;
            }

            // The target found here is used from the next frame's easing step; if no panel
            // matches, the previous target stays.
            foreach (GameObject panel in Panel)
            {
                if (ViewModelObject.ViewReference.SelectedQuestConfirmIndex == panel.GetComponentInChildren<QuestSelectQuestStartTextView>().Index)
                {
                    TargetLocalPosition = new Vector3(panel.transform.localPosition.x, panel.transform.localPosition.y);
                    break;
                }
            }
        }

        else
        {
            if (gameObject.transform.localPosition.x != TargetLocalPosition.x)
            {
                float target = (gameObject.transform.localPosition.x + TargetLocalPosition.x) / 2f;
                Vector3 position = new Vector3(target, TargetLocalPosition.y);

                if (1f > Mathf.Abs(gameObject.transform.localPosition.x - TargetLocalPosition.x))
                {
                    position.x = TargetLocalPosition.x;
                }

                gameObject.transform.localPosition = position;
            }
        }       
    }

    protected override void UpdateView(object data)
    {
        foreach (GameObject panel in Panel)
        {
            if (ViewModelObject.ViewReference.SelectedQuestConfirmIndex == panel.GetComponentInChildren<QuestSelectQuestStartTextView>().Index)
            {          
                TargetLocalPosition = new Vector3(panel.transform.localPosition.x, panel.transform.localPosition.y);
                break;
            }
        }   

    }
}
