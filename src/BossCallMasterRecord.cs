/*
 * Holds one serialized row that describes a line a boss speaks: the mission, a face type, a text
 * ID, a group, and an optional skip boss with the phase range in which it appears. Unity
 * serialization fills the private fields, and read-only properties expose them. GetKey returns ID
 * so that SpreadSheet<BossCallMasterRecord, int> can index rows by it.
 */
using System;
using UnityEngine;

//ボスが喋るとき
[Serializable]
public class BossCallMasterRecord : ISpreadSheetRecord<int>
{
    [SerializeField]
    private int                         ID_;
    [SerializeField]
    private int                         MissionNo_;
    [SerializeField]
    private FaceTypes                   NameID_;
    //speech
    [SerializeField]
    private string                      TextID_;
    /// <summary>
    /// Plain int kept as loaded; nothing in this class interprets it.
    /// </summary>
    [SerializeField]
    private int                         GroupID_;
    //スキップするボス
    [SerializeField]
    private int                         SkipBossID_;
    //スキップボスが出てくるフェイズ
    [SerializeField]
    private int                         SkipBossPhaseMin_;
    /// <summary>
    /// Upper end of the phase range that starts at SkipBossPhaseMin_; the two values are stored as
    /// they are and never compared here.
    /// </summary>
    [SerializeField]
    private int                         SkipBossPhaseMax_;

    public int ID
    {
        get { return ID_; }
    }

    public int MissionNo
    {
        get { return MissionNo_; }
    }

    public FaceTypes NameID
    {
        get { return NameID_; }
    }

    public string TextID
    {
        get { return TextID_; }
    }

    public int GroupID
    {
        get { return GroupID_; }
    }

    public int SkipBossID
    {
        get { return SkipBossID_; }
    }

    public int SkipBossPhaseMin
    {
        get { return SkipBossPhaseMin_; }
    }

    public int SkipBossPhaseMax
    {
        get { return SkipBossPhaseMax_; }
    }

    /// <summary>
    /// Key for the spreadsheet lookup; it is the same value as ID.
    /// </summary>
    public int GetKey()
    {
        return ID;
    }
}
