/*
 * Defines one row of the enemy shot table as serialized private fields behind read-only
 * properties. EnemyShotMaster stores these rows in a SpreadSheet asset and indexes them by ID.
 */
using UnityEngine;
using System;

[Serializable]
public class EnemyShotMasterRecord : ISpreadSheetRecord<int>
{
		/// <summary>
		/// Unity stores each value under its field name, such as ID_. Renaming a field therefore
		/// leaves the existing asset data for it unread.
		/// </summary>
		[SerializeField] private int ID_;
    [SerializeField] private EnemyShotType ShotType_;
    [SerializeField] private EnemyShotAim Aim_;
    [SerializeField] private float Velocity_;
    [SerializeField] private float Acceleration_;
    [SerializeField] private int CountAtOnce_;
    [SerializeField] private float Angle_;
    [SerializeField] private float Fluctuations_;
    [SerializeField] private int Count_;
    [SerializeField] private int Interval_;
    [SerializeField] private float WaveAmplitude_;
    [SerializeField] private float WaveFrequency_;
    /// <summary>
    /// Difficulty_ is only data here. The table is keyed by ID alone, so rows that differ only in
    /// difficulty still need distinct IDs, or Find returns just the last of them.
    /// </summary>
    [SerializeField] private Difficulties Difficulty_;
    [SerializeField] private float Damage_;
    [SerializeField] private float LifeLength_;
    [SerializeField] private float PullPower_;
    [SerializeField] private float Gravity_;
    [SerializeField] private float Scale_;
    [SerializeField] private int EmitID_;
    [SerializeField] private bool DestroyAtHit_;


    public int ID {get{ return ID_; }}
    public EnemyShotType ShotType {get{ return ShotType_; }}
    public EnemyShotAim Aim {get{ return Aim_; }}
    public float Velocity {get{ return Velocity_; }}
    public float Acceleration {get{ return Acceleration_; }}
    public int CountAtOnce {get{ return CountAtOnce_; }}
    public float Angle {get{ return Angle_; }}
    public float Fluctuations {get{ return Fluctuations_; }}
    public int Count {get{ return Count_; }}
    public int Interval {get{ return Interval_; }}
    public float WaveAmplitude {get{ return WaveAmplitude_; }}
    public float WaveFrequency {get{ return WaveFrequency_; }}
    public Difficulties Difficulty {get{ return Difficulty_; }}
    public float Damage {get{ return Damage_; }}
    public float LifeLength {get{ return LifeLength_; }}
    public float PullPower {get{ return PullPower_; }}
    public float Gravity {get{ return Gravity_; }}
    public float Scale {get{ return Scale_; }}
    public int EmitID{get{ return EmitID_; }}
    public bool DestroyAtHit { get { return DestroyAtHit_; } }
    
    /// <summary>
    /// A row with ID 0 is skipped by SpreadSheet.MakeIndex. Such a row is reachable only through
    /// the row indexer or enumeration.
    /// </summary>
    public int GetKey()
    {
		    return ID;
    }
}

public class EnemyShotMaster : SpreadSheet<EnemyShotMasterRecord, int>
{
}
