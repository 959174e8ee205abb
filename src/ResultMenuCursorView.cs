/*
 * Moves a cursor image to the result-menu panel whose ResultMenuTextView index matches the view
 * model's selected index. UpdateView picks the target position and shows the cursor for indexes of
 * 0 or more, hiding it for negative ones. Update then eases the cursor's height toward that target
 * a little each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ResultMenuCursorView : ViewImageBase<ResultMenuViewModel>
{
    [SerializeField]
    private List<GameObject> Panel = new List<GameObject>();
    private Vector3 TargetLocalPosition = new Vector3();
    private Image cursorImage;

    protected override bool IsView
    {
        get { return isView; }
        set
        {
            if (value) {
                CursorImage.enabled = true;
            } else {
                CursorImage.enabled = false;
            }
            isView = value;
        }
    }

	private Image CursorImage
    {
        get
        {
            if (cursorImage == null){
                cursorImage = GetComponent<Image>();
            }
            return cursorImage;
        }
    }

	protected override void Update()
    {
        base.Update();

        // Each frame the height moves halfway to the target and snaps once it is within 1 unit. A
        // start of 100 with a target of 20 goes 60, 40, 30, 25, 22.5, 21.25, 20.625, then 20. x
        // jumps straight to the target and z is set to 0, and a change in x alone does not move
        // the cursor.
        if (this.gameObject.transform.localPosition.y != TargetLocalPosition.y)
        {
            float center = (this.gameObject.transform.localPosition.y + TargetLocalPosition.y) / 2;
            Vector3 pos = new Vector3(TargetLocalPosition.x, center);

            //くっついてきたらちゃんとくっつける
            if (1 > Mathf.Abs(this.gameObject.transform.localPosition.y - TargetLocalPosition.y))
            {
                pos.y = TargetLocalPosition.y;
            }

            this.gameObject.transform.localPosition = pos;
        }
    }

    protected override void UpdateView(object data)
    {
        if ( 0 <= (int)ViewModelObject.ViewReference.SelectResultMenuIndex )
        {
            IsView = true;
        }
        else
        {
            IsView = false;
        }

        foreach (var p in Panel)
        {
            // The first panel whose child text index matches wins; if none matches, the previous
            // target is kept.
            if ((int)ViewModelObject.ViewReference.SelectResultMenuIndex == p.GetComponentInChildren<ResultMenuTextView>().Index)
            {
                TargetLocalPosition = new Vector3(p.transform.localPosition.x, p.transform.localPosition.y);
                break;
            }
        }
    }
}
