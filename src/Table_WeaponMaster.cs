/*
 * Defines one weapon row with its type, level, energy, firing pattern, projectile, tracking,
 * explosion and sound values. WeaponMaster stores these rows in a SpreadSheet asset and indexes
 * them by ID.
 */
using UnityEngine;
using System;

[Serializable]
public class WeaponMasterRecord : ISpreadSheetRecord<int>
{
		[SerializeField] private int ID_;
		/// <summary>
		/// TypeID_ is a plain int; the record holds only the number, not a reference to another
		/// row.
		/// </summary>
		[SerializeField] private int TypeID_;
		[SerializeField] private string Name_;
		[SerializeField] private int Level_;
		[SerializeField] private int ScoreWeight_;
		[SerializeField] private float Energy_;
		[SerializeField] private float AP_;
		/// <summary>
		/// Timing, angle and distance values are floats, while Count_, Color_ and SoundGroup_ are
		/// ints. Color_ is a number, not a UnityEngine.Color.
		/// </summary>
		[SerializeField] private float Interval_;
		[SerializeField] private int Count_;
		[SerializeField] private float Angle_;
		[SerializeField] private float Fluctuations_;
		[SerializeField] private float Speed_;
		[SerializeField] private int Color_;
		[SerializeField] private float Scale_;
		[SerializeField] private float LifeTime_;
		[SerializeField] private float Range_;
		[SerializeField] private float Tracking_;
		[SerializeField] private float TrackingStart_;
		[SerializeField] private float ExplosionRange_;
		/// <summary>
		/// SoundGroup_ is an int, like Group_ in SoundMasterRecord; the record itself holds no
		/// clip.
		/// </summary>
		[SerializeField] private int SoundGroup_;

		public int ID
    {
        get { return ID_; }
    }
		public int TypeID
		{
				get { return TypeID_; }
		}
		public string Name
		{
				get { return Name_; }
		}
		public int Level
		{
				get { return Level_; }
		}
		public int ScoreWeight
		{
				get { return ScoreWeight_; }
		}
		public float Energy
		{
				get { return Energy_; }
		}
		public float AP
		{
				get { return AP_; }
		}
		public float Interval
		{
				get { return Interval_; }
		}
		public int Count
		{
				get { return Count_; }
		}
		public float Angle
		{
				get { return Angle_; }
		}
		public float Fluctuations
		{
				get { return Fluctuations_; }
		}
		public float Speed
		{
				get { return Speed_; }
		}
		public int Color
		{
				get { return Color_; }
		}
		public float Scale
		{
				get { return Scale_; }
		}
		public float LifeTime
		{
				get { return LifeTime_; }
		}
		public float Range
		{
				get { return Range_; }
		}
		public float Tracking
		{
				get { return Tracking_; }
		}
		public float TrackingStart
		{
				get { return TrackingStart_; }
		}
		public float ExplosionRange
		{
				get { return ExplosionRange_; }
		}
		public int SoundGroup
		{
				get { return SoundGroup_; }
		}


	
    
    /// <summary>
    /// ID 0 is left out of the index, and a repeated ID keeps only its last row in Find.
    /// </summary>
    public int GetKey()
    {
		    return ID;
    }
}

public class WeaponMaster : SpreadSheet<WeaponMasterRecord, int>
{
}
