/*
 * Copies the error window view model's title text into this Text component whenever the view is
 * updated.
 */
using UnityEngine;
using UnityEngine.UI;



[RequireComponent(typeof(Text))]
public class ErrorWindowTitleTextView : ViewTextBase<ErrorWindowViewModel> {

    #region define

    #endregion

    #region serialize

    #endregion

    #region field


    #endregion


    /// <summary>
    /// The flag is only stored; nothing here enables or disables the Text.
    /// </summary>
    protected override bool IsView {

        get {
            return isView;
        }

        set {
            isView = value;
        }
    }


    protected override void UpdateView(object data) {

        TextString = ViewModelObject.ViewReference.TitleText;
    }
}
