/*
 * Slides a cursor image beside the difficulty panels, and shows it once the mission-select menu
 * has reached difficulty selection. UpdateView runs from the view model and chooses the target. It
 * sets visibility from MenuMode, turns a child effect panel on or off, and stores the local
 * position of the panel whose DifficultyTextView matches the selected difficulty. Update then
 * eases the cursor toward that stored position every frame, so the two methods share only
 * TargetLocalPosition.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class DifficultySelectMenuCursorView: ViewImageBase<MissionSelectViewModel>
{
    /// <summary>
    /// Panels the cursor can point at. Each one needs a DifficultyTextView on itself or a child for
    /// the match in UpdateView.
    /// </summary>
    [SerializeField]
    private List<GameObject> Panel = new List<GameObject>();

    private Image cursorImage = null;
    /// <summary>
    /// The point Update eases toward. It stays the zero vector until UpdateView finds a matching
    /// panel, so the cursor first drifts toward local y 0.
    /// </summary>
    private Vector3 TargetLocalPosition;

    private GameObject effectPanel = null;

    /// <summary>
    /// Hiding sets the CanvasGroup alpha on this object, fetched at each set, so the cursor keeps
    /// its place in the layout.
    /// </summary>
    protected override bool IsView
    {
        get
        {
            return isView;
        }

        set
        {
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
            // Moves halfway each frame. From y 10 toward 0 it goes 5, 2.5, 1.25, 0.625, then snaps
            // to 0. x jumps to the target at once and z becomes 0.
            float moveOffsetY = (gameObject.transform.localPosition.y + TargetLocalPosition.y) / 2.0f;
            Vector3 NextMovePosition = new Vector3(TargetLocalPosition.x, moveOffsetY);

            // The snap tests the distance before this frame's step. Without it the halving only
            // approaches the target over many more frames.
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
        if ((int)MissionSelectViewModel.MissionMenuMode.DifficultySelect <= (int)ViewModelObject.ViewReference.MenuMode)
        {
            // Compares the modes as ints, so the cursor shows in DifficultySelect and in every
            // mode with a higher value.
            IsView = true;
        }
        else
        {
            IsView = false;
        }

        // The effect panel shows only while difficulty selection is the current mode.
        if (ViewModelObject.ViewReference.MenuMode == MissionSelectViewModel.MissionMenuMode.DifficultySelect)
        {
            EffectPanel.SetActive(true);
        }
        else
        {
            EffectPanel.SetActive(false);
        }

        foreach (GameObject panel in Panel)
        {
            // The first panel whose Difficulty equals the selected one sets the target. If none
            // matches, the old target is kept.
            if (ViewModelObject.ViewReference.SelectDifficultyMenuIndex == panel.GetComponentInChildren<DifficultyTextView>().Difficulty)
            {
                TargetLocalPosition = new Vector3(panel.transform.localPosition.x, panel.transform.localPosition.y);
                break;
            }
        }
    }
}
