/*
 * Shows one system-setting row: the label of its current option, arrows dimmed when there is
 * nothing to switch to, and a left or right arrow animation when the chosen value changes. Type
 * selects which entry of the view model's ItemList and ItemValue this row reads. UpdateView
 * receives a direction in data and compares the current value with OldValue to decide whether to
 * animate.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// システム設定のリスト
/// </summary>
public class SystemSettingItemView : ViewBase<SystemSettingWindowViewModel>
{
	#region プロパティ
	/// <summary>
	/// 選択されているシステム設定の表示タイプ
	/// </summary>
	public SystemSettingWindowViewModel.ViewReferenceData.SystemSettingMenu Type = SystemSettingWindowViewModel.ViewReferenceData.SystemSettingMenu.Total;

	/// <summary>
	/// アイテムのテキスト
	/// </summary>
	[SerializeField]
	Text itemText;
    /// <summary>
    /// アイテムのテキスト
    /// </summary>
    public Text ItemText
    {
        get { return itemText; }
        set { itemText = value; }
    }
	#endregion

	#region 変数
	/// <summary>
	/// 現在値を保持する
	/// </summary>
	private int OldValue;
    /// <summary>
    /// システム設定のアニメーション
    /// </summary>
    Animator arrowAnimator;
    /// <summary>
    /// システム設定のアニメーション
    /// </summary>
    Animator ArrowAnimator
    {
        get
        {
            if (null == arrowAnimator)
            {
                // The Animator is looked up lazily. If none is attached, every access queries
                // again, and the null checks in UpdateView skip the animation.
                arrowAnimator = GetComponent<Animator>();
            }

            return arrowAnimator;
        }
    }

    /// <summary>
    /// 表示フラグ
    /// </summary>
    protected override bool IsView
    {
        get
        {
            return isView;
        }

        // Assignments are ignored, so this row's flag changes only through isView itself.
        set
        {
        }
    }
    #endregion

    #region プライベートメソッド
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
    }

	/// <summary>
	/// ビューの更新処理
	/// </summary>
	/// <param name="data">値</param>
	protected override void UpdateView(object data)
	{
			// ItemValue[Type] is an index into ItemList[Type]. For example, ItemValue[2] = 1 shows
			// ItemList[2][1].
			ItemText.text = ViewModelObject.ViewReference.ItemList[(int)Type][ViewModelObject.ViewReference.ItemValue[(int)Type]];

            // With fewer than two options there is nothing to switch to, so both arrows are tinted
            // Color.gray / 2f. That is (0.25, 0.25, 0.25, 0.5), which also halves alpha.
            bool selectable = ViewModelObject.ViewReference.ItemList[(int)Type].Count >= 2;
            base.transform.Find("LeftArrow").GetComponent<Image>().color = selectable ? Color.white : Color.gray / 2f;
            base.transform.Find("RightArrow").GetComponent<Image>().color = selectable ? Color.white : Color.gray / 2f;


            // 現在値と古い値がかぶっているときは処理しない
            if (OldValue == ViewModelObject.ViewReference.ItemValue[(int)Type])
            {
                // Skips the animation when only the label was refreshed. OldValue starts at 0, so
                // a first update with value 0 does not animate.
                return;
            }

            // 左右矢印のアニメーションの呼び出し
            if ((int)data == 0)
            {
                // data must be a boxed int or the cast throws. 0 plays the left trigger and any
                // other value the right.
                if (null != ArrowAnimator)
                {
                    ArrowAnimator.SetTrigger("LeftArrow");
                }
            }
            else
            {
                if (null != ArrowAnimator)
                {
                    ArrowAnimator.SetTrigger("RightArrow");
                }
            }

            // OldValue is updated only after a change, keeping the comparison above accurate.
            OldValue = ViewModelObject.ViewReference.ItemValue[(int)Type];
	}
    #endregion
}
