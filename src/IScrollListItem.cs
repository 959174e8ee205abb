using UnityEngine;

/// <summary>
/// A row of a ScrollList; told which data index it now shows.
/// </summary>
public interface IScrollListItem
{
	ScrollList ScrollList { get; set; }
	void ItemUpdate(int index, GameObject obj);
}
