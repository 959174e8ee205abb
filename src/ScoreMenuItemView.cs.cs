/*
 * Displays one row of the lab window's scrolling list. The scroll list calls ItemUpdate with a row
 * index, and the row then shows the matching ListItem's name, count and a "New" tag when the item
 * is brand new. An index outside the item count hides the row through CanvasGroup alpha instead of
 * deactivating it, so the object stays reusable.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


/// <summary>
/// 研究室ウィンドウの一行一行の表示を管理するビュー
/// </summary>
public class ScoreMenuItemView : ViewBase<ScoreMenuViewModel>, IScrollListItem
{
    #region VariablesDeclaration //variables declaration-section-begin
    public ScrollList scrollList;
    [SerializeField] Text itemText;
    [SerializeField] Text countText;
    [SerializeField] Text newText;
    [SerializeField] int index = -1;
    #endregion //variables declaration-end


    #region ScrollList //scroll-list-begin
    public ScrollList ScrollList
    {
        // Assignments are ignored; the list reference comes only from the serialized field.
        get { return scrollList; }
        set
        {
        }
    }

    protected override bool IsView
    {
        get { return isView; }
        set
        {
            // Hiding sets alpha to 0 on a CanvasGroup on the same object, so the row stays active
            // while invisible.
            if (value)
            {
                GetComponent<CanvasGroup>().alpha = 1;
            }
            else
            {
                GetComponent<CanvasGroup>().alpha = 0;
            }
            isView = value;
        }
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public Text ItemText
    {
        get { return itemText; }
    }

    public Text CountText
    {
        get { return countText; }
    }
    public Text NewText
    {
        get { return newText; }
    }

    public void ItemUpdate(int index, GameObject obj)
    {
        Index = index;
        // Only indices from 0 up to ListItemCount minus one show a row; others, such as -1 or
        // padding rows past the end, are hidden.
        if (0 <= Index && Index < ViewModelObject.ViewReference.ListItemCount)
        {
            UpdateView(obj);
            IsView = true;
        }
        else
        {
            IsView = false;
        }
    }
    #endregion //scroll-list-end

    protected override void UpdateView(object data)
    {
        // UpdateView repeats the range check, and for an out-of-range index it returns without
        // touching the texts or visibility.
        if (Index < 0)
        {
            return;
        }
        if (ViewModelObject.ViewReference.ListItemCount <= Index)
        {
            return;
        }
        ItemText.text = ViewModelObject.ViewReference.ListItem[Index].ItemName;

        CountText.text = ViewModelObject.ViewReference.ListItem[Index].ItemCount;
        SaveData.WeaponStates state = ViewModelObject.ViewReference.ListItem[Index].State;
        // Only brandNew items show the "New" tag; every other state clears it to an empty string.
        if (state != SaveData.WeaponStates.brandNew)
        {
            NewText.text = "";
        }
        else
        {
            NewText.text = "New";
        }
        // A successful update always makes the row visible.
        IsView = true;
    }



    #region MonoBehaviour //mono-behaviour-begin

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }
    #endregion //mono-behaviour-end

}
