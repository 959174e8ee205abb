/*
 * Defines a timed shoot-up row with a time, enemy count, end label and score bonus.
 * ShootUpTimeMaster stores these rows keyed by ID.
 */
using UnityEngine;
using System;

[Serializable]
public class ShootUpTimeMasterRecord : ISpreadSheetRecord<int>
{
		[SerializeField] private int ID_;
		/// <summary>
		/// Difficulty_ is data only. Rows for different difficulties need distinct IDs to all be
		/// reachable through Find.
		/// </summary>
		[SerializeField] private Difficulties Difficulty_;
		[SerializeField] private float Time_;
		[SerializeField] private int EnemyCount_;
		[SerializeField] private string EndLabel_;
		[SerializeField] private int ScoreBonus_;

		public int ID
    {
        get { return ID_; }
    }

		public Difficulties Difficulty
		{
				get { return Difficulty_; }
		}
		public float Time
		{
				get { return Time_; }
		}
		public int EnemyCount
		{
				get { return EnemyCount_; }
		}
		public string EndLabel
		{
				get { return EndLabel_; }
		}
		public int ScoreBonus
		{
				get { return ScoreBonus_; }
		}


    public int GetKey()
    {
		    return ID;
    }
}

public class ShootUpTimeMaster : SpreadSheet<ShootUpTimeMasterRecord, int>
{
}
