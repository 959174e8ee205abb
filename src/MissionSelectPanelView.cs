/*
 * Shows one row of the mission list. A ScrollList fills it through ItemUpdate with the index of
 * its mission. UpdateView turns the view model's mission list, selected index, IsEnter and IsOpen
 * into the animator's IsView, IsSelected and IsEnter values. When the selected row is entered, a
 * coroutine waits for the hide state. It then reports IsEnterAnimeEnd to the view model and hides
 * the row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;

/// <summary>
/// MissionSelectMenu
/// </summary>
public class MissionSelectPanelView : ViewBase<MissionSelectViewModel>, IScrollListItem
{
    /// <summary>
    /// Animator driven by the setters below. PanelAnimator fills it from this object if it is null.
    /// </summary>
    [SerializeField]
    private Animator panelAnimator = null;

    private bool isSelected = false;

    private bool isEnter = false;

    private bool isOpen = false;

    [SerializeField]
    private Text TextString = null;

    /// <summary>
    /// ScrollList - Text表示で使用する項目名リスト
    /// </summary>
    public ScrollList scrollList = null;
    /// <summary>
    /// 項番
    /// </summary>
    [SerializeField]
    private int index = -1;

    protected override bool IsView
    {
        get
        {
            return isView;
        }

        set
        {
            if (value == false)
            {
                // Clears a pending IsEnter trigger on hide. Otherwise the unconsumed trigger would
                // play the enter animation when the row shows again.
                panelAnimator.ResetTrigger("IsEnter");
            }

            panelAnimator.SetBool("IsView", value);
            isView = value;
        }
    }

    public Animator PanelAnimator
    {
        get
        {
            if (null == panelAnimator)
            {
                panelAnimator = GetComponent<Animator>();
            }

            return panelAnimator;
        }

        set
        {
            panelAnimator = value;
        }
    }

    public bool IsSelected
    {
        get
        {
            return isSelected;
        }

        set
        {
            panelAnimator.SetBool("IsSelected", value);
            isSelected = value;
        }
    }

    public bool IsEnter
    {
        get
        {
            return isEnter;
        }

        set
        {
            isEnter = value;
            if (isEnter)
            {
                panelAnimator.SetTrigger("IsEnter");
                // Starts the coroutine by name with the state to wait for, so the row hides only
                // after the enter animation reaches it.
                StartCoroutine("WaitAnimationEnd","ProtoTypePanelHide");
            }
        }
    }

    public bool IsOpen
    {
        get
        {
            return isOpen;
        }

        set
        {
            isOpen = value;

            if (isOpen == false)
            {
                // A closed panel clears all three animator values, whatever its selection was.
                panelAnimator.SetBool("IsView", false);
                panelAnimator.SetBool("IsSelected", false);
                panelAnimator.ResetTrigger("IsEnter");
            }
        }
    }

    /// <summary>
    /// 項番の取得と設定
    /// </summary>
    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }

    /// <summary>
    /// ScrollList - ScrollList数値の取得と設定.
    /// </summary>
    public ScrollList ScrollList
    {
        get
        {
            return scrollList;
        }
        // The setter ignores its value, so the list can only be set through the public scrollList
        // field.
        set
        {
        }
    }

    protected override void UpdateView(object data)
    {
        // Index -1, the serialized default, means no mission yet. Such rows, and rows past the end
        // of the list, return here with their last text and state.
        if (Index < 0)
        {
            return;
        }
        if (ViewModelObject.ViewReference.MissionInfomationList.Count <= Index)
        {
            return;
        }

        // 各表示Text項目の確認と描画更新
        if (ViewModelObject.ViewReference.MissionInfomationList != null)
        {
            TextString.text = ViewModelObject.ViewReference.MissionInfomationList[Index].MissionTitle;
        }

        // アイテムの描画更新は常に行う
        IsView = true;

        // 選択中の判定は、Indexとカーソル位置を参照する
        if (Index == ViewModelObject.ViewReference.SelectedMissionMenuIndex)
        {
            IsSelected = true;
        }
        else
        {
            IsSelected = false;
        }

        // 決定時の判定は、Indexとカーソル位置を参照する
        if (ViewModelObject.ViewReference.IsEnter)
        {
            // 決定時は選択中の項目だけ表示する
            if (Index == ViewModelObject.ViewReference.SelectedMissionMenuIndex)
            {
                // On enter only the selected row plays its enter animation, and every other row is
                // hidden.
                IsEnter = true;
            }
            else
            {
                IsEnter = false;
                IsView = false;
            }
        }

        // パネルを開いていない場合は、開いていないパネルに切り替え
        if (ViewModelObject.ViewReference.IsOpen == false)
        {
            IsOpen = false;
        }
    }

    /// <summary>
    /// 項目の更新
    /// </summary>
    /// <param name="index">項番</param>
    /// <param name="obj">対象のオブジェクト</param>
    public void ItemUpdate(int index, GameObject obj)
    {
        // 数値の更新
        Index = index;

        // Runs when the scroll list gives this row a new index. obj goes to UpdateView as data,
        // which UpdateView does not read. Out-of-range rows are hidden.
        if (0 <= Index && Index < ViewModelObject.ViewReference.MissionInfomationList.Count)
        {
            // 表示
            UpdateView(obj);
            IsView = true;
        }
        else
        {
            // 非表示
            IsView = false;
        }
    }

    /// <summary>
    /// Runs once per enter. It finishes only when layer 0 reaches the named state.
    /// </summary>
    private IEnumerator WaitAnimationEnd(string animatorName)
    {
        bool finish = false;
        // Waits one frame so the IsEnter trigger just set can change the animator before its state
        // is read.
        yield return null;

        while (!finish)
        {
            AnimatorStateInfo nowState = PanelAnimator.GetCurrentAnimatorStateInfo(0);
            // Checks every frame. Once the named state is current, the view model learns the enter
            // animation ended and the row hides and deselects.
            if (nowState.IsName(animatorName))
            {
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
