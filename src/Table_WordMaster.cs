/*
 * Defines a dialogue word row with a face number, speaker name, text, display time and sound
 * number. WordMaster stores these rows keyed by ID.
 */
using UnityEngine;
using System;

[Serializable]
public class WordMasterRecord : ISpreadSheetRecord<int>
{
		[SerializeField] private int ID_;
		/// <summary>
		/// FaceID_ and SoundID_ are plain ints; the record holds only the numbers, not the assets
		/// they select.
		/// </summary>
		[SerializeField] private int FaceID_;
    [SerializeField] private string Name_;
    [SerializeField] private string Word_;
    [SerializeField] private float DisplayTime_;
    [SerializeField] private int SoundID_;

    public int ID
	    {
	        get { return ID_; }
	    }
	    public int FaceID
	    {
	        get { return FaceID_; }
	    }
	    public string Name
	    {
	        get { return Name_; }
	    }
    public string Word
    {
        get { return Word_; }
    }
    public float DisplayTime
    {
        get { return DisplayTime_; }
    }
    public int SoundID
    {
        get { return SoundID_; }
    }
    
    /// <summary>
    /// An ID of 0 is left out of the index, so Find never returns that row.
    /// </summary>
    public int GetKey()
    {
		    return ID;
    }
}

public class WordMaster : SpreadSheet<WordMasterRecord, int>
{
}
