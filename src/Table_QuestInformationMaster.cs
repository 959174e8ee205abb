/*
 * Describes one quest row as serialized private fields behind read-only properties. The row holds
 * display data, medal thresholds, limits, asset paths kept as strings and classification enums.
 * QuestInformationMaster stores these rows in a SpreadSheet asset and indexes them by ID. A quest
 * is read with Find(id), by row position, or by enumerating the whole table.
 */
using UnityEngine;
using System;

[Serializable]
public class QuestInformationMasterRecord : ISpreadSheetRecord<int>
{
		/// <summary>
		/// ID_ is the lookup key that GetKey returns. A row with ID 0 is left out of the index, and
		/// a later row with the same ID replaces an earlier one.
		/// </summary>
		[SerializeField] private int ID_;

		[SerializeField] private bool IsView_;
		[SerializeField] private string Advice_;
		[SerializeField] private string ImagePath_;
		[SerializeField] private int Rank_;
		/// <summary>
		/// The medal values mix types. The weapon, armor and count medals are ints, while
		/// TimeMedal_ is a float, so comparisons against them must use the matching type.
		/// </summary>
		[SerializeField] private int WeaponMedal1_;
		[SerializeField] private int WeaponMedal2_;
		[SerializeField] private int ArmorMedal_;
		[SerializeField] private float TimeMedal_;
		[SerializeField] private int CountMedal_;
		[SerializeField] private string MedalText01_;
		[SerializeField] private string MedalText02_;
		/// <summary>
		/// InverseMin_ and InverseMax_ are returned as stored; nothing in the record checks that
		/// the minimum is not above the maximum.
		/// </summary>
		[SerializeField] private float InverseMin_;
		
		[SerializeField] private float InverseMax_;
		[SerializeField] private float LimitTime_;
		/// <summary>
		/// These paths are plain strings. The record neither loads nor checks the asset they name,
		/// so a wrong path shows up only where it is used.
		/// </summary>
		[SerializeField] private string BossBinaryTreePath_;
		[SerializeField] private string BossBinaryTreePath2_;
		[SerializeField] private string EnemyBinaryTreePath_;
		[SerializeField] private string Another1_EnemyBinaryTreePath_;
		[SerializeField] private string Another2_EnemyBinaryTreePath_;
		[SerializeField] private string NPCBinaryTreePath_;
		/// <summary>
		/// MainType_ uses QuestStates, while SubType_ and ThirdType_ use QuestType, so the main
		/// type cannot be compared directly with the other two.
		/// </summary>
		[SerializeField] private QuestStates MainType_;

		[SerializeField] private QuestType SubType_;
		[SerializeField] private QuestType ThirdType_;
		[SerializeField] private string TitleTextID_;
		[SerializeField] private string Description_;
		[SerializeField] private int LimitArmor_;
		[SerializeField] private int LimitWeaponLevel_;
		
		[SerializeField] private int Count_;
		[SerializeField] private int Achievement_Condition_Count_;
		[SerializeField] private float Achievement_Condition_Time_;
		[SerializeField] private string EnemyDesignation_;
		[SerializeField] private bool UseWeapon_;
		[SerializeField] private bool UseIxion_;
		[SerializeField] private int Weapon1Designation_;
		[SerializeField] private int Weapon2Designation_;

		[SerializeField] private int EnergyRestriction_;
		[SerializeField] private Difficulties Difficulty_;
		/// <summary>
		/// MissionNo_ is only data here. The index uses ID, so finding quests for a mission
		/// requires enumerating the table.
		/// </summary>
		[SerializeField] private int MissionNo_;
		/// <summary>
		/// StartPeriod_ and EndPeriod_ are plain ints, separate from the Periods enum in Period_;
		/// the record does not relate them.
		/// </summary>
		[SerializeField] private int StartPeriod_;
		[SerializeField] private int EndPeriod_;
		[SerializeField] private string Category_;
		[SerializeField] private Periods Period_;
		[SerializeField] private string Label_;
		[SerializeField] private int Param_;

		/// <summary>
		/// Each property only returns its field, so a row cannot be altered through this class once
		/// Unity has loaded it.
		/// </summary>
		public int ID
    {
        get { return ID_; }
    }

		public bool IsView
		{
				get { return IsView_; }
		}
		public string Advice
		{
				get { return Advice_; }
		}
		public string ImagePath
		{
				get { return ImagePath_; }
		}
		public int Rank
		{
				get { return Rank_; }
		}
		public int WeaponMedal1
		{
				get { return WeaponMedal1_; }
		}
		public int WeaponMedal2
		{
				get { return WeaponMedal2_; }
		}
		public int ArmorMedal
		{
				get { return ArmorMedal_; }
		}
		public float TimeMedal
		{
				get { return TimeMedal_; }
		}
		public int CountMedal
		{
				get { return CountMedal_; }
		}
		public string MedalText01
		{
				get { return MedalText01_; }
		}
		public string MedalText02
		{
				get { return MedalText02_; }
		}
		public float InverseMin
		{
				get { return InverseMin_; }
		}
		
    public float InverseMax
		{
				get { return InverseMax_; }
		}
		public float LimitTime
		{
				get { return LimitTime_; }
		}
		public string BossBinaryTreePath
		{
				get { return BossBinaryTreePath_; }
		}
		public string BossBinaryTreePath2
		{
				get { return BossBinaryTreePath2_; }
		}
		public string EnemyBinaryTreePath
		{
				get { return EnemyBinaryTreePath_; }
		}
		public string Another1_EnemyBinaryTreePath
		{
				get { return Another1_EnemyBinaryTreePath_; }
		}
		public string Another2_EnemyBinaryTreePath
		{
				get { return Another2_EnemyBinaryTreePath_; }
		}
		public string NPCBinaryTreePath
		{
				get { return NPCBinaryTreePath_; }
		}
		public QuestStates MainType
		{
				get { return MainType_; }
		}
		
    public QuestType SubType
		{
				get { return SubType_; }
		}
		public QuestType ThirdType
		{
				get { return ThirdType_; }
		}
		public string TitleTextID
		{
				get { return TitleTextID_; }
		}
		public string Description
		{
				get { return Description_; }
		}
		public int LimitArmor
		{
				get { return LimitArmor_; }
		}
		public int LimitWeaponLevel
		{
				get { return LimitWeaponLevel_; }
		}
		
    public int Count
		{
				get { return Count_; }
		}
		public int Achievement_Condition_Count
		{
				get { return Achievement_Condition_Count_; }
		}
		public float Achievement_Condition_Time
		{
				get { return Achievement_Condition_Time_; }
		}
		public string EnemyDesignation
		{
				get { return EnemyDesignation_; }
		}
		public bool UseWeapon
		{
				get { return UseWeapon_; }
		}
		public bool UseIxion
		{
				get { return UseIxion_; }
		}
		public int Weapon1Designation
		{
				get { return Weapon1Designation_; }
		}
		public int Weapon2Designation
		{
				get { return Weapon2Designation_; }
		}
		
    public int EnergyRestriction
		{
				get { return EnergyRestriction_; }
		}
		public Difficulties Difficulty
		{
				get { return Difficulty_; }
		}
		public int MissionNo
		{
				get { return MissionNo_; }
		}
		public int StartPeriod
		{
				get { return StartPeriod_; }
		}
		public int EndPeriod
		{
				get { return EndPeriod_; }
		}
		public string Category
		{
				get { return Category_; }
		}
		public Periods Period
		{
				get { return Period_; }
		}
		public string Label
		{
				get { return Label_; }
		}
		public int Param
		{
				get { return Param_; }
		}


    /// <summary>
    /// Returning ID ties the index to ID_; pointing this at another field changes which values Find
    /// accepts.
    /// </summary>
    public int GetKey()
    {
		    return ID;
    }
}

public class QuestInformationMaster : SpreadSheet<QuestInformationMasterRecord, int>
{
}
