/*
 * Maps a string ID to five text columns, Language1 to Language5. TextMaster stores these rows
 * keyed by that string.
 */
using UnityEngine;
using System;

[Serializable]
public class TextMasterRecord : ISpreadSheetRecord<string>
{
		[SerializeField] private string ID_;
		[SerializeField] private string Language1_;
		[SerializeField] private string Language2_;
		[SerializeField] private string Language3_;
    [SerializeField] private string Language4_;
    [SerializeField] private string Language5_;


    public string ID {get{ return ID_; }}
    public string Language1 {get{ return Language1_; }}
    public string Language2 {get{ return Language2_; }}
    public string Language3 {get{ return Language3_; }}
    public string Language4 {get{ return Language4_; }}
    public string Language5 {get{ return Language5_; }}
    
    /// <summary>
    /// With string keys, MakeIndex keeps every non-null ID, because a non-null string compares
    /// greater than null. A null ID would make its CompareTo call throw.
    /// </summary>
    public string GetKey()
    {
		    return ID;
    }
}

public class TextMaster : SpreadSheet<TextMasterRecord, string>
{
}
