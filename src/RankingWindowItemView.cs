/*
 * Fills one row of the ranking list. The scroll list calls ItemUpdate with a position: rows below
 * ViewReference.ListItemCount get the rank, persona name and high score at that position in the
 * Steam rankings manager's content data, and rows outside are hidden through their CanvasGroup.
 * The row's back panel is tinted with PlayerColor when the view model's list item at that position
 * carries the current Steam user's ID, and with DefaultColor otherwise.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 操作本部メニューアイテムビュー
/// </summary>
public class RankingWindowItemView : ViewBase<RankingWindowViewModel>, IScrollListItem {

    #region フィールド

    /// <summary>
    /// スクロールリスト
    /// </summary>
    public ScrollList scrollList;
    [SerializeField] private Color DefaultColor;
    [SerializeField] private Color PlayerColor;

    /// <summary>
    /// -1 until ItemUpdate assigns a position; UpdateView does nothing for negative or out-of-range
    /// positions.
    /// </summary>
    [SerializeField] private int index = -1;

    private GameObject backPanel;

    [SerializeField] private Text rankingText;

    [SerializeField] private Text nameText;

    [SerializeField] RankingScoreNumberViewManager scoreView;

    /// <summary>
    /// スクロールリストを取得、設定するプロパティ
    /// </summary>
    public ScrollList ScrollList {
        get {
            return scrollList;
        }
        set {
        }
    }
    #endregion

    #region プロパティ表示メソッド

    private GameObject BackPanel {
        get {
            if(null == backPanel)
            {
                // Looked up by name once and then cached; the row needs a direct child named
                // BackPanel that has an Image.
                backPanel = transform.Find("BackPanel").gameObject;
            }
            return backPanel;
        }
    }

    /// <summary>
    /// Viewを使う
    /// </summary>
    protected override bool IsView {
        get {
            return isView;
        }
        set {
            // Hidden rows stay active and only become transparent, so a CanvasGroup is needed on
            // this object.
            if(value)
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
    #endregion

    #region IscrollListItemの実装

    /// <summary>
    /// インデックス
    /// </summary>
    public int Index {
        get {
            return index;
        }
        set {
            index = value;
        }
    }

    public Text RankingText {
        get {
            return rankingText;
        }
    }

    public Text NameText {
        get {
            return nameText;
        }
    }

    public RankingScoreNumberViewManager ScoreView
    {
        get
        {
            return scoreView;
        }
    }

    /// <summary>
    /// 順序更新
    /// </summary>
    /// <param name="index"></param>
    /// <param name="obj"></param>
    public void ItemUpdate(int index, GameObject obj) {
        // Stored before the check so that UpdateView reads the new position.
        Index = index;
        //ビューの更新
        if (0 <= Index && Index < ViewModelObject.ViewReference.ListItemCount) {
            UpdateView(obj);
            IsView = true;

        }
        else
        {
            IsView = false;
        }
    }
    #endregion

    #region メニューマネージャーベースから継承したメソッド


    /// <summary>
    /// アップデートビュー
    /// </summary>
    /// <param name="data"></param>
    protected override void UpdateView(object data) {
        if (Index < 0)
        {
            return;
        }
        if (ViewModelObject.ViewReference.ListItemCount <= Index)
        {
            return;
        }
        //テキストの更新

        RankingText.text = SingletonMonoBehaviour<SteamRankingsManager>.Instance._ContentData[index].rank.ToString();
        // _ContentData is indexed by the same position, so it needs an entry for every position
        // below ListItemCount.
        NameText.text = SingletonMonoBehaviour<SteamRankingsManager>.Instance._ContentData[index].PersonaName;

        //スコア表示の更新
        ScoreView.UpdateScore(SingletonMonoBehaviour<SteamRankingsManager>.Instance._ContentData[index].HighScore);


        //アイテムの追加
        IsView = true;

        // The highlight compares the user's Steam ID as a string with the AccountId of the view
        // model's ListItem, not with _ContentData.
        if (SteamUser.GetSteamID().ToString() == ViewModelObject.ViewReference.ListItem[Index].AccountId)
        {
            BackPanel.GetComponent<Image>().color = PlayerColor;
        }
        else
        {
            BackPanel.GetComponent<Image>().color = DefaultColor;
        }

    }

    /// <summary>
    /// A stricter match than the colour check: UserRank has to be set, and its account, rank text
    /// and score all have to equal the list item's.
    /// </summary>
    private bool IsUser()
    {
        return ((ViewModelObject.ViewReference.UserRank != null)
            && (ViewModelObject.ViewReference.UserRank.AccountId == ViewModelObject.ViewReference.ListItem[Index].AccountId)
            && (ViewModelObject.ViewReference.UserRank.RankingText == ViewModelObject.ViewReference.ListItem[Index].RankingText)
            && (ViewModelObject.ViewReference.UserRank.Score == ViewModelObject.ViewReference.ListItem[Index].Score)) ? true : false;
    }
    /// <summary>
    /// 最初にやる処理
    /// </summary>
    protected override void Start() {
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void Update() {
        // Returns without calling base.Update, so the base class's per-frame work does not run for
        // this row.
        return;
    }
    #endregion
}
