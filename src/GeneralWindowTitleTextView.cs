/*
 * Copies the view model's TitleText into this object's Text component whenever UpdateView runs for
 * the watched event.
 */
using UnityEngine;

//担当コンポーネントが指定されていない場合、自動で追加します
[RequireComponent(typeof(UnityEngine.UI.Text))]
public class GeneralWindowTitleTextView : ViewTextBase<GeneralWindowViewModel>
{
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
    protected override void UpdateView(object data)
    {
        TextString = ViewModelObject.ViewReference.TitleText;

    }

}
