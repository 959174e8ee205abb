/*
 * Recycling scroll list: ViewTotal panels are cloned from a prototype and stand in for ListMax
 * rows. As the content scrolls they are moved up or down by ViewTotal row heights and refilled
 * through IScrollListItem.ItemUpdate with the row index their position implies. Scrolling is
 * driven by index: ViewTopIndex and SelectedIndex are clamped, ViewPosY becomes ViewTopIndex times
 * the row height, and Update eases the content toward it. The rankings manager's isComplete flag,
 * raised by ViewTopIndexInc and ViewTopIndexDec, makes the next Update refill every panel. Update
 * does nothing until Initialize has run, from Start or ListSetup.
 */
using UnityEngine;

/// <summary>
/// 無限スクロールリスト
/// ランキングのスクロール用
/// 
/// </summary>
public class ScrollList : MonoBehaviour {
	//表示エリア内に表示するアイテム数
	[SerializeField]
    private int ViewTotal;
    //リスト全体の項目数
	[SerializeField]
	private int ListMax;
	//表示範囲
	[SerializeField]
    private int viewMax;
    public int viewTotal
    {
        get
        {
            return ViewTotal;
        }
        set
        {
            ViewTotal = value;
        }

    }
    public int ViewMax
    {
        get
        {
            return viewMax;
        }
        set
        {
            viewMax = value;
        }

    }
    //スクロールVIewの現在位置
    private float ViewPosY = 0.0f;
    //表示アイテムのプロトタイプ
	[SerializeField]
	private GameObject ProtoType;
	//スクロールビューの矩形（高さ用）
	[SerializeField]
	private RectTransform ScrollViewRect;
    //上矢印
    [SerializeField]
    private GameObject UpArrow;
	//下矢印
	[SerializeField]
	private GameObject DownArrow;

	//リスト部分矩形
	private RectTransform contentsRect;
	public RectTransform ContentsRect 
	{
		get{
			if(null == contentsRect)
			{
				contentsRect = GetComponent<RectTransform>();
			}
			return contentsRect;
		}
	}
    //表示判定用
    private float OldLocalY = 0.0f;
    //表示アイテムのサイズ
    private Vector2 ProtoTypeSize;
    private GameObject[] panelObject;    
    public GameObject[] PanelObject 
    { 
        get 
        {
            // The array is sized from ViewTotal at first access, so the panel count is fixed from
            // then on.
            if (panelObject == null) panelObject = new GameObject[ViewTotal];
            return panelObject; 
        }
        set { panelObject = value; }
    }
	//初期化済みフラグ
	private bool IsInitialize = false;
	
	/// <summary>
	/// The first call clones the panels and sizes the content. Later calls only move the existing
	/// panels back to rows 0 to ViewTotal-1 and refill them.
	/// </summary>
	private void Initialize()
	{
		//２回目以降の場合
		if(IsInitialize)
		{
			for(int i = 0; i < ViewTotal; i++)
			{
                PanelObject[i].transform.localPosition = new Vector3(ProtoType.transform.localPosition.x, -ProtoTypeSize.y * i);
                //初期化時だけは本来の表示位置を設定して表示させる
                PanelObject[i].GetComponent<IScrollListItem>().ItemUpdate(PositionToIndex(PanelObject[i]), PanelObject[i]);
			}
			return;
		}


		//リスト作成
		OldLocalY = 0;
		// Every row is taken to be the prototype's height, and all position and index math below
		// uses ProtoTypeSize.y.
		ProtoTypeSize = ProtoType.GetComponent<RectTransform>().sizeDelta;
        Vector2 rectsize = ProtoType.GetComponent<RectTransform>().sizeDelta;
		//プロトタイプから複製
        for (int i = 0; i < ViewTotal; i++)
        {
			PanelObject[i] = Clone(ProtoType);
            PanelObject[i].transform.localPosition = new Vector3(ProtoType.transform.localPosition.x, -ProtoTypeSize.y * i);
			//初期化時だけは本来の表示位置を設定して表示させる
			PanelObject[i].GetComponent<IScrollListItem>().ItemUpdate(PositionToIndex(PanelObject[i]),PanelObject[i]);
        }
		//写しもとは非表示にしておく
		ProtoType.SetActive(false);
		//リスト部分（ビュー部分は通常）の縦長さをセット
        ContentsRect.sizeDelta = new Vector2(ProtoTypeSize.x, ProtoTypeSize.y * ListMax);
		//２回目以降の初期化は上の方でやっている
		IsInitialize = true;
	}

    /// <summary>
    /// リストを表示開始位置で設定する
    /// </summary>
	public void ListSetup(int top)
	{
		Initialize();
        //スクロールリストのビュー部分の現在位置を設定し反映させる
        SetTopIndex(top);
        // The content jumps straight to the new top instead of easing. The recycle pass in the
        // next Update then moves any panels that are out of range.
        ContentsRect.localPosition = new Vector3(ContentsRect.localPosition.x, ViewPosY);

        //可視域の更新
        for (int i = 0; i < ViewTotal; i++)
        {
            PanelObject[i].GetComponent<IScrollListItem>().ItemUpdate(PositionToIndex(PanelObject[i]), PanelObject[i]);
        }
        //ビュー部分の高さ変更
        ScrollViewRect.sizeDelta = new Vector2(ScrollViewRect.sizeDelta.x, ProtoTypeSize.y * ViewMax);
		SetArrows(top);
	}

	public void SetListMax(int max)
	{
		ListMax = max;
		ContentsRect.sizeDelta = new Vector2(ProtoTypeSize.x,ProtoTypeSize.y * ListMax);
		// The content is put back at the top, and the arrows are set as for top index 0.
		ContentsRect.localPosition = new Vector3(ContentsRect.localPosition.x,0);
		SetArrows(0);
	}

	public void Start()
	{
		Initialize();
	}
	
	public void Update()
    {
		if(!IsInitialize)
			return;

		//非同期アクセス待ち
		if(SingletonMonoBehaviour<SteamRankingsManager>.Instance.isComplete)
		{
			//更新
			SingletonMonoBehaviour<SteamRankingsManager>.Instance.isComplete = false;
	        // The flag is cleared before the refill, so one notification causes one refresh of all
	        // panels.
	        for (int i = 0; i < ViewTotal; i++)
	        {
	            PanelObject[i].GetComponent<IScrollListItem>().ItemUpdate(PositionToIndex(PanelObject[i]), PanelObject[i]);
	        }			
		}

		//表示エリアの位置調整
		if(ViewPosY != ContentsRect.localPosition.y)
		{
			// Eases half the remaining distance per frame and snaps onto ViewPosY once within
			// 0.02.
			var add = (ContentsRect.localPosition.y + ViewPosY) / 2;
			ContentsRect.localPosition = new Vector3(ContentsRect.localPosition.x,add);
			if(Mathf.Abs(ContentsRect.localPosition.y - ViewPosY) < 0.02)
				ContentsRect.localPosition = new Vector3(ContentsRect.localPosition.x,ViewPosY);
		}

		//表示エリアの再利用
		if (OldLocalY != ContentsRect.localPosition.y)
		{
			// Recycling runs only on frames where the content actually moved.
			OldLocalY = ContentsRect.localPosition.y;
			for(int i= 0; i < ViewTotal; i++)
			{
				//表示内容を可変し再配置するか位置を判定
				float height = ProtoTypeSize.y * ViewTotal;
				//上
				bool case1 = -( ContentsRect.localPosition.y - ProtoTypeSize.y * 2) < PanelObject[i].transform.localPosition.y ;
				if (case1)
				{
				    PanelObject[i].transform.localPosition = new Vector3(ProtoType.transform.localPosition.x, PanelObject[i].transform.localPosition.y - height);
				    PanelObject[i].GetComponent<IScrollListItem>().ItemUpdate(PositionToIndex(PanelObject[i]), PanelObject[i]);
				}
				//下
				bool case2 = (ContentsRect.localPosition.y + ScrollViewRect.sizeDelta.y + ProtoTypeSize.y) < -PanelObject[i].transform.localPosition.y;
				if (case2)
				{
				    PanelObject[i].transform.localPosition = new Vector3(ProtoType.transform.localPosition.x, PanelObject[i].transform.localPosition.y + height);
				    PanelObject[i].GetComponent<IScrollListItem>().ItemUpdate(PositionToIndex(PanelObject[i]), PanelObject[i]);
				}
			}
		}
    }
	/// <summary>
	/// The copy is placed under the prototype's parent. SetParent keeps world position by default,
	/// so the local position and scale are copied again afterwards.
	/// </summary>
	public static GameObject Clone(GameObject go)
	{
		GameObject ret = GameObject.Instantiate(go) as GameObject;
		ret.transform.SetParent(go.transform.parent);
		ret.transform.localPosition = go.transform.localPosition;
		ret.transform.localScale = go.transform.localScale;
		return ret;
	}

	//localPositionから選択Indexを計算
	private int PositionToIndex(GameObject panelObject)
	{
        // Row index is -floor(y / row height); with 50-unit rows, y = -150 gives row 3.
        return -Mathf.FloorToInt(panelObject.transform.localPosition.y / ProtoTypeSize.y);
	}

    //現在選択中のアイテムインデックス
    private int selectedIndex = 0;
    public int SelectedIndex
    {
        get
        {
            return selectedIndex;
        }
        // Clamps to 0..ListMax-1 and scrolls the window just enough to keep the selection visible.
        // With top 0, ViewMax 5 and value 7, the top grows by 8 - 5 = 3, so rows 3 to 7 show.
        set
        {
            //その他（規定値）
            if (value < 0)
                value = 0;
            if (ListMax <= value)
                value = ListMax - 1;

            //先頭インデックスを動かす判定
            //末尾側
            if (ViewTopIndex + ViewMax <= value)
                ViewTopIndex += (value + 1) - (ViewTopIndex + ViewMax);
            //先頭側
            if (value < ViewTopIndex)
                ViewTopIndex = value;

            selectedIndex = value;
        }
    }
    //先頭Viewインデックス
    private int viewTopIndex;
    public int ViewTopIndex
    {
        get
        {
            return viewTopIndex;
        }
        set
        {

            // Clamped so the last page is full. With ListMax 20 and ViewMax 5, 18 becomes 15. When
            // the whole list fits in ViewMax rows, the top is always 0.
            if (ListMax - ViewMax < value)
                value = ListMax - ViewMax;
            if (value < 0)
                value = 0;
            if (ListMax <= ViewMax)
                value = 0;

            viewTopIndex = value;
			SetArrows(value);
        }
    }
    
   
	//表示処理の中で上下矢印の表示状態を制御する=リストとViewの遷移タイミングを利用する
	private void SetArrows(int topIndex)
	{
		// With no rows both arrows are hidden. Otherwise the up arrow shows only past row 0, and
		// the down arrow only while rows lie below the last visible one.
		if(ListMax <= 0)
		{
			UpArrow.SetActive(false);
			DownArrow.SetActive(false);
		}

	 	//矢印表示
		if (0 == topIndex)
		{
			if (null != UpArrow)
				UpArrow.SetActive(false);
		}
		else
		{
			if (null != UpArrow)
				UpArrow.SetActive(true);
		}
		//リストの位置がリストの一番下まで行ったか
		if (ListMax - ViewMax <= topIndex)
		{
			if (null != DownArrow)
				DownArrow.SetActive(false);
		}
		else
		{
			if (null != DownArrow)
				DownArrow.SetActive(true);
		}
	}

	//selectedIndex設定とViewの位置補正
	public void SetSelectedIndex(int index)
	{
		SelectedIndex = index;
        // ViewPosY is only the target; Update moves the content there over the next frames.
        ViewPosY = ProtoTypeSize.y * ViewTopIndex;
	}
	public void SetTopIndex(int index)
	{
		ViewTopIndex = index;
        ViewPosY = ProtoTypeSize.y * ViewTopIndex;
    }	
	//上下矢印の方式でIndex変更＋動きセットの方式
	//アプローチが異なっているのでちょっとややこしい
	public void ViewTopIndexInc()
	{
		ViewTopIndex ++;
        ViewPosY = ProtoTypeSize.y * ViewTopIndex;
		// Raising the flag makes the next Update refill every panel for the new top index.
		SingletonMonoBehaviour<SteamRankingsManager>.Instance.isComplete = true;
	}
	public void ViewTopIndexDec()
	{
		ViewTopIndex --;
        ViewPosY = ProtoTypeSize.y * ViewTopIndex;
		SingletonMonoBehaviour<SteamRankingsManager>.Instance.isComplete = true;
	}
}
