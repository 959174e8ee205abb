/*
 * Holds two recovery amounts per difficulty in RecoveryMaster, which is keyed by the Difficulties
 * value.
 */
using UnityEngine;
using System;

[Serializable]
public class RecoveryMasterRecord : ISpreadSheetRecord<Difficulties>
{
		[SerializeField] private Difficulties Difficulty_;

		[SerializeField] private int Recovery_;
		[SerializeField] private int BigRecovery_;

		public Difficulties Difficulty
		{
				get { return Difficulty_; }
		}

		public int Recovery
		{
				get { return Recovery_; }
		}
		public int BigRecovery
		{
				get { return BigRecovery_; }
		}
		
    
    /// <summary>
    /// A row whose difficulty has the numeric value 0 is left out of the index. Repeating a
    /// difficulty keeps only the last row for it.
    /// </summary>
    public Difficulties GetKey()
    {
		    return Difficulty;
    }
}

public class RecoveryMaster : SpreadSheet<RecoveryMasterRecord, Difficulties>
{
}
