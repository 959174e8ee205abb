/*
 * Shows the mission-start cursor only while MenuMode is exactly MissionStart. Unlike the period
 * and difficulty cursors, it is hidden in any later mode.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PeriodSelectMissionStartCursorView: ViewImageBase<MissionSelectViewModel>
{
    private Image cursorImage = null;

    protected override bool IsView
    {
        get
        {
            return isView;
        }

        set
        {
            // Sets alpha on a CanvasGroup fetched from this object at every call. RequireComponent
            // only covers the Image.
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

    protected override void UpdateView(object data)
    {
        // メニューの状態に合わせて、カーソル表示をする
        if (ViewModelObject.ViewReference.MenuMode == MissionSelectViewModel.MissionMenuMode.MissionStart)
        {
            IsView = true;
        }
        else
        {
            IsView = false;
        }
    }
}
