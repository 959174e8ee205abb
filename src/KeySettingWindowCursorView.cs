/*
 * Moves the key setting window's cursor toward the rectangle of the selected item and shows a
 * highlight effect. Each redraw reads the selected index and the active flag from the view model.
 * When the index falls inside ItemRect and the window is active, the item's anchored position
 * becomes the target, the cursor is made visible and the effect panel is switched on. Update then
 * eases the cursor's anchored position toward that target over several frames.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// キー設定ウィンドウ カーソル部分
/// </summary>
public class KeySettingWindowCursorView : ViewBase<KeySettingWindowViewModel>
{
    // ワーク
    RectTransform rootRect = null;
    CanvasGroup cursorCanvasGroup = null;
    GameObject effectPanel = null;

    /// <summary>
    /// Target anchored position; it starts at the origin, so the cursor drifts there until the
    /// first valid redraw.
    /// </summary>
    Vector2 TargetRect = new Vector2();

    #region "プロパティ"
    protected override bool IsView
    {
        get
        {
            return this.isView;
        }
        set
        {
            if (value)
            {
                CursorCanvasGroup.alpha = 1;
            }
            else
            {
                CursorCanvasGroup.alpha = 0;
            }
            this.isView = value;
        }
    }

    /// <summary>
    /// ルートとなるRectTransform
    /// </summary>
    public RectTransform RootRect
    {
        get
        {
            if (null == rootRect)
            {
                rootRect = GetComponent<RectTransform>();
            }

            return rootRect;
        }
    }

    /// <summary>
    /// ルートとなるCanvasGroup
    /// </summary>
    private CanvasGroup CursorCanvasGroup
    {
        get
        {
            if (null == cursorCanvasGroup)
            {
                cursorCanvasGroup = GetComponent<CanvasGroup>();
            }

            return cursorCanvasGroup;
        }
    }

    private GameObject EffectPanel
    {
        get
        {
            if (null == effectPanel)
            {
                // Found by child name and cached, so the cursor object needs a direct child named
                // EffectPanel.
                effectPanel = transform.Find("EffectPanel").gameObject;
            }

            return effectPanel;
        }
    }

    #endregion

    #region "Unityメソッド"

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void Update()
    {
        if ((RootRect.anchoredPosition.x != TargetRect.x) || (RootRect.anchoredPosition.y != TargetRect.y))
        {
            // Each Update moves halfway to the target on each axis, regardless of frame time, and
            // snaps once within 2 units: from 0 toward 100, the steps are 50, 75, 87.5, 93.75,
            // 96.875, 98.4375, then 100.
            float newX = (RootRect.anchoredPosition.x + TargetRect.x) / 2;
            float newY = (RootRect.anchoredPosition.y + TargetRect.y) / 2;

            // 差分が小さくなったら合わせる。
            if (Mathf.Abs(RootRect.anchoredPosition.x - TargetRect.x) < 2)
            {
                newX = TargetRect.x;
            }
            // 差分が小さくなったら合わせる。
            if (Mathf.Abs(RootRect.anchoredPosition.y - TargetRect.y) < 2)
            {
                newY = TargetRect.y;
            }

            RootRect.anchoredPosition = new Vector2(newX, newY);
        }
    }
    #endregion

    #region "自己定義"
    /// <summary>
    /// 再描画
    /// </summary>
    /// <param name="data"></param>
    protected override void UpdateView(object data)
    {
        // 負数かリストのサイズを超える場合は見せない。
        if (0 <= ViewModelObject.ViewReference.SelectedMenuIndex && ViewModelObject.ViewReference.SelectedMenuIndex < ViewModelObject.ViewReference.ItemRect.Count && ViewModelObject.ViewReference.IsActive)
        {
            IsView = true;
            TargetRect.x = ViewModelObject.ViewReference.ItemRect[ViewModelObject.ViewReference.SelectedMenuIndex].anchoredPosition.x;
            TargetRect.y = ViewModelObject.ViewReference.ItemRect[ViewModelObject.ViewReference.SelectedMenuIndex].anchoredPosition.y;
            // Sent on every redraw that has a valid selection.
            Subject.Notify(MenuEvent.OnEventWeaponSelectOpen, 0);
            EffectPanel.SetActive(true);
        }
        else
        {
            // Only the effect is turned off here; the cursor's alpha and target stay as they were.
            EffectPanel.SetActive(false);
        }
    }

    #endregion
}
