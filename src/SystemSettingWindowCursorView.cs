/*
 * Moves a highlight cursor to the selected system-setting row. UpdateView takes the target from
 * ItemRect[SelectedMenuIndex] when that index is in range and the view model is active. It then
 * shows the cursor, sends a notification and enables the effect panel, and otherwise only disables
 * the panel. Update then eases the anchored position toward the target each frame. IsView shows
 * and hides the cursor through CanvasGroup alpha alone.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カーソル
/// </summary>
public class SystemSettingWindowCursorView : ViewBase<SystemSettingWindowViewModel>
{
	#region プロパティ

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
            // 表示切り替え
            if (value)
            {
                // Only alpha changes, between 1 and 0; the GameObject itself stays active.
                CursorCanvasGroup.alpha = 1;
            } else {
                CursorCanvasGroup.alpha = 0;
            }

            isView = value;
        }
    }

    /// <summary>
    /// ルート座標
    /// </summary>
    private RectTransform rootRect;
    /// <summary>
    /// ルート座標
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
    /// カーソルのキャンバスグループ
    /// </summary>
    private CanvasGroup cursorCanvasGroup;
    /// <summary>
    /// カーソルのキャンバスグループ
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

    /// <summary>
    /// エフェクトのパネル
    /// </summary>
    private GameObject effectPanel;
    /// <summary>
    /// エフェクトのパネル
    /// </summary>
    private GameObject EffectPanel
    {
        get
        {
            if (null == effectPanel)
            {
                // Transform.Find with a plain name searches direct children. A child named
                // EffectPanel must exist, or the .gameObject access throws.
                effectPanel = transform.Find("EffectPanel").gameObject;
            }

            return effectPanel;
        }
    }
    #endregion

    #region プライベート変数

    /// <summary>
    /// 追随座標
    /// </summary>
    private Vector2 TargetRect = new Vector2();
    #endregion

    /// <summary>
    /// 更新
    /// </summary>
    protected override void Update()
    {
        // 位置の補正
        if (RootRect.anchoredPosition.x != TargetRect.x ||
                RootRect.anchoredPosition.y != TargetRect.y)
        {
            // Each frame moves halfway to the target, so the speed depends on frame rate. For
            // example, x goes 100 → 50 → 25 → 12.5 → 6.25 → 3.125 → 1.5625 → 0.
            float X = (RootRect.anchoredPosition.x + TargetRect.x) / 2;
            float Y = (RootRect.anchoredPosition.y + TargetRect.y) / 2;

            // カーソルターゲット位置ピタ
            if (Mathf.Abs(RootRect.anchoredPosition.x - TargetRect.x) < 2.0f)
            {
                X = TargetRect.x;
            }

            // カーソルターゲット位置ピタ
            if (Mathf.Abs(RootRect.anchoredPosition.y - TargetRect.y) < 2.0f)
            {
                Y = TargetRect.y;
            }

            RootRect.anchoredPosition = new Vector2(X, Y);
        }
    }

    /// <summary>
    /// ビューの更新処理
    /// </summary>
    /// <param name="data">値</param>
    protected override void UpdateView(object data)
    {
            // 選択項目があるとき
            if (0 <= ViewModelObject.ViewReference.SelectedMenuIndex &&
                    ViewModelObject.ViewReference.SelectedMenuIndex < ViewModelObject.ViewReference.ItemRect.Count &&
                    ViewModelObject.ViewReference.IsActive)
            {
                // The else branch does not set IsView back to false; it only disables the effect
                // panel.
                IsView = true;

                //　位置を更新
                TargetRect.x = ViewModelObject.ViewReference.ItemRect[ViewModelObject.ViewReference.SelectedMenuIndex].anchoredPosition.x;
                TargetRect.y = ViewModelObject.ViewReference.ItemRect[ViewModelObject.ViewReference.SelectedMenuIndex].anchoredPosition.y;

                // カーソルイベントコール
                Subject.Notify(MenuEvent.OnEventWeaponSelectOpen, (int)0);
                EffectPanel.SetActive(true);
            }
            // 選択項目がないとき
            else
            {
                EffectPanel.SetActive(false);
            }
    }
}
