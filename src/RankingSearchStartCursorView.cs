/*
 * Shows the start-search cursor only while the ranking search menu is in SearchStart mode.
 * Visibility is drawn through CanvasGroup alpha, so a CanvasGroup must be on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スタートメニューカーソル描画クラス
/// </summary>
[RequireComponent(typeof(Image))]
public class RankingSearchStartCursorView : ViewImageBase<RankingSelectMenuViewModel>
{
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
            if( true == value )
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

    /// <summary>
    /// Looks up the Image once and caches it in cursorImage.
    /// </summary>
    private Image CursorImage
    {
        get {
            if ( null == cursorImage )
            {
                cursorImage = GetComponent<Image>();
            }
            return cursorImage;
        }
    }

    protected override void UpdateView(object data )
    {
        if ( RankingSelectMenuViewModel.SearchMenuMode.SearchStart == ViewModelObject.ViewReference.MenuMode )
        {
            IsView = true;
        }
        else {
            IsView = false;
        }
    }

    /// <summary>
    /// カーソルイメージ
    /// </summary>
    private Image cursorImage;
}
