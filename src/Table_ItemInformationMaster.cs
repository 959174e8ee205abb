/*
 * Defines an item information row of string IDs for name, text and images. ItemInformationMaster
 * stores these rows keyed by ID.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemInformationMasterRecord : ISpreadSheetRecord<int>
{
		[SerializeField] private int ID_;
		[SerializeField] private string ItemNameID_;
    [SerializeField] private string ItemTextID_;
    [SerializeField] private string ItemImageID_;
    [SerializeField] private string JapaneseImageID_;
    [SerializeField] private string ChineseImageID_;


    public int ID {get{ return ID_; }}
    public string ItemNameID {get{ return ItemNameID_; }}
    public string ItemTextID {get{ return ItemTextID_; }}
    public string ItemImageID {get{ return ItemImageID_; }}
    public string JapaneseImageID {get{ return JapaneseImageID_; }}
    public string ChineseImageID {get{ return ChineseImageID_; }}
    
    
    /// <summary>
    /// An ID of 0 is left out of the index, and a repeated ID keeps only its last row.
    /// </summary>
    public int GetKey()
    {
		    return ID;
    }
}

public class ItemInformationMaster : SpreadSheet<ItemInformationMasterRecord, int>
{
}
