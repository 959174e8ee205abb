/*
 * Drives one reusable row of the quest scroll list. The row shows "number.Title" for the quest at
 * Index and drives Animator parameters for view, selected and enter. ScrollList calls ItemUpdate
 * with a recycled index. On enter, the selected row fires its enter trigger and polls the animator
 * until it reaches the hide state; the other rows hide at once. The poll ends by setting
 * IsEnterAnimeEnd on the view model and hiding the row.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class QuestSelectMenuView : ViewBase<QuestSelectMenuViewModel>,IScrollListItem {

    [SerializeField]
    private Animator panelAnimator;

    /// <summary>
    /// -1 means no quest is assigned; UpdateView does nothing while Index is negative.
    /// </summary>
    [SerializeField]
    private int index = -1;
    private bool isSelected;
    private bool isEnter;
    private bool isOpen;

    protected override bool IsView {
        get { return isView; }
        set {
            // Clearing the trigger when hiding keeps a pending enter from firing the next time the
            // row is shown.
            if (!value) {
                panelAnimator.ResetTrigger("IsEnter");
            }
            panelAnimator.SetBool("IsView", value);
            isView = value;
        }
    }

    /// <summary>
    /// Only this getter falls back to the Animator on the same object; the other property setters
    /// use the field directly.
    /// </summary>
    public Animator PanelAnimator {
        get {
            if (null == panelAnimator) {
                panelAnimator = GetComponent<Animator>();
            }
            return panelAnimator;
        }

        set { panelAnimator = value; }

    }

    [SerializeField]
    private Text TextString;

    public ScrollList scrollList;

    public bool IsSelected {
        get { return isSelected; }
        set {
            panelAnimator.SetBool("IsSelected", value);
            isSelected = value;
        }
    }

    public bool IsEnter {
        get { return isEnter; }
        set {
            isEnter = value;
            if (isEnter) {
                panelAnimator.SetTrigger("IsEnter");
                // Started by name so the state name can be passed; the coroutine polls until the
                // animator reaches that state.
                StartCoroutine("WaitAnimationEnd", "ProtoTypePanelHide");
            }
        }
    }

    public bool IsOpen {
        get { return isOpen; }
        set {
            isOpen = value;
            if (!isOpen) {
                panelAnimator.SetBool("IsView", false);
                panelAnimator.SetBool("IsSelected", false);
                panelAnimator.ResetTrigger("IsEnter");
            }
        }
    }    

    public int Index {
        get{ return index; }
        set{ index = value; }
    }

    public ScrollList ScrollList {
        get { return scrollList; }
        // The setter ignores its value, so the list is only the one set in the public field.
        set { }
    }   

    protected override void UpdateView(object data) {

        if (Index < 0) {
            return;
        }

        // Indices past the end of the list leave the row unchanged.
        if (ViewModelObject.ViewReference.QuestInfoList.Count <= Index) {
            return;
        }

        if (ViewModelObject.ViewReference.QuestInfoList != null) {
            // Shows a one-based number, e.g. Index 0 with title "X" gives "1.X".
            TextString.text = (Index + 1) + "." + ViewModelObject.ViewReference.QuestInfoList[Index].Title;
        }

        IsView = true;

        if (Index == ViewModelObject.ViewReference.SelectedQuestIndex) {
            IsSelected = true;
        } else {
            IsSelected = false;
        }

        // On enter, only the selected row plays its enter animation; every other row hides at
        // once.
        if (ViewModelObject.ViewReference.IsEnter) {
            if (Index == ViewModelObject.ViewReference.SelectedQuestIndex) {
                IsEnter = true;
            }else {
                IsEnter = false;
                IsView = false;
            }
        }
        if (!ViewModelObject.ViewReference.IsOpen) {
            IsOpen = false;
        }
    }

    public void ItemUpdate(int index, GameObject obj) {
        Index = index;
        // Out of range, e.g. index 5 with 5 quests, hides the row instead of updating it.
        if (0 <= Index && Index < ViewModelObject.ViewReference.QuestInfoList.Count) {
            UpdateView(obj);
            IsView = true;
        } else {
            IsView = false;
        }
    }

    /// <summary>
    /// Waits one frame first so the animator can act on the trigger, then checks layer 0 each frame
    /// until the named state is reached.
    /// </summary>
    IEnumerator WaitAnimationEnd(string animatorName) {
        bool finish = false;
        yield return null;
        while (!finish) {
            //アニメーション再生中の処理
            AnimatorStateInfo nowState = PanelAnimator.GetCurrentAnimatorStateInfo(0);
            if (nowState.IsName(animatorName)) {
                //アニメーション終了
                finish = true;
                ViewModelObject.IsEnterAnimeEnd = true;
                IsView = false;
                IsSelected = false;
                yield break;
            }

            yield return null;
        }
    }

}
