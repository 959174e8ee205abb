/*
 * Holds one serialized row of basic boss data: mission, difficulty, life, label, jump delay, drop
 * item, time-up value and score. Unity serialization fills the private fields, and each property
 * only returns its field, so the data is read-only at runtime. GetKey exposes ID as the int key
 * that BossMaster uses to index its rows.
 */
using System;
using UnityEngine;

//ボスの基本情報
[Serializable]
public class BossMasterRecord : ISpreadSheetRecord<int>
{
    [SerializeField]
    private int                             ID_;
    [SerializeField]
    private int                             Mission_;
    [SerializeField]
    private Difficulties                    Difficulty_;
    /// <summary>
    /// Stored as a float, unlike the int HP of EnemyMasterRecord.
    /// </summary>
    [SerializeField]
    private float                           Life_;
    [SerializeField]
    private string                          Label_;
    /// <summary>
    /// Flag loaded as it is; this class does not read it.
    /// </summary>
    [SerializeField]
    private bool                            SeparateLife_;
    [SerializeField]
    private float                           JumpDelay_;
    //ドロップさせるアイテム
    [SerializeField]
    private ItemTypes                       DropItem_;
    /// <summary>
    /// Float loaded as it is; its unit is not set by anything in this class.
    /// </summary>
    [SerializeField]
    private float                           TimeUp_;
    [SerializeField]
    private int                             Score_;

    public int ID
    {
        get { return ID_; }
    }

    public int Mission
    {
        get { return Mission_; }
    }

    public Difficulties Difficulty
    {
        get { return Difficulty_; }
    }

    public float Life
    {
        get { return Life_; }
    }

    public string Label
    {
        get { return Label_; }
    }

    public bool SeparateLife
    {
        get { return SeparateLife_; }
    }

    public float JumpDelay
    {
        get { return JumpDelay_; }
    }

    public ItemTypes DropItem
    {
        get { return DropItem_; }
    }

    public float TimeUp
    {
        get { return TimeUp_; }
    }

    public int Score
    {
        get { return Score_; }
    }

    /// <summary>
    /// Key for BossMaster lookups; returns ID.
    /// </summary>
    public int GetKey()
    {
        return ID;
    }
}
