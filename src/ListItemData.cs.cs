/// <summary>
/// 研究室ウィンドウの1行の情報を持つ
/// </summary>
public class ListItemData
{
    /// <summary>
    /// Display text for the row's count column, shown as given in the row's CountText.
    /// </summary>
    public string ItemName;
    public string ItemCount;
    /// <summary>
    /// ScoreMenuItemView shows the "New" tag only when this is brandNew.
    /// </summary>
    public SaveData.WeaponStates State;
}
