/*
 * Defines a help table row holding a page number and string IDs for title, description and three
 * image variants. HelpMaster stores these rows and indexes them by ID.
 */
using UnityEngine;
using System;

[Serializable]
public class HelpMasterRecord : ISpreadSheetRecord<int>
{
		[SerializeField] private int ID_;
		[SerializeField] private int Page_;
		[SerializeField] private string TitleTextID_;
		[SerializeField] private string DescriptionTextID_;
    [SerializeField] private string ImageID_;
    [SerializeField] private string ImageIDEnglish_;
    [SerializeField] private string ImageIDChinese_;


    public int ID {get{ return ID_; }}
    public int Page {get{ return Page_; }}
    public string TitleTextID {get{ return TitleTextID_; }}
    public string DescriptionTextID {get{ return DescriptionTextID_; }}
    public string ImageID {get{ return ImageID_; }}
    public string ImageIDEnglish {get{ return ImageIDEnglish_; }}
    public string ImageIDChinese {get{ return ImageIDChinese_; }}
    
    /// <summary>
    /// Several rows may share a Page, but each needs its own nonzero ID to be found with Find.
    /// </summary>
    public int GetKey()
    {
		    return ID;
    }
}

public class HelpMaster : SpreadSheet<HelpMasterRecord, int>
{
}
