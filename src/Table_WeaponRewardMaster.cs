/*
 * Defines a weapon reward row with five weapon ID and rate pairs. WeaponRewardMaster stores these
 * rows keyed by difficulty.
 */
using UnityEngine;
using System;

[Serializable]
public class WeaponRewardMasterRecord : ISpreadSheetRecord<Difficulties>
{
		[SerializeField] private Difficulties Difficulty_;

		/// <summary>
		/// Each row carries MissionNo_, but the index uses only Difficulty. Rows for several
		/// missions with the same difficulty therefore collapse to the last one in Find, and
		/// per-mission rows are reached only through enumeration or the row indexer.
		/// </summary>
		[SerializeField] private int MissionNo_;
		/// <summary>
		/// The five pairs are separate fields, not an array, so a sixth pair needs its own fields
		/// and properties.
		/// </summary>
		[SerializeField] private int WeaponID1_;
		[SerializeField] private float Rate1_;
		[SerializeField] private int WeaponID2_;
		[SerializeField] private float Rate2_;
		[SerializeField] private int WeaponID3_;
		[SerializeField] private float Rate3_;
		[SerializeField] private int WeaponID4_;
		[SerializeField] private float Rate4_;
		[SerializeField] private int WeaponID5_;
		[SerializeField] private float Rate5_;

		public Difficulties Difficulty
		{
				get { return Difficulty_; }
		}

		public int MissionNo
		{
				get { return MissionNo_; }
		}
		public int WeaponID1
		{
				get { return WeaponID1_; }
		}
		public float Rate1
		{
				get { return Rate1_; }
		}
		public int WeaponID2
		{
				get { return WeaponID2_; }
		}
		public float Rate2
		{
				get { return Rate2_; }
		}
		public int WeaponID3
		{
				get { return WeaponID3_; }
		}
		public float Rate3
		{
				get { return Rate3_; }
		}
		
    public int WeaponID4
		{
				get { return WeaponID4_; }
		}
		public float Rate4
		{
				get { return Rate4_; }
		}
		public int WeaponID5
		{
				get { return WeaponID5_; }
		}
		public float Rate5
		{
				get { return Rate5_; }
		}
		
    
    /// <summary>
    /// A difficulty with numeric value 0 is never indexed.
    /// </summary>
    public Difficulties GetKey()
    {
		    return Difficulty;
    }
}

public class WeaponRewardMaster : SpreadSheet<WeaponRewardMasterRecord, Difficulties>
{
}
