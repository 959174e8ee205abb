/*
 * Defines a mission information row with a stage number and string IDs for its text and image.
 * MissionInformationMaster stores these rows keyed by ID.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionInformationMasterRecord : ISpreadSheetRecord<int>
{
		[SerializeField] private int ID_;
		[SerializeField] private int Stage_;
		[SerializeField] private string TitleTextID_;
		[SerializeField] private string DescriptionTextID_;
    [SerializeField] private string StageImageID_;


    public int ID {get{ return ID_; }}
    public int Stage {get{ return Stage_; }}
    public string TitleTextID {get{ return TitleTextID_; }}
    public string DescriptionTextID {get{ return DescriptionTextID_; }}
    public string StageImageID {get{ return StageImageID_; }}
    
    /// <summary>
    /// The key is ID, not Stage, so looking a row up by stage requires enumerating the table.
    /// </summary>
    public int GetKey()
    {
		    return ID;
    }
}

public class MissionInformationMaster : SpreadSheet<MissionInformationMasterRecord, int>
{
}
