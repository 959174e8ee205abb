/*
 * Maps a mission number to a scene path string, stored in MissionSceneMaster.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionSceneMasterRecord : ISpreadSheetRecord<int>
{
		[SerializeField] private int MissionNo_;
    [SerializeField] private string ScenePath_;

    public int MissionNo
    {
        get { return MissionNo_; }
    }
    
    public string ScenePath
    {
        get { return ScenePath_; }
    }

    /// <summary>
    /// The mission number itself is the key, so mission 0 is not indexed.
    /// </summary>
    public int GetKey()
    {
		    return MissionNo;
    }
}

public class MissionSceneMaster : SpreadSheet<MissionSceneMasterRecord, int>
{
}
