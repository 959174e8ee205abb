/*
 * Sample scroll list item that shows its index in a child Text. Writes to the ScrollList property
 * are ignored, so only the public field supplies it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SampleItem : MonoBehaviour , IScrollListItem
{
	// スクロールリストの項目のサンプル

    // ScrollListスクリプトを取得して変数にセット
    public ScrollList scrollList;

	// 設定は無視される
    public ScrollList ScrollList
    {
        get { return scrollList; }
        set { }
    }

	[SerializeField] private Text ChildText;

    // インデックス番号を表示する
    [SerializeField]
    public void ItemUpdate( int index , GameObject obj)
    {
        ChildText.text = index.ToString();
    }


    // 開始
    void Start ()
	{

	}
	
	// 更新
	void Update () {
		
	}
}
