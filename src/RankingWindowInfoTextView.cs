using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 操作本部情報テキストビュー - 顔情報や説明文を表示するやつ
/// </summary>
[RequireComponent(typeof(Text))]
public class RankingWindowInfoTextView : ViewTextBase<RankingWindowViewModel> {
    /// <summary>
    /// Viewを使う
    /// </summary>
    protected override bool IsView {
        get {
            return isView;
        }
        set {
            isView = value;
        }
    }

    /// <summary>
    /// アップデートビュー処理
    /// </summary>
    /// <param name="data"></param>
    protected override void UpdateView(object data) {
        // The text is replaced wholesale from the view model each time the view updates.
        TextString = ViewModelObject.ViewReference.InfoText;
    }
}
