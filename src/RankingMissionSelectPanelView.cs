/*
 * Drives one row of a scrolling mission list through an Animator. The scroll list calls ItemUpdate
 * with the row's list position, and UpdateView then reads the view model's ViewReference to set
 * the title text and the IsView, IsSelected and IsEnter animator parameters. When the view model
 * reports an enter, the row at SelectedMissionMenuIndex fires the IsEnter trigger and hides every
 * other row. It also starts a coroutine that polls the animator until the hide state is reached,
 * then sets IsEnterAnimeEnd on the view model and hides itself. While the menu is not open, the
 * animator parameters are cleared.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ランキングミッション選択パネルビュー
/// </summary>
public class RankingMissionSelectPanelView : ViewBase<RankingMissionSelectViewModel>, IScrollListItem {

    /// <summary>
    /// Used directly by the IsView, IsSelected, IsEnter and IsOpen setters, so it has to be
    /// assigned in the Inspector or fetched through PanelAnimator before any of them run; only the
    /// PanelAnimator getter falls back to GetComponent.
    /// </summary>
    [SerializeField] private Animator panelAnimator = null;

    /// <summary>
    /// スクロールリスト
    /// </summary>
    public ScrollList scrollList;

    /// <summary>
    /// Position of this row in the mission list; -1 means no position has been assigned yet, and
    /// UpdateView then returns without changing anything.
    /// </summary>
    [SerializeField] private int index = -1;

    /// <summary>
    /// These flags hold what the setters last wrote; IsOpen and the coroutine can change the
    /// animator parameters without updating them.
    /// </summary>
    private bool isSelected;
    private bool isEnter;
    private bool isOpen;

    /// <summary>
    /// ビューを使う
    /// </summary>
    protected override bool IsView {
        get {
            return isView;
        }
        set {

            if(!value) {
                // A trigger stays set until the animator consumes it, so clearing it on hide keeps
                // an earlier enter request from playing once the row is shown again.
                panelAnimator.ResetTrigger("IsEnter");
            }
            panelAnimator.SetBool("IsView", value);
            isView = value;
        }
    }
    #region テキスト関係

    [SerializeField] private UnityEngine.UI.Text TextString = null;

    /// <summary>
    /// Animatorを取得、設定するプロパティ
    /// </summary>
    public Animator PanelAnimator {
        get {
            if(null == panelAnimator) {
                panelAnimator = GetComponent<Animator>();
            }
            return panelAnimator;
        }
        set {
            panelAnimator = value;
        }
    }

    /// <summary>
    /// 選択中状態
    /// </summary>
    public bool IsSelected {
        get {
            return isSelected;
        }
        set {
            panelAnimator.SetBool("IsSelected", value);
            isSelected = value;
        }
    }

    /// <summary>
    /// 進入中状態
    /// </summary>
    public bool IsEnter {
        get {
            return isEnter;
        }
        set {
            isEnter = value;
            if (isEnter) {
                panelAnimator.SetTrigger("IsEnter");
                // The coroutine polls layer 0 until the animator reaches ProtoTypePanelHide;
                // setting IsEnter back to false does not stop it.
                StartCoroutine("WaitAnimationEnd", "ProtoTypePanelHide");
            }
        }
    }

    /// <summary>
    /// 出現中状態
    /// </summary>
    public bool IsOpen {
        get {
            return isOpen;
        }
        set {
            isOpen = value;
            if (isOpen) {

            }
            else {
                // Closing writes the animator parameters directly, so the cached isView and
                // isSelected fields keep their old values until the next UpdateView sets them
                // again.
                panelAnimator.SetBool("IsView",false);
                panelAnimator.SetBool("IsSelected",false);
                panelAnimator.ResetTrigger("IsEnter");
            }
        }
    }

    #endregion
    /// <summary>
    /// ビュー更新要求
    /// </summary>
    /// <param name="data"></param>
    protected override void UpdateView(object data) {
        // Rows with a negative position or a position past the end of the list are left as they
        // are, including their visibility; ItemUpdate is what hides such rows.
        if (Index < 0)
            return;

        // ビューモデルのIndex番目が無い場合は出さない
        if (ViewModelObject.ViewReference.MissionInfomationList.Count <= Index)
        {
            return;
        }

        // ミッション名
        if (ViewModelObject.ViewReference.MissionInfomationList != null)
        {
            TextString.text = ViewModelObject.ViewReference.MissionInfomationList[Index].MissionTitle;
        }

        IsView = true;

        if (Index == ViewModelObject.ViewReference.SelectedMissionMenuIndex)
        {
            IsSelected = true;
        }
        else
        {
            IsSelected = false;
        }

        // During an enter, only the selected row plays the enter animation. For example, with
        // SelectedMissionMenuIndex 2, row 2 sets the trigger while rows 0, 1 and 3 are hidden.
        if(ViewModelObject.ViewReference.IsEnter) {
            if(Index == ViewModelObject.ViewReference.SelectedMissionMenuIndex) {
                IsEnter = true;
            }
            else {
                IsEnter = false;
                IsView = false;
            }
        }

        // Runs last so that a closed menu overrides the visibility and selection set above.
        if(!ViewModelObject.ViewReference.IsOpen) {
            IsOpen = false;
        }
    }

    #region IScrollListItemの実装

    public int Index {
        get {
            return index;
        }
        set {
            index = value;
        }
    }
    public ScrollList ScrollList {
        get {
            return scrollList;
        }
        set {
        }
    }

    /// <summary>
    /// スクロールリスト順序更新による呼び出し
    /// </summary>
    /// <param name="index"></param>
    /// <param name="obj"></param>
    public void ItemUpdate(int index, GameObject obj) {
        if (Index == index) {
        }

        // Stored before the range check because UpdateView reads Index and has to work on the new
        // position.
        Index = index;
        //ビューの更新
        if (0 <= Index && Index < ViewModelObject.ViewReference.MissionInfomationList.Count) {
            // obj is passed only as UpdateView's data argument, which UpdateView does not read.
            UpdateView(obj);
            IsView = true;
        }
        else {
            IsView = false;
        }
    }
    #endregion

    /// <summary>
    /// アニメーションの待機用コルーチン
    /// </summary>
    private IEnumerator WaitAnimationEnd(string animatorName) {

        bool finish = false;
        // Skips one frame before the first check of the animator state.
        yield return null;
        while (!finish)
        {
            AnimatorStateInfo nowState = PanelAnimator.GetCurrentAnimatorStateInfo(0);

            // 現在のステートを取得して指定したステートならループしない

            if (nowState.IsName(animatorName))
            {
                finish = true;
                // Tells the view model the enter animation has finished, then hides and deselects
                // this row.
                ViewModelObject.IsEnterAnimeEnd = true;
                IsView = false;
                IsSelected = false;

                Debug.Log("Wait stop:" + Index);
                yield break;
            }
            yield return null;
        }
    }
}
