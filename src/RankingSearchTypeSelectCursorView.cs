/*
 * Moves the search-type cursor over a list of panels, easing it vertically toward the panel whose
 * RankingSearchTypeTextView matches the selected search type. UpdateView sets visibility, toggles
 * the EffectPanel child and picks the target; Update then halves the vertical gap every frame. The
 * cursor stays shown in the last two menu steps, but its effect panel is active only while search
 * types are being chosen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class RankingSearchTypeSelectCursorView : ViewImageBase<RankingSelectMenuViewModel>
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

    /// <summary>
    /// Found by name among the direct children once and cached; if no child is named EffectPanel,
    /// this getter throws on the null result.
    /// </summary>
    private GameObject EffectPanel
    {
        get
        {
            if ( null == effectPanel )
            {
                effectPanel = transform.Find( "EffectPanel" ).gameObject;
            }
            return effectPanel;
        }
    }

    protected override  void  Update()
    {
        base.Update();

        if ( gameObject.transform.localPosition.y != TargetLocalPosition.y )
        {
            // Example: y 0 toward target 40 moves to 20, 30, 35 and so on until the gap is under
            // 1, then snaps to 40; x is copied from the target and z is written as 0.
            float target = ( gameObject.transform.localPosition.y + TargetLocalPosition.y ) / 2f;
            Vector3 position = new Vector3(TargetLocalPosition.x, target);

            if( 1f > Mathf.Abs( gameObject.transform.localPosition.y - TargetLocalPosition.y  ) ){
                position.y = TargetLocalPosition.y;
            }

            gameObject.transform.localPosition = position;
        }
    }

    protected override void UpdateView( object data )
    {
        // MenuMode 1 and 2 are SearchTypeSelect and SearchStart, so the cursor is hidden only
        // during difficulty selection.
        if ( 1 <= ( int )ViewModelObject.ViewReference.MenuMode  )
        {
            IsView = true;
        }
        else {
            IsView = false;
        }

        if ( RankingSelectMenuViewModel.SearchMenuMode.SearchTypeSelect == ViewModelObject.ViewReference.MenuMode )
        {
            EffectPanel.SetActive( true );
        }
        else
        {
            EffectPanel.SetActive( false );
        }

        // Stops at the first matching panel; if none matches, TargetLocalPosition keeps its
        // previous value.
        foreach ( var panel in Panel ) {
            if ( ViewModelObject.ViewReference.SelectedSearchTypeMenuIndex == panel.GetComponentInChildren<RankingSearchTypeTextView>().SearchType ) {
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
